using UnityEngine;

/// <summary>
/// Dialogs that open by themselves once: the update banner when the store check found a newer version,
/// the rate-this-app dialog once ever.
/// </summary>
public static class CanOpenDialogManager
{
    public const string RateThisAppShownKey = "CanOpenDialogManager.RateThisAppShown";

    public static bool UpdateBannerPending;

    public static bool CanOpenUpdateBanner()
    {
        bool open = UpdateBannerPending;
        UpdateBannerPending = false;
        return open;
    }

    public static bool CanOpenRateThisAppDialog()
    {
        bool open = PlayerPrefs.GetInt(RateThisAppShownKey) == 0;
        PlayerPrefs.SetInt(RateThisAppShownKey, 1);
        return open;
    }
}
