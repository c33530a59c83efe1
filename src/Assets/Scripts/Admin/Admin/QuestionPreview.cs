/*
 * Fills a preview of one question: the title text, an optional question image, and each answer's
 * text, image and correct marker. Initialize picks the layout and starts one loadImage coroutine
 * per image. loadImage fetches over WWW in Multiplayer mode or through LocalDataLoader in Single
 * mode, then wraps the texture in a sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Administrator
{
    public class QuestionPreview : MonoBehaviour
    {
        [SerializeField] Text smallTitle;
        [SerializeField] Text bigTitle;


        [SerializeField] Image questionImage;
        [SerializeField] GameObject questionImageContainer;

        [SerializeField]
        AnswerUI[] answers;

        [System.Serializable]
        class AnswerUI
        {
            public Text Body;
            public Image Image;
            public Image IsCorrect;
        }

        public void Initialize(Question q)
        {
            // Stops loads started by a previous Initialize, so a slow image cannot land on this
            // question.
            StopAllCoroutines();
            // Without an image the big title is used; with one, the small title sits beside the
            // image. Either title is hidden when the body is empty.
            if (string.IsNullOrEmpty(q.imageUrl))
            {
                questionImageContainer.SetActive(false);
                bigTitle.transform.parent.gameObject.SetActive(q.body.Length > 0);
                smallTitle.transform.parent.gameObject.SetActive(false);
                bigTitle.text = q.body;

            }
            else
            {
                questionImageContainer.SetActive(true);
                StartCoroutine(loadImage(q.imageUrl, questionImage));
                smallTitle.transform.parent.gameObject.SetActive(q.body.Length > 0);
                bigTitle.transform.parent.gameObject.SetActive(false);
                smallTitle.text = q.body;

            }

            // The answers array must have at least as many slots as the question has answers.
            // Slots beyond that count are left as they were.
            for (int i = 0; i < q.answers.Length; i++)
            {
                answers[i].Body.text = q.answers[i].GetBody();
                answers[i].IsCorrect.gameObject.SetActive(i == q.correctAnswer);

                if (string.IsNullOrEmpty(q.answers[i].imageUrl))
                {
                    answers[i].Image.gameObject.SetActive(false);
                }
                else
                {
                    answers[i].Image.gameObject.SetActive(true);
                    StartCoroutine(loadImage(q.answers[i].imageUrl, answers[i].Image));
                }
            }
        }

        /// <summary>
        /// Treats the transform position as the rect's centre. For example, a 100x50 rect with
        /// lossy scale 2 at (500,300) gives size 200x100 and origin (400,250).
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            var size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            return new Rect(transform.position - (Vector3)(size * 0.5f), size);
        }


        IEnumerator loadImage(string url, Image target)
        {
            // force hide image target
            target.transform.parent.gameObject.SetActive(false);
            // Each call creates a new texture and sprite, so the previous ones are destroyed here
            // before being replaced.
            if (target.sprite != null)
            {
                Destroy(target.sprite.texture);
                Destroy(target.sprite);
            }
            target.sprite = null;

            Texture2D t = new Texture2D(1, 1);

            if (AdminController.mode == GameMode.Multiplayer)
            {
                WWW www = new WWW(url);
                yield return www;

                Destroy(t);
                t = string.IsNullOrEmpty(www.error) ? www.texture : null;
            }else if (AdminController.mode == GameMode.Single)
            {
                var l = new LocalDataLoader.ImageLoader(url);
                yield return l.load();
                Destroy(t);
                t = l.texture;
            }

            
            // Skipped when the preview was hidden during the load or the load failed, which leaves
            // the image container hidden.
            if (gameObject.activeInHierarchy && t != null)
            {
                target.transform.parent.gameObject.SetActive(true);
                target.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(.5f, .5f));
            }
           
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

    }
}
