/*
 * Draws the book shelf from a BookShelfData. It draws once in Start with the serialized data. It
 * draws again whenever a BookShelfDataLoaded event brings a new data object. Drawing hands the
 * banner list to the banner and the category list to the content, and skips either part while it
 * is missing or its master bundle is not loaded.
 */
using UnityEngine;

public class BookShelf : MonoBehaviour
{
    [SerializeField]
    private BookShelfBanner banner;

    [SerializeField]
    private BookShelfContent content;

    [SerializeField]
    private BookShelfData bookShelfData;

    private void Awake()
    {
        this.AddObserver(EventNames.BookShelfDataLoaded, onBookShelfDataLoaded);
    }

    private void OnDestroy()
    {
        // Removing the observer on destroy stops later loads from calling back into a destroyed
        // shelf.
        this.RemoveObserver(EventNames.BookShelfDataLoaded, onBookShelfDataLoaded);
    }

    // Use this for initialization
    void Start()
    {
        updateBookShelf();
    }

    void onBookShelfDataLoaded(object sender, System.Object e)
    {
        // Events whose payload is not a BookShelfData are ignored, and the current data stays.
        if (!(e is BookShelfData))
        {
            return;
        }

        bookShelfData = e as BookShelfData;

        updateBookShelf();
    }

    void updateBookShelf()
    {
        // Null data draws nothing and leaves any earlier UI in place.
        if (bookShelfData != null)
        {
            if (banner != null && banner.MasterBundle != null)
            {
                banner.SetBanner(bookShelfData.banner_list);
            }

            if (content != null && content.MasterBundle != null)
            {
                content.SetBookShelfContents(bookShelfData.category_list);
            }
        }
    }
}
