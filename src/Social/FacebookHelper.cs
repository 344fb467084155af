namespace Renrebex.ColorSwitch.Social
{
    public class FacebookHelper
    {
    }
}
