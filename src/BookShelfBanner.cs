/*
 * Shows book shelf banners whose sprites come from the "master" bundle. SetBanner rebuilds the
 * banner list from data and shows the first banner. InvokeBannerAction runs the action of the
 * banner at bannerIndex. Update advances a slide timer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BookShelfBanner : MonoBehaviour
{
    /// <summary>
    /// Taken in Awake from AssetBundleManager; it stays null if "master" had not loaded by then.
    /// </summary>
    public AssetBundle MasterBundle;

    public float BannerSlideDuration;
    public Image CurrentBannerImage;
    public Image NextBannerImage;

    [SerializeField]
    [ReadOnly]
    int bannerIndex;

    [SerializeField]
    [ReadOnly]
    float bannerSlideTimer;

    [SerializeField]
    [ReadOnly]
    List<Banner> banners;

    public BookShelfData.Banner[] BannerList
    {
        set
        {
            SetBanner(value);
        }
    }

    private void Awake()
    {
        MasterBundle = AssetBundleManager.Instance.GetLoadedBundle("master");
    }

    private void Update()
    {
        bannerSlideTimer += Time.deltaTime;

        // The timer wraps back to zero once it passes BannerSlideDuration.
        if (bannerSlideTimer > BannerSlideDuration)
        {
            bannerSlideTimer = 0f;
        }
    }

    public void SetBanner(BookShelfData.Banner[] bannerList)
    {
        // Without the master bundle no sprites can load, so the existing banners stay as they
        // were.
        if (MasterBundle == null)
        {
            Debug.LogError("MasterBundle is not loaded!");
            return;
        }

        banners.Clear();

        for (int i = 0; i < bannerList.Length; i++)
        {
            // Copying the id into a local for each pass makes each lambda log its own book instead
            // of sharing one loop variable.
            int bookid = bannerList[i].book_id;
            Sprite newSprite = MasterBundle.LoadAsset<Sprite>(bannerList[i].banner_image);
            banners.Add(new Banner(bannerList[i].banner_id, newSprite, () => { Debug.Log("BookID = " + bookid); }));
        }

        bannerIndex = 0;
        // An empty list leaves the current image with no sprite.
        CurrentBannerImage.sprite = banners.Count > 0 ? banners[bannerIndex].BannerImage : null;
    }

    public void InvokeBannerAction()
    {
        // This guard keeps an index that is past the end of a shorter rebuilt list from being
        // used.
        if(banners == null || bannerIndex >= banners.Count)
        {
            return;
        }

        if(banners[bannerIndex] == null || banners[bannerIndex].BannerAction == null)
        {
            return;
        }

        banners[bannerIndex].BannerAction.Invoke();
    }

    [System.Serializable]
    class Banner
    {
        public int ID;
        public Sprite BannerImage;
        public System.Action BannerAction;

        public Banner(int id, Sprite bannerImage, System.Action action)
        {
            ID = id;
            BannerImage = bannerImage;
            BannerAction = action;
        }
    }
}
