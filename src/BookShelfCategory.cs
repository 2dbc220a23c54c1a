/*
 * One shelf row: a localized category title and a group of book objects. BookShelfContent sets the
 * category data first and then adds books one by one. Each book is created from BookPrefab under
 * BooksGroupObject.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BookShelfCategory : MonoBehaviour
{
    public Transform BooksGroupObject;
    public BookShelfBook BookPrefab;

    [SerializeField]
    private TextMeshProUGUI uiText_CategoryName;

    [SerializeField]
    [ReadOnly]
    private List<BookShelfBook> bookObjectList;

    private string category_name;
    /// <summary>
    /// Setting the name also refreshes the title label, so SetCategoryData updates the UI through
    /// this setter.
    /// </summary>
    public string Category_name
    {
        get
        {
            return category_name;
        }
        set
        {
            category_name = value;
            SetUIText(category_name);
        }
    }

    public int Category_id { get; private set; }

    public void SetCategoryData(BookShelfData.Category categoryData)
    {
        Category_id = categoryData.category_id;
        Category_name = categoryData.category_name;
    }

    public void AddBook(BookShelfData.Book bookData, Sprite bookImage)
    {
        BookShelfBook newBook = Instantiate(BookPrefab);
        // Passing false keeps the prefab's local layout values instead of keeping its world
        // position under the new parent.
        newBook.transform.SetParent(BooksGroupObject, false);
        // Moving each new book to the end keeps the on-screen order the same as the call order.
        newBook.transform.SetAsLastSibling();

        // Example: book 5, chapter 2 gives the object name "bk_5_chp_2".
        newBook.name = string.Format("bk_{0}_chp_{1}", bookData.book_id, bookData.chapter_id);
        newBook.SetBookData(bookData, bookImage);

        bookObjectList.Add(newBook);
    }

    void SetUIText(string category_name)
    {
        string text = category_name;

        if (LocalizationManager.instance != null)
        {
            text = LocalizationManager.instance.GetLocalizedValue(category_name);
        }

        uiText_CategoryName.text = text;
    }
}
