using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The daily reward: obtainable once its next refresh time has come. That time is the game config's
/// daily_refresh_time, which the server's answer to a claim moves on; none means obtainable now.
/// </summary>
public class DailyReward
{
    private static DailyReward instance;
    public static DailyReward Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyReward();
            }

            return instance;
        }
    }

    DateTime NextRefreshTime
    {
        get
        {
            DateTime time;
            DateTime.TryParse(GameData.gameConfig.daily_refresh_time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time);
            return time;
        }
    }

    public bool RewardObtainable
    {
        get { return DateTime.UtcNow >= NextRefreshTime; }
    }

    /// <summary>
    /// Whole seconds to the next refresh.
    /// </summary>
    public int Countdown
    {
        get { return Math.Max(0, (int)Math.Ceiling((NextRefreshTime - DateTime.UtcNow).TotalSeconds)); }
    }

    public void GetDailyReward()
    {
        API_UpdateDailyReward.Call(delegate (string json)
        {
            API_UpdateDailyReward.Response response = JsonUtility.FromJson<API_UpdateDailyReward.Response>(json);
            if (response.result_code == "200")
            {
                GameData.getInstance().accountData.key_count = response.result.key.ToString();
                GameData.gameConfig.daily_refresh_time = response.result.daily_refresh_time;
            }
        }, Debug.Log);
    }
}
