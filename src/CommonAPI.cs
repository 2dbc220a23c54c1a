/*
 * Shapes for server replies: a generic result and code pair, and force-upgrade or maintenance data
 * with defaults used when fields are missing.
 */
using UnityEngine;

public class CommonAPI
{
    [SerializeField]
    public string result = string.Empty;

    [SerializeField]
    public string result_code = "0";
}

[System.Serializable]
public class ForceUpgradeAPI
{
    /// <summary>
    /// Version numbers, the upgrade flag and ids are kept as strings, as in the other response
    /// types; only is_maintenance is a bool.
    /// </summary>
    public string id = "0";
    public string ios_version = "0";
    public string aos_version = "0";
    public string is_force_upgrade = "0";
    public string ios_link = "link";
    public string aos_link = "link";
    public string language_code = "en";
    public string maintenance_message = "message";
    public bool is_maintenance = false;
}
