namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// The state graph's trigger parameters (the first group) and their values. DIALOG is the dialog
    /// layer; the rate dialog's value under it is 14.
    /// </summary>
    public enum ParameterUtil
    {
        SCENE = 0,
        LEVEL_TREE = 1,
        HOME_PAGE = 2,
        IAP = 3,
        NOTIFICATION = 4,
        DIALOG = 16,

        GAME = 20,
        MAP,
        GAME_WON,
        GAME_LOST,
        SAVE_ME,
        LEGAL_TERMS,
        SETTINGS,
        CLOSE_MAP,
        RESTORE,
        OPEN_UPDATE,
        OPEN_NEWS,
        UPDATE_ACHIEVEMENT_UI,
        ROULETTE_DIALOG,
        ROULETTE,
        OPEN_IAP,
        MESSAGE_ON_CLICK,
        OPEN_MENU,
        OPEN_RANKING,
        EDIT,
        MOTION,
        LIFE_PURCHASE_NOTIFICATION,
        NOTIFICATION_DIALOG_TYPE
    }
}
