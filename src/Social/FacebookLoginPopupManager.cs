namespace Renrebex.ColorSwitch.Social
{
    public class FacebookLoginPopupManager
    {
    }
}
