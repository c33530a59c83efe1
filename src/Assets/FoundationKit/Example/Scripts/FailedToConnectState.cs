/*
 * Button handlers for the connection-failure screen: retry returns to the data-loading state and
 * back goes to mode selection, each hiding all banners.
 */
using UnityEngine;
using QuizMaker.AppStateMachine;
using QuizMaker;

public class FailedToConnectState : StateManager
{
    public void OnClickRetry()
    {
        StateMachine.ChangeState(State._LoadGeneralData);
        AdManager.instance.HideAllBanner();
    }

    public void OnClickBack()
    {
        StateMachine.ChangeState(State.ModeSelection);
        AdManager.instance.HideAllBanner();
    }
}
