namespace Renrebex.ColorSwitch.News
{
    public class AutoNewsManager
    {
    }
}
