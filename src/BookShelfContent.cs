/*
 * Builds the shelf's category rows from data, creating one BookShelfCategory per category. It
 * loads each book's sprite by name from the "master" bundle. Rebuilding first destroys the rows
 * from the previous call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookShelfContent : MonoBehaviour
{
    [ReadOnly]
    public AssetBundle MasterBundle;
    public BookShelfCategory CategoryPrefab;

    /// <summary>
    /// When set, each book uses a "_Banner" version of its sprite.
    /// </summary>
    public bool isBannerLayout;

    [SerializeField]
    [ReadOnly]
    BookShelfCategory[] categoryObjectList;

    private void Awake()
    {
        MasterBundle = AssetBundleManager.Instance.GetLoadedBundle("master");
    }

    public void SetBookShelfContents(BookShelfData.Category[] categoryDataList)
    {
        // Without the master bundle the earlier rows stay untouched.
        if (MasterBundle == null)
        {
            Debug.LogError("MasterBundle is not loaded!");
            return;
        }

        if (categoryObjectList != null && categoryObjectList.Length > 0)
        {
            ClearAll();
        }

        // The array is recreated at the new size; the slots fill in the same order as the data.
        categoryObjectList = new BookShelfCategory[categoryDataList.Length];

        for (int i = 0; i < categoryDataList.Length; i++)
        {
            BookShelfCategory category = Instantiate(CategoryPrefab);
            category.transform.SetParent(this.transform, false);
            category.transform.SetAsLastSibling();

            category.SetCategoryData(categoryDataList[i]);
            categoryObjectList[i] = category;

            var bookList = categoryDataList[i].book_list;

            for (int j = 0; j < bookList.Length; j++)
            {
                // bannerBook sprite
                string spriteName = isBannerLayout ? bookList[j].book_image + "_Banner" : bookList[j].book_image;

                Sprite newSprite = MasterBundle.LoadAsset<Sprite>(spriteName);

                category.AddBook(bookList[j], newSprite);
            }
        }
    }

    public void ClearAll()
    {
        foreach (BookShelfCategory category in categoryObjectList)
        {
            // Destroy finishes at the end of the frame, so old rows can still be present for the
            // rest of this frame.
            Destroy(category.gameObject);
        }

        categoryObjectList = new BookShelfCategory[0];
    }
}
