namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// What the notification dialog tells, and the state that opened it.
    /// </summary>
    public class NotificationDialogStateData
    {
        public enum NotificationDialogType
        {
            NoInternetConnection
        }

        public NotificationDialogStateData(NotificationDialogType type, object sender)
        {
        }
    }
}
