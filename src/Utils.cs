/*
 * Maps the running platform to the platform_type sent to the server: "ios", "android", or "pc" for
 * every other platform.
 */
using UnityEngine;

public static class Utils
{
    public static string getDeviceType()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            case RuntimePlatform.Android:
                return "android";
            default:
                return "pc";
        }
    }
}
