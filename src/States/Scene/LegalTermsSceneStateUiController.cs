/*
 * Shows the legal terms UI only while its state is active: entering activates the root object and
 * starts on the options list, and exiting deactivates it. Open sets all three screens in one pass,
 * so only the requested one stays active.
 */
using System;
using UnityEngine;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The legal terms screens: the options list and its child-safe and e-privacy sub-screens, one
    /// shown at a time.
    /// </summary>
    public class LegalTermsSceneStateUiController : StateControllerUiBehaviour
    {
        [SerializeField] private GameObject LegalOptionsScreen;
        [SerializeField] private GameObject PrivoScreen;
        [SerializeField] private GameObject EPrivacyScreen;

        public bool IsInSubScreen
        {
            get
            {
                // Any screen other than the options list counts as a sub-screen; after
                // OpenPrivoScreen, for example, the options list is inactive and this returns
                // true.
                return !LegalOptionsScreen.activeSelf;
            }
        }

        public override void OnStateEnter(Type previousStateType, object userData)
        {
            base.OnStateEnter(previousStateType, userData);
            gameObject.SetActive(true);
            // Entering again starts on the options list even if a sub-screen was open when the
            // state was left.
            OpenLegalOptionsScreen();
        }

        public override void OnStateExit(Type nextStateType)
        {
            base.OnStateExit(nextStateType);
            gameObject.SetActive(false);
        }

        public void OpenLegalOptionsScreen()
        {
            Open(LegalOptionsScreen);
        }

        public void OpenPrivoScreen()
        {
            Open(PrivoScreen);
        }

        public void OpenEPrivacyScreen()
        {
            Open(EPrivacyScreen);
        }

        void Open(GameObject screen)
        {
            LegalOptionsScreen.SetActive(screen == LegalOptionsScreen);
            PrivoScreen.SetActive(screen == PrivoScreen);
            EPrivacyScreen.SetActive(screen == EPrivacyScreen);
        }
    }
}
