/*
 * Fixed offers; FacebookHelper looks up facebook_login's pack for the login reward.
 */
namespace Renrebex.ColorSwitch.Purchasing
{
    public static class IapPacks
    {
        public static readonly IapPack FacebookLogin = new IapPack("facebook_login");
    }
}
