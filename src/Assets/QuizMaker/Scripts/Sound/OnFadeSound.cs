/*
 * Forwards the fade-in and fade-out events of a Popup on the same object to the matching
 * SoundManager calls; without a Popup nothing subscribes.
 */
using UnityEngine;

namespace QuizMaker.Sound
{
	public class OnFadeSound : MonoBehaviour
	{
		#region Methods
		
		private void Start ()
		{
			var popup = GetComponent<Popup>();
			if (popup != null)
			{
				popup.OnFadeIn += onFadeIn;
				popup.OnFadeOut += onFadeOut;
			}
		}

		private void onFadeOut ()
		{
			SoundManager.FadeOutSound();
		}
		
		private void onFadeIn ()
		{
			SoundManager.FadeInSound();
		}

		#endregion
	}
}
