/*
 * State manager whose Start fades in its assigned menu view.
 */
using QuizMaker.AppStateMachine;
using UnityEngine;

namespace QuizMaker
{
    public class MenuState_SingleMode : StateManager
    {
        [SerializeField] MenuScene.MenuUI view;

        void Start()
        {
            view.fadeIn();        
        }
    }
}
