using System.Collections.Generic;

namespace Renrebex.ColorSwitch.Messaging
{
    /// <summary>
    /// The player's messages as the game's server delivered them.
    /// </summary>
    public class CsMessagingManager
    {
        public List<CsMessage> Messages { get; } = new List<CsMessage>();
    }
}
