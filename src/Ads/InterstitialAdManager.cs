namespace Renrebex.ColorSwitch.Ads
{
    public class InterstitialAdManager
    {
    }
}
