/*
 * Leaves a battle: stops the challenge music, then after 0.5 s hides the top banner, restarts menu
 * music and opens the multiplayer menu.
 */
using UnityEngine;

public class ConnectionController : MonoBehaviour
{
    public void CloseBattle()
    {   
        QuizMaker.Sound.SoundManager.StopChallengeMusic();
        QuizMaker.ExecWithDelay.Exec(0.5f,()=>{
            QuizMaker.AdManager.instance.HideTopBanner();
            QuizMaker.Sound.SoundManager.PlayMusic();
            QuizMaker.AppStateMachine.StateMachine.ChangeState(QuizMaker.AppStateMachine.State.MenuMultiplayerMode);
                        base.StopAllCoroutines();
            
        });
    }
}
