/*
 * Provides a debug panel that shows the script's row count and current step index, and jumps the
 * ScriptFileController to a typed step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptSkipper : MonoBehaviour
{
    public ScriptFileController scriptFileController;
    public Text RowCountLabel, CurrentRowLabel;
    /// <summary>
    /// Starts at 0, so CurrentRowLabel is first written only when the controller reports a
    /// different index.
    /// </summary>
    private int actionListIndex;

    void Start()
    {
        RowCountLabel.text = scriptFileController.rowKey.Count.ToString();
    }

    void Update()
    {
        int sceneActionListIndex = scriptFileController.getActionListIndex();
        if (sceneActionListIndex != actionListIndex)//資料不一樣步後，更新顯示在UI上的文字
        {
            actionListIndex = sceneActionListIndex;
            CurrentRowLabel.text = actionListIndex.ToString();
        }
    }

    public void JumpScript(string id_string)
    {
        int id;
        // Non-numeric text is ignored, and any parsed number is passed on without a range check.
        if (!int.TryParse(id_string, out id))
        {
            return;
        }

        scriptFileController.setActionListByIndex(id);
    }
}
