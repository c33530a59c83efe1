/*
 * Fills the statistics text fields from a profile's statistic record. The profile and its
 * statistic must not be null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    public class StatisticPanelController : MonoBehaviour
    {

        [SerializeField]
        Text textCorrectAnswer;
        [SerializeField]
        Text textIncorrectAnswer;
        [SerializeField]
        Text textTotalQuestion;
        [SerializeField]
        Text textTotalGame;
        [SerializeField]
        Text textTotalMillionaire;
        [SerializeField]
        Text textBestGame;

        // Use this for initialization
        public void initialize(UserProfile profile)
        {
            textCorrectAnswer.text = profile.statistic.correctAnswers.ToString();
            // Incorrect answers are not stored but derived: for example, 40 questions with 31
            // correct shows 9.
            textIncorrectAnswer.text = (profile.statistic.totalQuestions - profile.statistic.correctAnswers).ToString();
            textTotalQuestion.text = profile.statistic.totalQuestions.ToString();
            textTotalGame.text = profile.statistic.totalGames.ToString();
            textTotalMillionaire.text = profile.statistic.totalMillionaires.ToString();
            // Best game goes through NumberUtils.FormatNumber, with a dollar sign appended after
            // the number.
            textBestGame.text = string.Format("{0}$", NumberUtils.FormatNumber(profile.statistic.bestGame)); 
        }
    }

}
