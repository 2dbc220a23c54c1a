/*
 * Moves the chapter script on one row per press, with mouse presses from Update and outside
 * HandleTouch callers going through the same checks. The current row's next_des_id is looked up in
 * ScriptFileController.rowKey; a known id shows that row, and an unknown one completes the chapter
 * and loads MainScene. updateUserActionAPI sends an action and hands either the result code or the
 * error text to the same callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays a chapter: a touch moves the script on to its next row, and past the last row the chapter is
/// complete and the main menu opens. Also sends the player's actions to the server.
/// </summary>
public class GamePlayController : MonoBehaviour
{
    private static GamePlayController instance;

    public ScriptFileController scriptFileController;
    bool isCompleted = false;

    public static GamePlayController getInstance()
    {
        // An object built here has no scriptFileController, so HandleTouch ignores every touch it
        // receives.
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.name = "GamePlayController";
            instance = go.AddComponent<GamePlayController>();
        }

        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            HandleTouch(0, Input.mousePosition, TouchPhase.Began);
        }
    }

    public void HandleTouch(int fingerId, Vector3 position, TouchPhase phase)
    {
        // After completion, later presses are ignored, so extra taps while MainScene loads cannot
        // step the chapter twice.
        if (phase != TouchPhase.Began || scriptFileController == null || isCompleted)
        {
            return;
        }

        ActionList row = scriptFileController.masterData.actionList[scriptFileController.getActionListIndex()];
        // For example, a row with next_des_id 12, where rowKey maps 12 to 5, shows row 5. An id
        // absent from rowKey ends the chapter.
        if (scriptFileController.rowKey.ContainsKey(row.next_des_id))
        {
            scriptFileController.setActionListByIndex(scriptFileController.rowKey[row.next_des_id]);
            return;
        }

        isCompleted = true;
        GameData.isCompleteChapter = true;
        // The chapter id stops at the last chapter. For example, chapter 2 of 3 becomes 3, while
        // chapter 3 of 3 stays 3.
        if (GameData.bookMasterData.chapter_id < GameData.bookMasterData.total_chapter)
        {
            GameData.bookMasterData.chapter_id++;
        }
        SceneManager.LoadScene("MainScene");
    }

    public void updateUserActionAPI(string actionType, string actionContent, int price, System.Action<string> callback)
    {
        API_UpdateUserAction.Call(actionType, actionContent, price, delegate (string json)
        {
            // Success passes the response's result_code and failure passes the error text, both to
            // one callback, so the caller tells them apart by value.
            callback(JsonUtility.FromJson<CommonAPI>(json).result_code);
        }, callback);
    }
}
