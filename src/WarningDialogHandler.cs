using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The warning dialog: a title and a message with an OK button, or with cancel and confirm buttons,
/// each running the action it was given.
/// </summary>
public class WarningDialogHandler : MonoBehaviour
{
    public GameObject window;
    public Text titleText;
    public Text msgText;
    public GameObject cancelButton;

    System.Action confirmAction;
    System.Action cancelAction;

    public void createWarningDialog(string title, string msg, System.Action retry)
    {
        open(title, msg, retry, null);
    }

    public void warningDialogOpen(string title, string msg)
    {
        open(title, msg, null, null);
    }

    public void createFunctionDialog(string title, string msg, System.Action cancel, System.Action confirm)
    {
        open(title, msg, confirm, cancel);
    }

    /// <summary>
    /// False when offline, after opening the no-connection warning whose button runs retry.
    /// </summary>
    public bool isConnectingToInternet(System.Action retry)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }

        createWarningDialog(LocalizationManager.instance.GetLocalizedValue("main_noInternet_title"), LocalizationManager.instance.GetLocalizedValue("main_noInternet_msg"), retry);
        return false;
    }

    void open(string title, string msg, System.Action confirm, System.Action cancel)
    {
        titleText.text = title;
        msgText.text = msg;
        confirmAction = confirm;
        cancelAction = cancel;
        cancelButton.SetActive(cancel != null);
        window.SetActive(true);
    }

    public void Confirm()
    {
        close(confirmAction);
    }

    public void Cancel()
    {
        close(cancelAction);
    }

    void close(System.Action action)
    {
        window.SetActive(false);
        if (action != null)
        {
            action.Invoke();
        }
    }
}
