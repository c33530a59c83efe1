using UnityEngine;

namespace QuizMaker
{
    /// <summary>
    /// The loading spinner: shown while something loads, hidden when it is done.
    /// </summary>
    public class Trobber : MonoBehaviour
    {
        [SerializeField] private GameObject spinner;

        public void TurnOn()
        {
            spinner.SetActive(true);
        }

        public void TurnOff()
        {
            spinner.SetActive(false);
        }
    }
}
