using Renrebex.Logic;

namespace Renrebex.ColorSwitch.Utils
{
    public static class SceneStateUtils
    {
        /// <summary>
        /// True while a state is active on the dialog layer.
        /// </summary>
        public static bool IsAnyDialogOpen
        {
            get { return Manager<SceneStateManager>.Instance.GetActiveStateBehaviour((int)ParameterUtil.DIALOG) != null; }
        }
    }
}
