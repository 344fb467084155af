namespace Renrebex.ColorSwitch.Ads
{
    /// <summary>
    /// Full-screen ads: one opens when the ad service has one ready (AdReady) and ads are enabled.
    /// </summary>
    public class InterstitialAdManager
    {
        private readonly AdManager AdManager;

        public bool AdReady;

        public int ShownCount { get; private set; }

        public InterstitialAdManager(AdManager adManager)
        {
            AdManager = adManager;
        }

        public void TryOpenInterstitialAd()
        {
            if (AdReady && AdManager.AdsEnabled)
            {
                AdReady = false;
                ShownCount++;
            }
        }
    }
}
