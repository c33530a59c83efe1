/*
 * One row in the question list: it shows a question's id, topic name and body, and routes preview,
 * edit and remove clicks. In multiplayer mode removal goes through AdminAPI and waits for the
 * server's confirmation. In single mode it goes through LocalDataLoader and the row is destroyed
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Server;

namespace QuizMaker.Administrator
{
    public class QuestionsListItem : MonoBehaviour
    {
        #region Editor
        [SerializeField] Text infoTextTop;
        [SerializeField] Text infoTextBottom;
        #endregion

        Question question;
        public void Initialize(Question question)
        {
            this.question = question;
            // For example, question id 7 in topic "Math" shows as "#7 Math".
            infoTextTop.text = string.Format("#{0} {1}", this.question.id, this.question.topic.name);
            infoTextBottom.text = this.question.body;
        }

        public void OnClickTogglePreview()
        {
            EditQuestionsUI.ShowPreview(question);
        }

        public void OnClickRemove()
        {
            if (AdminController.mode == GameMode.Multiplayer)
            {
                AdminUI.SetLoaderActive(true);
                AdminAPI.RemoveQuestion(question.id, onRemove);
            }
            else if (AdminController.mode == GameMode.Single)
            {
                LocalDataLoader.RemoveQuestion(question.id);
                Destroy(gameObject);
            }
        }

        void onRemove(bool success, RemoveStatusResponse res)
        {
            AdminUI.SetLoaderActive(false);
            // The row is destroyed only when the request succeeded, the server reported success
            // and the removed id matches this row's question. If the reply names a different id,
            // the row stays in place.
            if (success && res.Success)
            {
                if (question != null && question.id == res.removedItemId)
                {
                    Destroy(gameObject);
                }
            }
        }
        public void OnClickEdit()
        {
            AdminUI.OpenQuestionEditor(question);
        }
    }
}
