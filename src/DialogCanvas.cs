/*
 * While enabled, listens for system-dialog and popup requests whose payload is a component Type.
 * It activates the first matching component among its children, including inactive ones, then
 * raises the matching opened event carrying that type. A type with no match under this object is
 * ignored, and no event is raised.
 */
using UnityEngine;

/// <summary>
/// Opens the dialog or popup of the requested type among its children and tells that it opened.
/// </summary>
public class DialogCanvas : MonoBehaviour
{
    void OnEnable()
    {
        this.AddObserver(EventNames.RequestSystemDialog, onRequestSystemDialog);
        this.AddObserver(EventNames.RequestPopup, onRequestPopup);
    }

    void OnDisable()
    {
        this.RemoveObserver(EventNames.RequestSystemDialog, onRequestSystemDialog);
        this.RemoveObserver(EventNames.RequestPopup, onRequestPopup);
    }

    void onRequestSystemDialog(object sender, System.Object e)
    {
        // A payload that is not a Type makes this cast throw.
        open((System.Type)e, EventNames.OpenedSystemDialog);
    }

    void onRequestPopup(object sender, System.Object e)
    {
        open((System.Type)e, EventNames.OpenedPopup);
    }

    void open(System.Type dialogType, string openedEvent)
    {
        // The true argument includes inactive children; the dialogs are built inactive in Scenes,
        // so without it they would never be found.
        Component dialog = GetComponentInChildren(dialogType, true);
        if (dialog == null)
        {
            return;
        }

        dialog.gameObject.SetActive(true);
        this.RaiseEvent(openedEvent, dialogType);
    }
}
