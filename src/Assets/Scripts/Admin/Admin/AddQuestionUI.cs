using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Administrator
{
    /// <summary>
    /// Form that adds a new question or edits the one passed to Initialize. In Multiplayer mode it
    /// saves through AdminAPI; in Single mode it saves to local data.
    /// </summary>
    public class AddQuestionUI : Panel
    {
        #region Editor
        [SerializeField] InputField topicIdField;
        [SerializeField] InputField bodyField;
        [SerializeField] InputField imageUrlField;
        [SerializeField] InputField[] answersTextsFields;
        [SerializeField] InputField[] answersImagesFields;
        [SerializeField] InputField correctAnswerField;
        #endregion

        // the question being edited; null when a new question is added
        static Question question;

        /// <summary>
        /// Call this before Show. Passing null makes the form add a new question instead of editing
        /// one.
        /// </summary>
        public static void Initialize(Question q)
        {
            question = q;
        }

        public override void Show()
        {
            base.Show();
            // The fields are refilled on every Show, so text left from an earlier edit is dropped.
            resetFields();
        }

        void resetFields()
        {
            if (question != null)
            {
                topicIdField.text = question.topicId.ToString();
                bodyField.text = question.body;
                imageUrlField.text = question.imageUrl;
                // answersImagesFields shares the index i, so it must be at least as long as
                // answersTextsFields. Fields past the question's own answers are left empty.
                for (int i = 0; i < answersTextsFields.Length; i++)
                {
                    answersTextsFields[i].text = i < question.answers.Length ? question.answers[i].GetBody() : string.Empty;
                    answersImagesFields[i].text = i < question.answers.Length ? question.answers[i].imageUrl : string.Empty;
                }
                // the correct answer is shown as its number, 1 to 4
                correctAnswerField.text = (question.correctAnswer + 1).ToString();
            }
            else
            {
                topicIdField.text = string.Empty;
                bodyField.text = string.Empty;
                imageUrlField.text = string.Empty;
                for (int i = 0; i < answersTextsFields.Length; i++)
                {
                    answersTextsFields[i].text = string.Empty;
                    answersImagesFields[i].text = string.Empty;
                }
                correctAnswerField.text = string.Empty;
            }
        }

        public void OnClickSave()
        {
            int topicId, correctAnswer;
            // Nothing is saved and no message is shown if the topic id or answer number doesn't
            // parse, or if the number is outside 1 to the number of answer fields.
            if (!int.TryParse(topicIdField.text, out topicId) || !int.TryParse(correctAnswerField.text, out correctAnswer)
                || correctAnswer < 1 || correctAnswer > answersTextsFields.Length)
            {
                return;
            }
            // Converts to the zero-based index kept in Question.correctAnswer, so an entry of 3
            // becomes 2.
            correctAnswer--;

            // answers are sent joined with ','; a ',' inside an answer is kept as '@' (Answer.GetBody)
            string[] answersTexts = new string[answersTextsFields.Length];
            string[] answersImages = new string[answersImagesFields.Length];
            for (int i = 0; i < answersTextsFields.Length; i++)
            {
                answersTexts[i] = answersTextsFields[i].text.Replace(",", "@");
                answersImages[i] = answersImagesFields[i].text;
            }

            if (AdminController.mode == GameMode.Multiplayer)
            {
                // The loader stays on until onSave runs.
                AdminUI.SetLoaderActive(true);
                if (question != null)
                {
                    AdminAPI.EditQuestion(question.id, topicId, bodyField.text, imageUrlField.text, answersTexts, answersImages, correctAnswer, onSave);
                }
                else
                {
                    AdminAPI.AddQuestion(topicId, bodyField.text, imageUrlField.text, answersTexts, answersImages, correctAnswer, onSave);
                }
            }
            else if (AdminController.mode == GameMode.Single)
            {
                // a topic the local data doesn't hold is refused, as the server refuses it
                if (GeneralData.getTopicById(topicId) == null)
                {
                    return;
                }
                if (question != null)
                {
                    LocalDataLoader.EditQuestion(question.id, topicId, bodyField.text, imageUrlField.text, answersTexts, answersImages, correctAnswer);
                }
                else
                {
                    LocalDataLoader.AddQuestion(topicId, bodyField.text, imageUrlField.text, answersTexts, answersImages, correctAnswer);
                }
                // Local saves finish at once, so the form closes without a loader.
                OnClickClose();
            }
        }

        void onSave(bool success, StatusResponse res)
        {
            AdminUI.SetLoaderActive(false);
            // On a request failure or a server refusal the form stays open, so the input can be
            // sent again.
            if (success && res.Success)
            {
                OnClickClose();
            }
        }

        public void OnClickClose()
        {
            // Clearing the static question makes the next Show start a new question.
            question = null;
            AdminUI.OpenQuestionsList();
        }
    }
}
