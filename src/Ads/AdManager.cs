namespace Renrebex.ColorSwitch.Ads
{
    /// <summary>
    /// Ads: AdsEnabled until ads are bought off, BannerEnabled as the ad service sets it; the banner shows
    /// when asked while both are on.
    /// </summary>
    public class AdManager
    {
        public bool AdsEnabled = true;
        public bool BannerEnabled = true;

        public bool BannerShown { get; private set; }

        public void ShowBanner(bool show)
        {
            BannerShown = show && AdsEnabled && BannerEnabled;
        }
    }
}
