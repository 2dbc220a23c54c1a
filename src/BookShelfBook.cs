/*
 * Displays one book on the shelf with its thumbnail and a localized name. Selecting it raises
 * events that open the book dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BookShelfBook : MonoBehaviour
{
    [SerializeField]
    private BookShelfData.Book bookData;

    [SerializeField]
    private TextMeshProUGUI uiText_BookName;

    [SerializeField]
    private Image uiImage_BookThumbnail;

    public void SetBookData(BookShelfData.Book data, Sprite bookImage)
    {
        uiImage_BookThumbnail.sprite = bookImage;
        bookData = data;
        if (uiText_BookName != null)
        {
            // The name label is optional; without one, only the sprite and data are stored.
            SetUIText(bookData.book_name);
        }
    }

    void SetUIText(string book_Name)
    {
        string text = book_Name;

        // Without a LocalizationManager the raw book_name is shown as is.
        if (LocalizationManager.instance != null)
        {
            text = LocalizationManager.instance.GetLocalizedValue(book_Name);
        }

        uiText_BookName.text = text;
    }

    public void SelectBook()
    {
        // Books with no chapters do nothing when selected.
        if (bookData.total_chapter > 0)
        {
            this.RaiseEvent(EventNames.BookShelfBookSelected, bookData);
            // The selection event carrying the book data goes out before the dialog request.
            this.RaiseEvent(EventNames.RequestSystemDialog, typeof(BookSystemDialog));
        }
    }
}
