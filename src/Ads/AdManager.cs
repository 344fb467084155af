namespace Renrebex.ColorSwitch.Ads
{
    public class AdManager
    {
    }
}
