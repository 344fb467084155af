using Renrebex.ColorSwitch.States.Dialogs;

namespace Renrebex.ColorSwitch.Restore
{
    /// <summary>
    /// The check for a user state saved on the server: ready once the server answered, with the state
    /// found (or none), which is handed to the restore dialog once.
    /// </summary>
    public class UserStateRestoreHelper
    {
        private RestoreDialogStateData Found;

        public bool IsRestoreReady { get; private set; }

        public void OnRestoreCheckDone(RestoreDialogStateData found)
        {
            Found = found;
            IsRestoreReady = true;
        }

        public RestoreDialogStateData GetRestoreDialogStateData()
        {
            RestoreDialogStateData found = Found;
            Found = null;
            return found;
        }
    }
}
