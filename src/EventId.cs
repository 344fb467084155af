namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// Event bus ids of the UI (300s).
    /// </summary>
    public static class EventId
    {
        public const int OFFERWALL_CLOSED = 300;
        public const int MENU_DIALOG_OPEN = 301;
        public const int MENU_DIALOG_CLOSE = 302;
        public const int DISABLE_CAMERA_RENDERING = 303;
        public const int ENABLE_CAMERA_RENDERING = 304;
    }
}
