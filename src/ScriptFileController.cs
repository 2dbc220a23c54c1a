using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the selected chapter's script from the book bundle, shows its rows and saves the current row
/// locally and on the server.
/// </summary>
public class ScriptFileController : MonoBehaviour
{
    public Text dialogText;
    public MasterData masterData;

    /// <summary>
    /// Each row's des_id to its index in the action list.
    /// </summary>
    public Dictionary<int, int> rowKey = new Dictionary<int, int>();
    int actionListIndex;

    void Awake()
    {
        AssetBundle bundle = AssetBundleManager.Instance.GetLoadedBundle(GameData.bookMasterData.bundle_name);
        masterData = bundle.LoadAsset<ChapterScript>("chapter_" + GameData.selectedChapterID).Script;

        for (int i = 0; i < masterData.actionList.Count; i++)
        {
            rowKey[masterData.actionList[i].des_id] = i;
        }

        setActionListByIndex(int.Parse(GamePlayerPrefs.loadCustomPlayerData(currentRowKey(), "0")));
    }

    string currentRowKey()
    {
        return "book_" + GameData.bookMasterData.book_id + "_chapter_" + GameData.selectedChapterID + "_" + GameData.GAME_DATA_CHAPTER_CURRECT_ROW_KEY;
    }

    public int getActionListIndex()
    {
        return actionListIndex;
    }

    public void setActionListByIndex(int index)
    {
        if (index < 0 || index >= masterData.actionList.Count)
        {
            return;
        }

        actionListIndex = index;
        ActionList row = masterData.actionList[index];
        DialogActionType dialog = row.action.dialog[0];
        dialogText.text = dialog.title + ": " + dialog.content;

        GamePlayerPrefs.saveCustomPlayerData(currentRowKey(), index.ToString());
        API_UpdateBookStatus.Call(GameData.bookMasterData.book_id, GameData.selectedChapterID, row.des_id, null);
    }
}
