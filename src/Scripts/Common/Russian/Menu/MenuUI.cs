/*
 * Sets up the main menu: the canvas group starts fully transparent and fadeIn fades it in. Start
 * fills the user panel with a local profile whose level comes from the stored count of correct
 * answers. The remaining methods only show or hide the battle list and game history popups.
 */
using System.Collections;
using UnityEngine;

namespace QuizMaker.MenuScene {

    public class MenuUI : MonoBehaviour {
        [SerializeField] private CanvasGroup mainGroup;
        [SerializeField] private UserPanelController userPanel;
        [SerializeField] private Sprite localAvatar;
        [SerializeField] private BattleListController battleList;
        [SerializeField] private BattleHistoriesController gameHistoriesController;
        private void Awake() {
            mainGroup.alpha = 0;
        }

        void Start() {
            if (null != userPanel) {
                UserProfile profile = new UserProfile();
                profile.displayname = "kMBUlGñkeqøIy";
                profile.correctAnswers = GameSystem.Instance().LocalCorrects;
                // One level per 10 correct answers, starting at 1: for example 25 correct gives
                // 25/10+1 = 3.
                profile.level = profile.correctAnswers / 10 + 1;
                // Raises any result below 1 to 1, for example when the stored count is negative.
                profile.level = Mathf.Clamp(profile.level, 1, int.MaxValue);
                profile.avatar = localAvatar;
                userPanel.initialize(profile);
            }
        }

        public void fadeIn() {
            StartCoroutine(fadeInRoutine());
        }
        IEnumerator fadeInRoutine() {
            while (mainGroup.alpha < 1.0f) {
                yield return null;
                // Alpha rises by 3 per second and is capped at 1, so a fade from 0 takes about a
                // third of a second.
                mainGroup.alpha = Mathf.Min(1.0f, mainGroup.alpha + Time.deltaTime * 3.0f);                
            }
        }

        public void ShowBattleList(){
            battleList.ShowPopup();
        }

        public void HideBattleList(){
            battleList.HidePopup();
        }

        public void ShowGameHistories(){
            gameHistoriesController.ShowPopup();
        }

        public void HideGameHistories(){
            gameHistoriesController.HidePopup();
        }
    }
}
