namespace Renrebex.ColorSwitch.Social
{
    /// <summary>
    /// The Facebook login pop-up, offered at most once a session.
    /// </summary>
    public class FacebookLoginPopupManager
    {
        public bool LoginAttemptDoneThisSession { get; set; }
    }
}
