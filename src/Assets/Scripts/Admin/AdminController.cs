/*
 * Holds the static game mode that admin panels and rows read to choose between server and local
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

using QuizMaker.Server;


namespace QuizMaker.Administrator
{
    public class AdminController : MonoBehaviour
    {
        public static GameMode mode;
    }
}
