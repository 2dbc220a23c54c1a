/*
 * Shows the selected book's localized name and chapter title each time the dialog is enabled.
 * Every button first hides the dialog through Close, which raises ClosedSystemDialog with this
 * type. Play then raises a play request carrying GameData.bookMasterData, and the reset buttons
 * hand off to MainSceneController.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selected book's dialog: play its chapter, reset the book or the chapter, or close.
/// </summary>
public class BookSystemDialog : MonoBehaviour
{
    public Text bookNameText;
    public Text chapterText;

    void OnEnable()
    {
        bookNameText.text = LocalizationManager.instance.GetLocalizedValue(GameData.bookMasterData.book_name);
        chapterText.text = GameData.bookMasterData.chapter_title;
    }

    public void Play()
    {
        // Closing first means the closed event is raised before the play request.
        Close();
        this.RaiseEvent(EventNames.BookShelfPlayRequested, GameData.bookMasterData);
    }

    public void ResetBook()
    {
        Close();
        MainSceneController.getInstance().ResetSelectedBook();
    }

    public void ResetChapter()
    {
        Close();
        MainSceneController.getInstance().ResetSelectedChapter();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        this.RaiseEvent(EventNames.ClosedSystemDialog, typeof(BookSystemDialog));
    }
}
