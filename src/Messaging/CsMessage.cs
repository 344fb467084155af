using Renrebex.ColorSwitch.Social;

namespace Renrebex.ColorSwitch.Messaging
{
    /// <summary>
    /// A message from a friend ("LIFE_GIVE", "LIFE_NEEDS", "VideoAd_Message"); User is null for a message
    /// from the game itself.
    /// </summary>
    public class CsMessage
    {
        public CsSocialUser User { get; private set; }
        public string Type { get; private set; }

        public CsMessage(CsSocialUser user, string type)
        {
            User = user;
            Type = type;
        }
    }
}
