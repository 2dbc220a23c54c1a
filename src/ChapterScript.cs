/*
 * Wraps one chapter's MasterData in an asset that can be created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChapterScript", menuName = "love-life/ChapterScript", order = 0)]
public class ChapterScript : ScriptableObject
{
    public MasterData Script;
}
