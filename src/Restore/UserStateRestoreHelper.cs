namespace Renrebex.ColorSwitch.Restore
{
    public class UserStateRestoreHelper
    {
    }
}
