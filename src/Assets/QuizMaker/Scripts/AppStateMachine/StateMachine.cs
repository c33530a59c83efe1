/*
 * Keeps one persistent StateMachine and the current State in static fields. ChangeState records
 * the new state and, if the instance exists, runs a coroutine. That coroutine lets the
 * StateManager registered through SetCurrentState finish unloading, then loads the scene named
 * after the state.
 */
using System.Collections;
using QuizMaker.AppStateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuizMaker.AppStateMachine
{
	public class StateMachine : MonoBehaviour
	{
		private static StateMachine singleton;
		private static State state;

		private static StateManager stateManager;

		#region Methods
		
		private void Awake()
		{
			if (singleton != null) 
			{
				Destroy (gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad (gameObject);
			GameSystem.Instance().stateMachine = this;
		}

		public void ResetState()
		{
			state = State.None;
		}
		
		public static void ChangeState(State to)
		{
			var from = state;
			state = to;

			if (singleton != null)
			{
				singleton.StartCoroutine(singleton.onChangeState(from, state));  
			}
		}

		private IEnumerator onChangeState(State from, State to)
		{
			// Changing to the state that is already current loads nothing; ResetState sets None so
			// the next change always reloads.
			if (to != from)
			{
				if(stateManager != null)
				{
					yield return stateManager.onStateUnloading();
				}
				
				SceneManager.LoadScene(to.ToString());
			}
		}

		public static void SetCurrentState(StateManager state)
		{
			stateManager = state;
		}

		#endregion
	}
}
