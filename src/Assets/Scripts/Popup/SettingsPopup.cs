/*
 * Settings popup: a sound toggle, sign-out and a way back to mode selection. Start syncs the
 * toggle from SoundManager and then subscribes to it, and OnDestroy unsubscribes. The toggle's
 * meaning is inverted: on means sound is off.
 */
using QuizMaker.AppStateMachine;
using QuizMaker.Sound;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using QuizMaker.MenuScene;

namespace QuizMaker.MenuScene
{
    public class SettingsPopup : Popup
    {
        [SerializeField] private Toggle soundToggle;

        protected override void Start()
        {
            base.Start();
            updateUI();
            updateListeners();
        }

        void updateUI()
        {
            // The value is inverted because the toggle shows muted, not enabled.
            soundToggle.isOn = !SoundManager.IsEnabled;
        }

        private void updateListeners()
        {
            soundToggle.onValueChanged.AddListener(onSoundSettingChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in Start so a destroyed popup no longer reacts to the
            // toggle.
            soundToggle.onValueChanged.RemoveListener(onSoundSettingChanged);
        }

        void onSoundSettingChanged(bool isOn)
        {
            // Inverts the toggle value, then refreshes so the new setting takes effect.
            SoundManager.IsEnabled = !isOn;
            SoundManager.RefreshSound();
        }

        public void OnClickSignOut()
        {
            ProfileManager.authManager.SignOut();
            // The state change to Auth runs 0.1 seconds after SignOut returns, through
            // ExecWithDelay.
            ExecWithDelay.Exec(0.1f, () =>
            {
                StateMachine.ChangeState(State.Auth);
            });
        }

        public void SwitchToSelectionModeMenu()
        {
            StateMachine.ChangeState(State.ModeSelection);
        }
    }
}
