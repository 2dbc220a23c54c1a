/*
 * Fades a popup backdrop in and out in response to popup open and close events. It starts
 * invisible and lets clicks pass through. Opening blocks clicks at once but makes the backdrop
 * interactable only after the fade-in. Closing turns interaction off at once and stops blocking
 * clicks only after the fade-out.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class PopupBG : MonoBehaviour
{
    CanvasGroup canvasGroup;

    public float animationLength = 0.4f;

    // Use this for initialization
    void Awake()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable means a disabled backdrop ignores popup events.
        this.AddObserver(EventNames.OpenedPopup, onOpenedPopup);
        this.AddObserver(EventNames.ClosedPopup, onClosedPopup);
    }

    private void OnDisable()
    {
        this.RemoveObserver(EventNames.OpenedPopup, onOpenedPopup);
        this.RemoveObserver(EventNames.ClosedPopup, onClosedPopup);
    }

    void onClosedPopup(object sender, System.Object e)
    {
        canvasGroup.interactable = false;
        // Killing the running tween first stops an earlier fade's completion step from undoing
        // this change, such as an open fade making it interactable mid-close.
        canvasGroup.DOKill();
        canvasGroup.DOFade(0.0f, animationLength).OnComplete(() => canvasGroup.blocksRaycasts = false);
    }

    void onOpenedPopup(object sender, System.Object e)
    {
        canvasGroup.DOKill();
        // Clicks are blocked before the fade starts, so nothing behind the backdrop can be pressed
        // while it appears.
        canvasGroup.blocksRaycasts = true;
        canvasGroup.DOFade(1.0f, animationLength).OnComplete(() => canvasGroup.interactable = true);
    }
}
