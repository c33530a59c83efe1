/*
 * Listens for ProfileManager profile updates, requests one on start, and on each update fills the
 * user panel, stores the profile on GameSystem and fades the menu in.
 */
using UnityEngine;
using QuizMaker.AppStateMachine;

namespace QuizMaker.MenuScene {
    public class MenuState : StateManager {
        [SerializeField] private UserPanelController userPanel;
        [SerializeField] private MenuUI view;
        void Start () {
            // Subscribing before requesting the update means a result raised during UpdateProfile
            // still reaches this handler.
            ProfileManager.OnUpdateProfile += onUpdateProfile;
            ProfileManager.UpdateProfile();
        }

        void OnDestroy () {
            ProfileManager.OnUpdateProfile -= onUpdateProfile;
        }

        void onUpdateProfile(UserProfile profile) {
            userPanel.initialize(profile);
            GameSystem.Instance().userProfile = profile;
            view.fadeIn();
        }
    }
}
