using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuizMaker
{
    public class SplashController : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            StartCoroutine(GotoMenu());
        }

        // Update is called once per frame
        void Update()
        {

        }

        IEnumerator GotoMenu()
        {
            // The default single mode replaces the splash scene; "ModeSelection" must be in the
            // build's scene list.
            yield return SceneManager.LoadSceneAsync("ModeSelection");
        }
    }
}
