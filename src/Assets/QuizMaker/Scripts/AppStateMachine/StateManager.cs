/*
 * Scene base class that registers itself with StateMachine on Awake; its default unload routine
 * waits one frame.
 */
using System.Collections;
using UnityEngine;

namespace QuizMaker.AppStateMachine
{
	public class StateManager : MonoBehaviour
	{
		protected virtual void Awake()
		{
			StateMachine.SetCurrentState(this);
		}

		public virtual IEnumerator onStateUnloading()
		{
			yield return null;
		}
	}
}
