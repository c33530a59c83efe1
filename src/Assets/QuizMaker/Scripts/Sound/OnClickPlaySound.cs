/*
 * Routes each click of the Button on the same object to SoundManager.ClickStartPlaySound; without
 * a Button nothing is registered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Sound
{
	public class OnClickPlaySound : MonoBehaviour
	{
		#region Methods
		
		private void Start ()
		{
			var button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(onClick);
			}
		}
		
		private void onClick()
		{
			SoundManager.ClickStartPlaySound();
		}

		#endregion
	}
}
