namespace Renrebex.ColorSwitch.Ads
{
    /// <summary>
    /// Full-screen ads: one opens when the publisher's ad service has one ready. Its stand-in has no ads,
    /// so none opens.
    /// </summary>
    public class InterstitialAdManager
    {
        public void TryOpenInterstitialAd()
        {
        }
    }
}
