/*
 * Drives the legal-terms scene: it records which scene to go back to, then handles back and
 * legal-option button messages sent by its UI controller. Remote documents (EULA, privacy policy)
 * open in a native HTML view only after a network check; when offline, a no-connection
 * notification is raised instead. Child-safety and ePrivacy screens are local sub-screens of the
 * UI controller. Several screen-opened and toggle messages are marked handled with no action, and
 * anything unmatched goes to the base controller.
 */
using Renrebex.Common;

namespace Renrebex.ColorSwitch.States.Scene
{
    public class LegalTermsSceneStateController : StateControllerBehaviour<LegalTermsSceneStateUiController, Logic.SceneStatePersistentData>
    {
        /// <summary>
        /// The order matters: the button message carries one of these values in IntData0 and it is
        /// cast straight to this enum. Contact has no case of its own, so it ends up in base
        /// handling.
        /// </summary>
        public enum MessageEventHeader
        {
            Eula,
            PrivacyPolicy,
            ChildSafe,
            EPrivacy,
            Contact
        }

        private const string PrivacyPolicyUrl = "http://studio.example/privacy-policy/";
        private const string PrivacyPolicyUrlCN = "http://studio-cn.example/privacy-policy.html";

        /// <summary>
        /// Scene id passed to the SCENE trigger on back; it keeps its default of zero unless the
        /// scene was entered from the settings scene.
        /// </summary>
        private int PreviousScene;

        protected override void OnStateEnter(System.Type previousStateType, object userData)
        {
            base.OnStateEnter(previousStateType, userData);
            // Only a return to settings is recorded here; entering from any other state leaves the
            // previous value unchanged.
            if(previousStateType == typeof(SettingsSceneStateController))
            {
                PreviousScene = (int)ParameterUtil.SETTINGS;
            }
        }

        public override bool OnMessageEvent(Logic.MessageEvent msgEvent)
        {
            switch (msgEvent.EventId)
            {
                case (int)CsMessageEventId.LEGAL_TERMS_BACK_BUTTON_CLICKED:
                {
                    // Back works in two levels: from a sub-screen it returns to the options list,
                    // and only from the options list does it leave the scene.
                    if (UiController.IsInSubScreen)
                    {
                        UiController.OpenLegalOptionsScreen();
                    }
                    else
                    {
                        Logic.Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, PreviousScene);
                    }
                    return true;
                }
                case (int)CsMessageEventId.LEGAL_TERMS_BUTTON_CLICKED:
                {
                    // Values not covered below (for example Contact) break out and reach
                    // base.OnMessageEvent.
                    switch ((MessageEventHeader)msgEvent.IntData0)
                    {
                        case MessageEventHeader.Eula:
                        {
                            // When offline, the dialog is already raised by the check, so the
                            // message is still reported as handled.
                            if (!OpenNoConnectionDialogIfNeeded())
                            {
                                return true;
                            }
                            AppPlugin.ShowNativeHtml("eula");
                            return true;
                        }
                        case MessageEventHeader.PrivacyPolicy:
                        {
                            if (!OpenNoConnectionDialogIfNeeded())
                            {
                                return true;
                            }
                            AppPlugin.ShowNativeHtml("privacy_policy");
                            return true;
                        }
                        case MessageEventHeader.ChildSafe:
                        {
                            UiController.OpenPrivoScreen();
                            return true;
                        }
                        case MessageEventHeader.EPrivacy:
                        {
                            UiController.OpenEPrivacyScreen();
                            return true;
                        }
                        default:
                            break;
                    }
                    break;
                }
                // These messages are consumed here so that the base controller never sees them.
                case (int)CsMessageEventId.LEGAL_TERMS_OPTIONS_SCREEN_OPENED:
                case (int)CsMessageEventId.LEGAL_TERMS_PRIVO_SCREEN_OPENED:
                case (int)CsMessageEventId.LEGAL_TERMS_EPRIVACY_SCREEN_OPENED:
                case (int)CsMessageEventId.LEGAL_TERMS_EPRIVACY_TOGGLE_CHANGED:
                case (int)CsMessageEventId.LEGAL_TERMS_CONTACT_BUTTON_CLICKED:
                {
                    return true;
                }
            }
            return base.OnMessageEvent(msgEvent);
        }

        /// <summary>
        /// Returns true when the network is up; otherwise queues a NoInternetConnection
        /// notification dialog with this controller as owner and returns false, so callers simply
        /// stop.
        /// </summary>
        private bool OpenNoConnectionDialogIfNeeded()
        {
            bool networkAvailable = AppPlugin.IsNetworkAvailable;
            if (!networkAvailable)
            {
                States.Dialogs.NotificationDialogStateData notificationDialogData = new States.Dialogs.NotificationDialogStateData(States.Dialogs.NotificationDialogStateData.NotificationDialogType.NoInternetConnection, this);
                Logic.Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.NOTIFICATION, (int)ParameterUtil.NOTIFICATION_DIALOG_TYPE, notificationDialogData);
            }
            return networkAvailable;
        }
    }
}
