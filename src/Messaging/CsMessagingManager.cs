namespace Renrebex.ColorSwitch.Messaging
{
    public class CsMessagingManager
    {
    }
}
