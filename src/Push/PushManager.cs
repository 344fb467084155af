namespace Renrebex.ColorSwitch.Push
{
    public class PushManager
    {
    }
}
