/*
 * Holds the game configuration from the server. It covers time, key and reward settings, and a
 * list of asset bundle versions. AssetBundleManager uses it for the patch version in download URLs
 * and for per-bundle versions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameConfigAPI
{
    public string server_time;
    public string daily_refresh_time;
    public int max_free_key_count;
    public int each_free_key_time;
    public int chapter_reward_diamons;
    public int extra_reward_diamonds;

    public int daily_reward_diamonds;
    public int daily_reward_hearts;
    public int daily_reward_hearts_max_count;

    public List<AssetBundleInfo> asset_bundle_data;
    /// <summary>
    /// The default "0.0.0" lands in the download path when no patch version is supplied.
    /// </summary>
    public string patch_version = "0.0.0";

    [Serializable]
    public class AssetBundleInfo
    {
        public int id;
        public string asset_name;
        public uint asset_bundle_version;
        public uint ios_asset_bundle_version;
        public string language_code;
        public string create_data;
    }

    public string GetPatchVersion()
    {
        return patch_version;
    }

    public uint GetBundleLatestVersion(string bundleName)
    {
        if (asset_bundle_data != null)
        {
            // FindLast makes the later entry win when a name appears more than once; language_code
            // plays no part in the match.
            AssetBundleInfo info = asset_bundle_data.FindLast(x => x.asset_name == bundleName);

            if (info != null)
            {
                // iPhone builds read ios_asset_bundle_version; every other platform reads
                // asset_bundle_version.
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    return info.ios_asset_bundle_version;
                }

                return info.asset_bundle_version;
            }
        }

        // A missing list or an unknown name gives version 0.
        return 0;
    }
}
