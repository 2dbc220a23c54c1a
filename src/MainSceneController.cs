/*
 * Drives the main scene: it tracks pause and loading state from observer events, handles the back
 * key, and turns bookshelf selections into chapter plays. A play request is validated in
 * onPlayRequested, stored in GameData, and passed to PlaySelectedChapter. A chapter with no saved
 * row is charged through a server call and a local key deduction; an already started chapter skips
 * the charge. Both paths then register three download observers, show the loading screen and
 * request the book's asset bundle, and once the download finishes GamePlayScene is loaded. The
 * reset methods call the server and then raise BookShelfPlayRequested, which feeds back into the
 * same play path.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using Firebase.Analytics;
using System;

public class MainSceneController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; getInstance only logs an error when it is null and
    /// still returns it.
    /// </summary>
    public static MainSceneController instance;
    /// <summary>
    /// Set by the LoadingEntered and LoadingExited events and also set directly when a play starts;
    /// while true, PlaySelectedChapter returns early and the back key does nothing.
    /// </summary>
    bool isLoading = false;
    public int curImageIndex = 0;
    public List<Sprite> bannerImageList = new List<Sprite>();
    public List<int> bannerBookIDList = new List<int>();
    /// <summary>
    /// Stops Update from opening a second quit dialog; both dialog callbacks clear it.
    /// </summary>
    bool isShowBackBtnDialog = false;
    int minRowCount = 2;
    public bool isPaused = false;

    public static MainSceneController getInstance ()
	{
		if (instance == null) {
			Debug.LogError ("MainSceneController instance not instantiate!");			
		}
		return instance;
    }

    void Awake ()
	{
        // A second instance only logs an error, and the most recent Awake wins.
        if (instance != null) {
			Debug.LogError("There are two instance of IAPDialog!");
		}
        instance = this;
    }

    void Start()
    {

		// Stops every running DOTween tween before the scene sets itself up.
		DOTween.KillAll ();
		// The flag is cleared after the dialog opens, so the next-chapter dialog appears once per
		// completed chapter.
		if (GameData.isCompleteChapter) {
			OpenNextChapterDialog();
			GameData.isCompleteChapter = false;
		}
		FacebookRewardVideo.getInstance ().LoadRewardedVideo ();
		GameObject.Find ("CurrencyBar/chapterText").GetComponent<TMP_Text>().text = string.Empty;

        specialScreenUI();
    }
		
	void Update ()
    {
		// Escape opens the quit dialog only when no dialog is already shown, the game is not
		// paused and nothing is loading.
		if (Input.GetKeyDown (KeyCode.Escape) && !isShowBackBtnDialog && !isPaused && !isLoading) {
            showQuitDialog ();
		}
	}

	void OnEnable()
	{
        // Each observer added here is removed in OnDisable, so the handlers run only while this
        // component is enabled.
        this.AddObserver(EventNames.GamePaused, onGamePaused);
        this.AddObserver(EventNames.GameUnpaused, onGameUnpaused);
        this.AddObserver(EventNames.LoadingEntered, onLoadingEntered);
        this.AddObserver(EventNames.LoadingExited, onLoadingExited);
        this.AddObserver(EventNames.BookShelfPlayRequested, onPlayRequested);
        this.AddObserver(EventNames.BookShelfBookSelected, onBookSelected);
    }

	void OnDisable()
	{
		this.RemoveObserver(EventNames.GamePaused, onGamePaused);
		this.RemoveObserver(EventNames.GameUnpaused, onGameUnpaused);
		this.RemoveObserver(EventNames.LoadingEntered, onLoadingEntered);
		this.RemoveObserver(EventNames.LoadingExited, onLoadingExited);
		this.RemoveObserver(EventNames.BookShelfPlayRequested, onPlayRequested);
		this.RemoveObserver(EventNames.BookShelfBookSelected, onBookSelected);
	}
		
	void OnDestroy()
	{
		instance = null;
	}

	void onGameUnpaused (object sender, object arg)
	{
		isPaused = false;
	}
	void onGamePaused (object sender, object arg)
	{
		isPaused = true;
	}
		
	void onLoadingExited (object sender, object arg)
	{
		isLoading = false;
	}

	void onLoadingEntered (object sender, object arg)
	{
		isLoading = true;
	}

	/// <summary>
	/// Unlike the error and completion handlers, this one receives the bundle name as the sender
	/// and the progress as a float argument. Progress for bundles other than the selected book's is
	/// ignored.
	/// </summary>
	void onAssetBundleDownloading (object sender, object arg)
	{
        if (((string)sender).Equals(GameData.bookMasterData.bundle_name))
        {
			LoadingSceneHandler.SetLoadingPercentage((float)arg);
        }
	}

    void onAssetBundleDownloadError(object sender, object arg)
    {
        if (((string)arg).Equals(GameData.bookMasterData.bundle_name))
        {
            // The retry callback requests the same bundle again. The download observers are still
            // registered at that point, so the retried download's events reach these handlers.
            GameObject.Find("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().createWarningDialog("Failed to connect server", "Please try again later", delegate ()
			{
				AssetBundleManager.Instance.LoadAssetBundle(GameData.bookMasterData.bundle_name, null);	
			});
			Debug.Log("postUrlData ==false");
			StartCoroutine(LoadingSceneHandler.showConnectingToServer(false));
        }
    }

	void onAssetBundleDownloaded (object sender, object e)
	{
		if (((string)e).Equals(GameData.bookMasterData.bundle_name))
		{
			// All three download observers are removed before the scene load, so later bundle
			// downloads do not trigger another load of GamePlayScene.
			this.RemoveObserver(EventNames.AssetBundleDownloaded, onAssetBundleDownloaded);

			this.RemoveObserver(EventNames.AssetBundleDownloading, onAssetBundleDownloading);
			this.RemoveObserver(EventNames.AssetBundleDownloadError, onAssetBundleDownloadError);
			StartCoroutine(LoadingSceneHandler.StartLoadingScene("GamePlayScene"));
		}
	}

	void onPlayRequested (object sender, object e)
	{
		BookShelfData.Book book = (BookShelfData.Book)e;
		// A request passes only with at least one chapter and a chapter_id from 1 to
		// total_chapter; for example, with total_chapter 5, chapter_id 6 or 0 is rejected.
		if (book == null) {
			Debug.LogError("Book is empty!");
			return;
		}
		if (book.total_chapter < 1) {
			Debug.Log("This book have no chapter!");
			return;
		}
		if (book.chapter_id <= 0 || book.chapter_id > book.total_chapter) {
			Debug.LogError("This book is not playable!");
			return;
		}
		SelectBook(book);		
		PlaySelectedChapter (); 
	}

	void onBookSelected (object sender, object e)
	{
		BookShelfData.Book book = (BookShelfData.Book)e;
		// Same effect as SelectBook, but reached through the BookShelfBookSelected event.
		GameData.selectedChapterID = book.chapter_id;
		GameData.bookMasterData = book;
	}

	public void OpenNextChapterDialog() {
		// Raising this while the component is enabled makes onBookSelected store the current book
		// again before the BookSystemDialog is requested.
		this.RaiseEvent(EventNames.BookShelfBookSelected, GameData.bookMasterData);
		this.RaiseEvent(EventNames.RequestSystemDialog, typeof(BookSystemDialog));
	}

	public void SelectBook (BookShelfData.Book book)
	{
		GameData.selectedChapterID = book.chapter_id;
		GameData.bookMasterData = book;

	}

	public void PlaySelectedChapter ()
	{
		// When there is no connection, the method is passed in as the callback to run again, and
		// this call stops here.
		if (!GameObject.Find ("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().isConnectingToInternet(PlaySelectedChapter)){
			return;
		}
		if (isLoading) {
			return;
		}
		FirebaseAnalytics.LogEvent("book", "chapter_start", "book_"+GameData.bookMasterData.book_id+"_chapter_"+GameData.selectedChapterID);

		// The saved row is stored under a key such as book_3_chapter_2_ followed by the row-key
		// constant; the default "-1" marks a chapter that has never been started.
		string rowCount = GamePlayerPrefs.loadCustomPlayerData(
			"book_"+GameData.bookMasterData.book_id+"_chapter_"+GameData.selectedChapterID + "_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY, "-1");

		if (GameData.bookMasterData.book_id == 1 && GameData.selectedChapterID == 1)
		{
			FirebaseAnalytics.LogEvent("bk1_ch1_play");
		}

		// A first start is charged chapterPrice; the callback goes on only for a "200" response,
		// and any other response just hides the connecting overlay.
		if (rowCount.Equals("-1"))
		{
			GamePlayController.getInstance().updateUserActionAPI("book_start", string.Empty, GameData.chapterPrice, delegate (string callBack) {
				StartCoroutine(LoadingSceneHandler.showConnectingToServer(false));
				if (callBack.Equals("200"))
				{
					GameData.getInstance().addNewActionToAccountData("book_start", string.Empty, GameData.chapterPrice);
					// When the key cannot be removed, the book is selected again and the no-key
					// warning is shown instead of loading.
					bool keyConsumed = GameData.getInstance().removeUserKeyData(GameData.chapterPrice);
					if (keyConsumed)
					{
						FirebaseAnalytics.LogEvent("daily_consume_item", "key", 1);
						// Saving row "0" marks the chapter as started, so later plays take the
						// else branch and are not charged again.
						GamePlayerPrefs.saveCustomPlayerData(
							"book_"+GameData.bookMasterData.book_id+"_chapter_"+GameData.selectedChapterID + "_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY, "0");
						isLoading = true;

						StartCoroutine(LoadingSceneHandler.showConnectingToServer(true));

						// The observers are added before the bundle is requested, so that the
						// download events are caught.
						this.AddObserver(EventNames.AssetBundleDownloaded, onAssetBundleDownloaded);
						this.AddObserver(EventNames.AssetBundleDownloading, onAssetBundleDownloading);
						this.AddObserver(EventNames.AssetBundleDownloadError, onAssetBundleDownloadError);
						StartCoroutine(LoadingSceneHandler.multiTaskLoadingScene("MainScene", 0));
						AssetBundleManager.Instance.LoadAssetBundle(GameData.bookMasterData.bundle_name, null);
					}
					else
					{
						this.RaiseEvent(EventNames.BookShelfBookSelected, GameData.bookMasterData);
						GameObject.Find("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().warningDialogOpen(LocalizationManager.instance.GetLocalizedValue("main_noHeart_title"),LocalizationManager.instance.GetLocalizedValue("main_noHeart_msg"));
					}
				}
			});
		}
		else
		{
			// An already started chapter goes straight to loading with no server call and no key
			// deduction.
			isLoading = true;
			StartCoroutine(LoadingSceneHandler.showConnectingToServer(true));

			this.AddObserver(EventNames.AssetBundleDownloaded, onAssetBundleDownloaded);
			this.AddObserver(EventNames.AssetBundleDownloading, onAssetBundleDownloading);
            this.AddObserver(EventNames.AssetBundleDownloadError, onAssetBundleDownloadError);
			StartCoroutine(LoadingSceneHandler.multiTaskLoadingScene("MainScene", 0));
			AssetBundleManager.Instance.LoadAssetBundle(GameData.bookMasterData.bundle_name, null);
		}
    }

	public void ResetSelectedBook ()
	{
		if (!GameObject.Find ("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().isConnectingToInternet(ResetSelectedBook)) {
			return;
		}
		StartCoroutine(LoadingSceneHandler.showConnectingToServer(true));
		// On a "200" response the book data is reset, chapter 1 is selected, and a play request is
		// raised, which onPlayRequested validates before playing.
		GamePlayController.getInstance().updateUserActionAPI("book_reset", "reset_book_" + GameData.bookMasterData.book_id, GameData.chapterPrice, delegate(string callBack){
			StartCoroutine(LoadingSceneHandler.showConnectingToServer(false));
			if(callBack.Equals("200")){
				GameData.getInstance().resetBookData();
				FirebaseAnalytics.LogEvent("book", "reset_book", "reset_book_" + GameData.bookMasterData.book_id);
				GameData.getInstance().addNewActionToAccountData("book_reset", string.Empty, GameData.chapterPrice);
				GameData.selectedChapterID = 1;
				GameData.bookMasterData.chapter_id = 1;
				this.RaiseEvent(EventNames.BookShelfPlayRequested, GameData.bookMasterData);
			}
		});
	}
	public void ResetSelectedChapter ()
	{
		if (!GameObject.Find ("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().isConnectingToInternet(ResetSelectedChapter)) {
			return;
		}
		StartCoroutine(LoadingSceneHandler.showConnectingToServer(true));
		GamePlayController.getInstance().updateUserActionAPI("chapter_reset", "book_"+GameData.bookMasterData.book_id+"_chapter_"+GameData.selectedChapterID, GameData.chapterPrice, delegate(string callBack){
			StartCoroutine(LoadingSceneHandler.showConnectingToServer(false));
			// The server action is recorded and logged before the local key check.
			if(callBack.Equals("200")){
				FirebaseAnalytics.LogEvent("book", "reset_chapter", "book_"+GameData.bookMasterData.book_id+"_chapter_"+GameData.selectedChapterID);
				GameData.getInstance().addNewActionToAccountData("chapter_reset", string.Empty, GameData.chapterPrice);
				// As on a first start, with no key left the player sees the no-key warning and
				// the chapter is not reset.
				if (!GameData.getInstance().removeUserKeyData(GameData.chapterPrice)) {
					GameObject.Find("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().warningDialogOpen(LocalizationManager.instance.GetLocalizedValue("main_noHeart_title"),LocalizationManager.instance.GetLocalizedValue("main_noHeart_msg"));
					return;
				}
				FirebaseAnalytics.LogEvent("daily_consume_item", "key", 1);

				// The chapter data is reset only after a key was consumed, and the raised play
				// request then loads the chapter as usual.
				GameData.getInstance().resetChapterData();
				this.RaiseEvent(EventNames.BookShelfPlayRequested, GameData.bookMasterData);
			}
		});
	}

	void showQuitDialog ()
	{
        isShowBackBtnDialog = true;
        string titleText = LocalizationManager.instance.GetLocalizedValue("main_back_title");
        string msgText = LocalizationManager.instance.GetLocalizedValue("main_back_msg");						

		// The first callback only clears the flag; the second clears it and quits the application.
		GameObject.Find ("DialogCanvas/WarningDialog").GetComponent<WarningDialogHandler>().createFunctionDialog(titleText, msgText, delegate() {
            isShowBackBtnDialog = false;
        }, delegate() {
            isShowBackBtnDialog = false;
					Application.Quit();
				});
	}

    void specialScreenUI()
    {
    }
}
