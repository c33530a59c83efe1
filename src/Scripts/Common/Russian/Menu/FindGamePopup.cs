/*
 * Runs the matchmaking popup: it asks the game manager for a multiplayer game on a topic and keeps
 * asking until the response status is "ready". Then it shows the opponent and, two seconds later,
 * switches the app state to multiplayer mode, using the English state when the topic language is
 * "en". A static singleton, set in Awake, lets ShowStatic start a search without a reference to
 * the popup. ShowStatic resets isActive and ignoreStop first. onClickStop clears isActive, so
 * pending callbacks and the delayed switch do nothing, unless the switch has already set
 * ignoreStop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.MenuScene {
    public class FindGamePopup : Popup {
        static FindGamePopup singleton;

        [SerializeField] Trobber trobber;

        Topic current;
        bool isActive;
        [SerializeField] UserPanelController panelController1;
        [SerializeField] UserPanelController panelController2;

        public bool ignoreStop;

        protected override void Awake() {
            base.Awake();
            singleton = this;
        }

        public static void ShowStatic(Topic topic) {
            if (singleton != null) {
                singleton.isActive = true;
                singleton.ignoreStop = false;
                ProfileManager.gameManager.FindGame(topic, singleton.onFound);
                singleton.ShowPopup();
                singleton.trobber.TurnOn();
                singleton.current = topic;
                singleton.SetMyProfile(ProfileManager.Profile);
                AdManager.instance.ShowBannerTopAtSearchIfNecessary();
            }
        }

        public override void HidePopup()
        {
            trobber.TurnOff();
            base.HidePopup();
            AdManager.instance.HideTopBanner();
        }

        public void SetMyProfile(UserProfile profile) {
            panelController1.initializeWithCustom(profile);
        }

        public void SetOpponentProfile(UserProfile profile) {
            panelController2.initializeWithCustom(profile);
        }

        void onFound(bool success, QuizMaker.Server.FindGameResponse response) {
            // Callbacks that arrive after Stop, or after the popup object is disabled, are
            // dropped, so they start no retry and no state change.
            if (isActive && gameObject != null && isActiveAndEnabled) {
                // A failed request and a "searching" status are both retried one second later. Any
                // other status is ignored, which ends the search.
                if (!success || response.status == "searching") {
                    StartCoroutine(pauseAndRequest());
                }
                else if (response.status == "ready") {
                    Sound.SoundManager.FoundOpponentSound();

                    SetOpponentProfile(response.game.opponent);
                    ExecWithDelay.Exec(2.0f, () => {
                        // Stop may be pressed during the two-second delay, so isActive is checked
                        // again here.
                        if (!isActive)
                            return;
                        AdManager.instance.HideTopBanner();
                        // Once the state change begins, Stop can no longer hide the popup or
                        // restart the music.
                        ignoreStop = true;
                        if(current.language == "en"){
                            AppStateMachine.StateMachine.ChangeState(AppStateMachine.State.InGameMultiplayerMode_en);
                        }else{
                            AppStateMachine.StateMachine.ChangeState(AppStateMachine.State.InGameMultiplayerMode);
                        }
                        
                    });
                }
            }
        }

        IEnumerator pauseAndRequest() {
            yield return new WaitForSeconds(1.0f);
            ProfileManager.gameManager.FindGame(current, onFound);
        }

        public void onClickStop() {
            if (ignoreStop) {
                return;
            }
            isActive = false;
            HidePopup();
            Sound.SoundManager.PlayMusic();
        }
    }
}
