using Renrebex.ColorSwitch.Purchasing;
using Renrebex.Logic;
using Renrebex.Social.Network;

namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// Facebook sign-in over the social network's helper.
    /// </summary>
    public class FacebookHelper
    {
        private static SocialHelper SocialHelper
        {
            get { return Manager<Main>.Instance.SocialNetwork.SocialHelper; }
        }

        public bool Available
        {
            get { return SocialHelper.Available; }
        }

        public bool LoggedIn
        {
            get { return SocialHelper.LoggedIn; }
        }

        /// <summary>
        /// Signs in. On success the first sign-in's reward (the Facebook-login pack's coins) is given,
        /// the friends load and FacebookLoginSucceeded is raised.
        /// </summary>
        public void LogIn()
        {
            if (!SocialHelper.LogIn())
            {
                return;
            }
            Main main = Manager<Main>.Instance;
            if (!main.CurrencyManager.CurrencyState.FacebookLoginRewarded)
            {
                main.CurrencyManager.CurrencyState.FacebookLoginRewarded = true;
                main.CurrencyManager.AddCoins(CsPurchaseHelper.GetCurrencyAmount(IapPacks.FacebookLogin, main.GridIapPackManager.GetPack(IapPacks.FacebookLogin.Id)));
            }
            main.SocialUserManager.LoadFriends(SocialHelper.User.Id);
            main.EventBus.Raise((int)CsEventType.FacebookLoginSucceeded);
        }
    }
}
