namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// A user state found on the server that the restore dialog offers.
    /// </summary>
    public class RestoreDialogStateData
    {
    }
}
