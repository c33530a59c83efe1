/*
 * Stores the audio clips for the game's sound cues as an asset created from the Settings/Sound
 * menu; clips are assigned in the Inspector and exposed through read-only properties, with the
 * click sound drawn at random from a pool.
 */
using UnityEngine;

namespace QuizMaker.Sound
{
	[CreateAssetMenu(menuName = "Settings/Sound")]
	public class SoundSettings : ScriptableObject
	{
		#region Fields
		
		/// <summary>
		/// Several click variants; each read of ClickSound picks one of them, so repeated clicks
		/// need not sound the same.
		/// </summary>
		[SerializeField]
		private AudioClip[] clicks;

		[SerializeField]
		private AudioClip fadeIn;

		[SerializeField]
		private AudioClip fadeOut;

		[SerializeField]
		private AudioClip scroll;

		[SerializeField]
		private AudioClip startPlaying;

		[SerializeField]
		private AudioClip foundOpponent;

		[SerializeField]
		private AudioClip win;

		[SerializeField]
		private AudioClip lose;
		
		[SerializeField]
		private AudioClip chooseAnswer;
		
		[SerializeField]
		private AudioClip correct;

        [SerializeField]
        private AudioClip wrong;
		
		[SerializeField]
		private AudioClip draw;
		
		[SerializeField]
		private AudioClip bubbleAppear;

		[SerializeField]
		private AudioClip collectCoins;

		[SerializeField]
		private AudioClip music2;
		
		[SerializeField]
		private AudioClip fifty;
		
		[SerializeField]
		private AudioClip sayGoodBye;
		
		[SerializeField]
		private AudioClip presentation;
		
		[SerializeField]
		private AudioClip questioning;
		
		[SerializeField]
		private AudioClip failDialog;
		
		[SerializeField]
		private AudioClip timeup;
		#endregion

		#region Properties

		/// <summary>
		/// None of these properties has a setter, so clips change only by editing the asset, and an
		/// unassigned clip is returned as null.
		/// </summary>
		public AudioClip Timeup
		{
			get { return timeup;}
		}

		public AudioClip FailDialog
		{
			get { return failDialog;}
		}

		public AudioClip Questioning
		{
			get { return questioning;}
		}

		public AudioClip Presentation
		{
			get { return presentation;}
		}
		
		public AudioClip SayGoodBye
		{
			get { return sayGoodBye;}
		}

		public AudioClip Fifty
		{
			get { return fifty;}
		}

		public AudioClip CollectCoins
		{
			get { return collectCoins;}
		}

		public AudioClip Music2
		{
			get { return music2;}
		}

		public AudioClip BubbleAppear
		{
			get { return bubbleAppear;}
		}

		public AudioClip Correct
		{
			get { return correct;}
		}

		public AudioClip Wrong
		{
			get { return wrong;}
		}

		public AudioClip Draw
		{
			get { return draw;}
		}
		public AudioClip ChooseAnswer
		{
			get { return chooseAnswer;}
		}

		public AudioClip StartPlaying
		{
			get { return startPlaying;}
		}

		public AudioClip FoundOpponent
		{
			get { return foundOpponent;}
		}

		public AudioClip Win
		{
			get { return win;}
		}

		public AudioClip Lose
		{
			get { return lose;}
		}

		public AudioClip ClickSound
		{
			get
			{
				// An unassigned or empty array yields null instead of an index error, so callers
				// then get no clip.
				if (clicks != null && clicks.Length > 0)
				{
					// The int overload of Random.Range excludes its upper bound: with 3 clips the
					// index is 0, 1 or 2, never 3.
					return clicks[Random.Range(0, clicks.Length)];	
				}
				return null;
			}
		}

		public AudioClip ScrollSound
		{
			get { return scroll;}
		}

		public AudioClip FadeInSound
		{
			get { return fadeIn;}
		}
		
		public AudioClip FadeOutSound
		{
			get { return fadeOut;}
		}

		#endregion
	}
}
