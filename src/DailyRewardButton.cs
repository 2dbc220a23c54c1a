/*
 * Drives the daily-gift button from the DailyReward singleton. Start, and then every Update,
 * switch the button's animation and the material's _EffectAmount between an available look and an
 * unavailable look. While the reward is unavailable, Update also writes the remaining countdown as
 * text. Before any of that, Update hides the button once the player's key count reaches
 * HeartCheck. GiftBoxClick forwards clicks to one of two Inspector events. The ad path either
 * requests a confirm popup through the event center or claims the reward at once.
 */
using System;
using UnityEngine;


public class DailyRewardButton : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button getRewardButton;
    [SerializeField]
    private TMPro.TMP_Text timerText;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Material buttonMaterial;
    
    public UnityEngine.Events.UnityEvent ObtainableClick;
    public UnityEngine.Events.UnityEvent UnobtainableClick;

    /// <summary>
    /// This field is set only in Start. Update and GiftBoxClick read it without a null check, so
    /// they rely on Start having run first.
    /// </summary>
    DailyReward dailyReward;

    public int HeartCheck;

    private void Start()
    {
        if (dailyReward == null)
        {
            dailyReward = DailyReward.Instance;
        }

        if (dailyReward.RewardObtainable)
        {
            timerText.text = string.Empty;

            if (buttonMaterial != null)
            {
                buttonMaterial.SetFloat("_EffectAmount", 0f);
            }
            if (animator != null)
            {
                animator.Play("present_available");
            }
        }
        else
        {
            if (buttonMaterial != null)
            {
                buttonMaterial.SetFloat("_EffectAmount", 1f);
            }
            if (animator != null)
            {
                animator.Play("present_unavailable");
            }
        }
    }

    private void Update()
    {
        if (GameData.instance != null)
        {
            // A HeartCheck of zero or below turns this check off. Example: with HeartCheck 5 and 5
            // keys, the button is hidden and the timer text is skipped for this frame; with 4
            // keys, the button is shown again.
            if (GameData.instance.getUserKey() >= this.HeartCheck && this.HeartCheck > 0)
            {
                this.timerText.text = string.Empty;
                this.getRewardButton.gameObject.SetActive(false);
                return;
            }
            else
            {
                this.getRewardButton.gameObject.SetActive(true); 
            }
        }

        if (dailyReward.RewardObtainable)
        {
            timerText.text = string.Empty;

            if (buttonMaterial != null)
            {
                buttonMaterial.SetFloat("_EffectAmount", 0f);
            }
            if (animator != null)
            {
                animator.Play("present_available");
            }
        }
        else
        {
            if (animator != null)
            {
                animator.Play("present_unavailable");
            }
            if (buttonMaterial != null)
            {
                buttonMaterial.SetFloat("_EffectAmount", 1f);
            }

            int countdown = dailyReward.Countdown;
            if (timerText != null)
            {
                // The countdown is in seconds: 3725 gives 1, 2 and 5, which is shown as 1h2m5s.
                int hour = countdown / 3600;
                int min = (countdown % 3600) / 60;
                int second = (countdown % 3600) % 60;

                string time = string.Empty;

                // These checks only drop a part when the countdown is negative, because C#
                // division and remainder keep the sign. For example, -5 gives 0, 0 and -5, so the
                // text becomes 0h0m.
                if (hour >= 0)
                {
                    time += string.Format("{0:D}h", hour);
                }

                if (min >= 0)
                {
                    time += string.Format("{0:D}m", min);
                }

                if (second >= 0)
                {
                    time += string.Format("{0:D}s", second);
                }
                
                timerText.text = time;
            }
        }
    }

    public void GiftBoxClick()
    {
        if (dailyReward.RewardObtainable)
        {
            ObtainableClick.Invoke();
        }
        else
        {
            UnobtainableClick.Invoke();
        }
    }

    public void OpenAdsComfirmPopup()
    {
        // The stored value defaults to "false" when absent, and only the exact string "true" skips
        // the dialog.
        string reminder = GamePlayerPrefs.loadCustomPlayerData("FREEGIFT_ADS_NOREMINDER", "false");
        if (reminder.Equals("true"))
        {
            GetReward();
        }
        else
        {
            // The button is passed as the sender and the dialog type as the parameter, so both
            // global RequestPopup observers and observers bound to this button receive the
            // request.
            this.RaiseEvent(EventNames.RequestPopup, typeof(ConfirmAdsDialog));
        }
    }

    public void GetReward()
    {
        DailyReward.Instance.GetDailyReward();
    }
}
