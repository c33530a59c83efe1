/*
 * Moves the state machine on after a successful sign-in: a profile with any topics goes to the
 * multiplayer menu, and an empty topics array goes to profile setup; unloading waits 0.75 s.
 */
using QuizMaker.AppStateMachine;
using System;
using System.Collections;
using UnityEngine;
namespace QuizMaker.Auth
{
	public class AuthState : StateManager
	{
		private void Start()
		{
			AuthManager.onAuthSuccessful += this.onAuthSuccessful;
		}
		private void OnDestroy()
		{
			AuthManager.onAuthSuccessful -= this.onAuthSuccessful;
		}
		private void onAuthSuccessful(UserProfile profile)
		{
			if (profile.topics.Length > 0)
			{
				StateMachine.ChangeState(State.MenuMultiplayerMode);
			}
			else
			{
				StateMachine.ChangeState(State.InitializeProfile);
			}
		}
		public override IEnumerator onStateUnloading()
		{
			yield return new WaitForSeconds(0.75f);
		}
	}
}
