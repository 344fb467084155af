namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// Event bus ids of the game's services (100s; Events and EventId use other ranges on the same bus).
    /// </summary>
    public enum CsEventType
    {
        SocialFriendsLoaded = 100,
        GridIapRefreshBalance,
        MessagesUpdated,
        ShowBanner,
        HideBanner,
        FacebookLoginSucceeded
    }
}
