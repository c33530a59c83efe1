/*
 * Animated check mark: Go shows the object, fills its Image from 0 to 1 over about one second,
 * holds it for one second, then hides the object. Awake starts it hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    public class Check : MonoBehaviour
    {
        private Image image;

        private void Awake()
        {
            image = GetComponent<Image>();
            hide();
        }

        public void Go()
        {
            gameObject.SetActive(true);

            // Calling Go again restarts the fill from zero instead of running two fills at once.
            if (go_cor != null)
            {
                StopCoroutine(go_cor);
            }

            go_cor = StartCoroutine(go());
        }

        public void hide()
        {
            gameObject.SetActive(false);
        }

        Coroutine go_cor;
        IEnumerator go()
        {
            image.fillAmount = 0;
            while (image.fillAmount < 1)
            {
                yield return new WaitForEndOfFrame();
                // Adding frame time makes the fill take about one second at any frame rate.
                image.fillAmount += Time.deltaTime;
            }

            yield return new WaitForSeconds(1f);
            hide();
        }
    }
}
