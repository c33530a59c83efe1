/*
 * Drives the profile setup panel: it fades the panel in on start, shows the required topic count
 * in the title, and keeps the apply button disabled until interactable is set true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.ProfileInit
{
    public class ProfileInitUI : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup mainGroup;
        [SerializeField]
        private Button applyButton;
        [SerializeField]
        private ProfileInitState controller;
        [SerializeField]
        private Text title;

        public bool interactable {
            get {
                return applyButton.interactable;
            }
            set {
                applyButton.interactable = value;
            }
        }

        void Start()
        {
            StartCoroutine(fadeIn());
            interactable = false;
            title.text = string.Format("eRCIserIs {0} RbFanbTy:agtic EdlGñkcUlcitþ", DataManager.Data.settings.requiredNumberOfTopics);
        }
        
        IEnumerator fadeIn()
        {
            mainGroup.alpha = 0f;
            // Alpha rises by three per second, so the fade takes about a third of a second; Min
            // stops it from overshooting 1.
            while(mainGroup.alpha < 1f) {
                yield return null;
                mainGroup.alpha = Mathf.Min(1f, mainGroup.alpha + Time.deltaTime * 3f);
            }
        }

        public IEnumerator fadeOut()
        {
            // Alpha falls at the same rate and may end slightly below 0, which still ends the
            // loop.
            while(mainGroup.alpha > 0f) {
                mainGroup.alpha -= Time.deltaTime * 3f;
                yield return null;
            }
        }

        public void OnClickApply()
        {
            // Disabling the button first stops a second click from submitting twice.
            interactable = false;
            controller.submit();
        }
    }
}
