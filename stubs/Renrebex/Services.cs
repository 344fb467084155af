// Stand-ins for the maker's service side (Renrebex.Social.Network, .Promo.News, .App, .Grid.Iap,
// .Common): the social network sign-in, news promotion, the app session, the offer backend's pack and the
// native device bridge. Plain stand-ins: each keeps what it is given and what was asked of it.
using System.Collections.Generic;
using Renrebex.App;
using UnityEngine;

namespace Renrebex.Social.Network
{
    public class SocialFriend
    {
        public string Id;
        public string DisplayName;
        public string ImageUrl;

        public SocialFriend(string id, string displayName, string imageUrl)
        {
            Id = id;
            DisplayName = displayName;
            ImageUrl = imageUrl;
        }
    }

    /// <summary>
    /// The social network's sign-in: LogIn signs in the Account the host gave, if any.
    /// </summary>
    public class SocialHelper
    {
        public bool Available = true;
        public bool NativeInviteSupport = true;
        public SocialFriend Account;
        public int InvitesSent { get; private set; }

        public SocialFriend User { get; private set; }
        public bool LoggedIn { get { return User != null; } }

        public bool LogIn()
        {
            User = Available ? Account : null;
            return LoggedIn;
        }

        public void InviteFriends()
        {
            InvitesSent++;
        }
    }

    public class SocialNetwork
    {
        public readonly SocialHelper SocialHelper = new SocialHelper();
    }
}

namespace Renrebex.App
{
    public class AppSession {}
}

namespace Renrebex.Promo.News
{
    public class ManualNewsInteraction {}
}

namespace Renrebex.Promo.News.Manual
{
    public enum ManualNewsPlacementType
    {
        DEFAULT
    }
}

namespace Renrebex.Promo.News.UI
{
    public class ManualNewsButtonController : MonoBehaviour
    {
        public void Initialize(ManualNewsInteraction interaction, AppSession session)
        {
        }
    }
}

namespace Renrebex.Grid.Iap
{
    /// <summary>
    /// An offer pack as the backend serves it: what it holds (item name to amount) and its price.
    /// </summary>
    public class GridIapPack
    {
        public string Id;
        public int Price;
        public Dictionary<string, int> Items = new Dictionary<string, int>();
    }
}

namespace Renrebex.Common
{
    /// <summary>
    /// The native device bridge: the host sets whether the network is up; pages shown and quits are kept.
    /// </summary>
    public static class AppPlugin
    {
        public static bool IsNetworkAvailable = true;
        public static readonly List<string> ShownHtml = new List<string>();
        public static bool QuitRequested;

        public static void ShowNativeHtml(string name)
        {
            ShownHtml.Add(name);
        }

        public static void QuitEx()
        {
            QuitRequested = true;
        }
    }
}

namespace MideNoUIFW
{
    /// <summary>
    /// The publisher's UI form framework: forms asked for are kept in order.
    /// </summary>
    public class UIManager
    {
        private static readonly UIManager Instance = new UIManager();

        public readonly List<string> ShownForms = new List<string>();

        public static UIManager GetInstance()
        {
            return Instance;
        }

        public void ShowUIForms(string formName)
        {
            ShownForms.Add(formName);
        }
    }
}

/// <summary>
/// The publisher's ad SDK: a plain stand-in that shows no ads, so closing one does nothing.
/// </summary>
public class JKSDK
{
    public static readonly JKSDK Instance = new JKSDK();

    public void closeAd(string adName)
    {
    }
}
