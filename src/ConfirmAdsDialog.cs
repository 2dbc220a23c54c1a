using UnityEngine;

/// <summary>
/// Popup that confirms claiming the daily reward; "don't remind me" lets the gift button claim without
/// it from then on.
/// </summary>
public class ConfirmAdsDialog : MonoBehaviour
{
    public DailyRewardButton dailyRewardButton;

    public void Confirm()
    {
        dailyRewardButton.GetReward();
        Close();
    }

    public void DontRemindMe()
    {
        GamePlayerPrefs.saveCustomPlayerData("FREEGIFT_ADS_NOREMINDER", "true");
    }

    public void Close()
    {
        gameObject.SetActive(false);
        this.RaiseEvent(EventNames.ClosedPopup, typeof(ConfirmAdsDialog));
    }
}
