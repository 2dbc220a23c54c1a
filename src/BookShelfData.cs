/*
 * Holds the shelf's banners and categories as an editable asset that can be filled from JSON.
 * LoadJson overwrites the asset's fields in place and then raises BookShelfDataLoaded with itself
 * as the payload. BookShelf listens for that event and redraws.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BookShelfData", menuName = "love-life/BookShelfData", order = 0)]
public class BookShelfData : ScriptableObject
{
    [System.Serializable]
    public struct Banner
    {
        public int banner_id;
        public int book_id;
        public string banner_image;
    }

    [System.Serializable]
    public struct Category
    {
        public int category_id;
        public string category_name;
        public Book[] book_list;
    }

    [System.Serializable]
    public class Book
    {
        public int book_id;
        public int category_id;
        public int chapter_id;
        public int released_chapter;
        public int total_chapter;
        public string book_name;
        public string book_image;
        public bool is_new;
        public bool is_release;

        public bool new_update;

        /// <summary>
        /// Example: book_id 7 with GameLanguageCode "en" gives "book_7.en".
        /// </summary>
        public string bundle_name
        {
            get
            {
                return (string.Format("book_{0}." + GameData.GameLanguageCode, book_id));
            }
        }

        public string chapter_title
        {
            get
            {
                // Example: chapter_id 3 gives "Chapter 3".
                return (string.Format("Chapter {0}", chapter_id));
            }
        }
    }

    public Banner[] banner_list;
    public Category[] category_list;

    public void LoadJson(string json)
    {
        // FromJsonOverwrite changes this same object, so anything holding a reference to it sees
        // the new data too.
        JsonUtility.FromJsonOverwrite(json, this);
        this.RaiseEvent(EventNames.BookShelfDataLoaded, this);
    }
}
