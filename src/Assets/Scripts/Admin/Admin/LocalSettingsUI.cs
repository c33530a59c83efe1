/*
 * Panel for offline play that loads local data when shown and shows and saves the
 * questions-per-game count in AppConfig. It switches the admin mode to Single whenever it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
namespace QuizMaker.Administrator
{
    public class LocalSettingsUI : Panel
    {
        [SerializeField] LocalDataLoader localDataLoader;
        [SerializeField] InputField questionsNumberInAGame;
        
        public override void Show()
        {
            base.Show();

            localDataLoader.loadData();
            questionsNumberInAGame.text = AppConfig.Instance.questionsInAGame.ToString();
        }
        
        /// <summary>
        /// QuestionPreview reads this mode to decide that images come from local data.
        /// </summary>
        void OnEnable()
        {
            AdminController.mode = GameMode.Single;
        }

        public void onClickSaveQuestionsNumber()
        {
            int n;
            if (!int.TryParse(questionsNumberInAGame.text, out n))
            {
                return;
            }

            AppConfig.Instance.SetQuestionsNumberInAGame(n);
        }


       
    }
}
