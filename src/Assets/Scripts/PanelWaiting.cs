/*
 * Waiting overlay that ties its own visibility to a throbber: Show activates the object and then
 * starts the throbber, while Hide stops the throbber first and then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    public class PanelWaiting : MonoBehaviour
    {
        [SerializeField] public Trobber trobber;

        // Use this for initialization
        void Start()
        {

        }
        // Update is called once per frame
        void Update()
        {

        }

         public void Show()
         {
            gameObject.SetActive(true);
            trobber.TurnOn();
         }

         public void Hide()
         {
            trobber.TurnOff();
            gameObject.SetActive(false);
         }
        void OnEnable()
        {


        }

        void OnDisable()
        {

        }
    }
}
