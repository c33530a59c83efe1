/*
 * Plays game audio from one persistent instance. Static methods look up a clip in the serialized
 * SoundSettings and play it, while music uses three AudioSources assigned in the Inspector. Each
 * sound effect gets a temporary AudioSource that is removed once the clip's length has passed, so
 * overlapping effects do not cut each other off. The on/off setting lives in PlayerPrefs and is
 * read on every call. Effect methods do nothing before the instance exists, while the music
 * methods assume it does.
 */
using System.Collections;
using UnityEngine;

namespace QuizMaker.Sound
{
	public class SoundManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first Awake; later copies destroy themselves, so every static call reaches
		/// the same object.
		/// </summary>
		private static SoundManager singleton;

		[SerializeField]
		private SoundSettings settings;
		
		public AudioSource musicSource, musicChallengeSource,musicSourceForSong;

		/// <summary>
		/// Defaults to on (1) when the key was never written; any stored value other than 1 counts
		/// as off.
		/// </summary>
		public static bool IsEnabled
		{
			get { return PlayerPrefs.GetInt("SoundSetting", 1) == 1;}
			set { PlayerPrefs.SetInt("SoundSetting", value? 1: 0);}
		}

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

			// The integer overload of Random.Range excludes the upper bound, so this picks 0 or 1
			// and swaps in Music2 about half the time; otherwise musicSource keeps its Inspector
			// clip.
			var randomNumMusic = Random.Range(0,2);
			if (randomNumMusic == 0)
				musicSource.clip = singleton.settings.Music2;
			
			// Starts the normal music at once when sound is enabled.
			RefreshSound();
		}
		
		#region SFX

		public static void TimeupSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Timeup, 0.5f);
			}
		}
		
		public static void FiftySound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Fifty,0.5f);
			}
		}
		
		public static void SayGoodByeSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.SayGoodBye,1f);
			}
		}
		
		public static void ClickSound ()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.ClickSound,0.5f);
			}
		}

		public static void CorrectSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Correct,1f);
			}
		}

		public static void WrongSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Wrong,1f);
			}
		}

		public static void DrawSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Draw,0.3f);
			}
		}
		
		public static void ClickStartPlaySound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.StartPlaying, 0.4f);
			}
		}

		public static void FoundOpponentSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.FoundOpponent,0.5f);
			}
		}

		public static void WinSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Win,0.5f);
			}
		}

		public static void LoseSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.Lose,0.35f);
			}
		}

		public static void ChooseAnswerSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.ChooseAnswer, 1f);
			}
		}

		public static void ScrollSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.ScrollSound,0.3f);
			}
		}

		public static void BubbleAppearSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.BubbleAppear, 1f);
			}
		}

		public static void FadeInSound()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.FadeInSound, 0.1f);
			}
		}

		public static void FadeOutSound()
		{
			if (singleton != null)
			{
				singleton.playSound(singleton.settings.FadeOutSound, 0.1f);
			}
		}

		public static void PayCollectCoins()
		{
			if (singleton != null)
			{
				singleton.playSound (singleton.settings.CollectCoins, 0.1f);
			}
		}

		/// <summary>
		/// Skipped when sound is off or the clip is missing, so no component is added; volume is
		/// set per effect, e.g. 0.1 for fades.
		/// </summary>
		private void playSound(AudioClip clip, float volume = 1f)
		{
			if (IsEnabled && clip != null)
			{
				var source = gameObject.AddComponent<AudioSource>();
				source.clip = clip;
				source.volume = volume;
				source.Play();
				// The wait uses WaitForSeconds, which runs on scaled time, so a timeScale of 0
				// keeps the source attached until time resumes.
				StartCoroutine(destroyAudioSourceAfter(clip.length, source));
			}
		}
		
		private IEnumerator destroyAudioSourceAfter(float seconds, AudioSource source)
		{
			yield return new WaitForSeconds(seconds);
			Destroy (source);	
		}
		
		#endregion

		#region Music

		public static void PlayMusic()
		{
			if (IsEnabled)
			{
				if (!singleton.musicSource.isPlaying)
					singleton.musicSource.Play();
			}
		}

		public static bool IsMusicPlaying()
		{
			return singleton.musicSource.isPlaying;
		}
		
		public static void PauseNormalMusic()
		{
			if(singleton.musicSource.isPlaying)
				singleton.musicSource.Pause ();
		}
		
		public static void PlayChallengeMusic()
		{
			if (IsEnabled)
			{
				if (!singleton.musicChallengeSource.isPlaying)
					singleton.musicChallengeSource.Play();
			}
		}

		public static void StopChallengeMusic ()
		{
			if(singleton.musicChallengeSource.isPlaying)
				singleton.musicChallengeSource.Stop ();
		}
		
		public static void PauseChallengeMusic()
		{
			if(singleton.musicChallengeSource.isPlaying)
				singleton.musicChallengeSource.Pause ();
		}

		/// <summary>
		/// Call after changing IsEnabled; turning sound off pauses only the normal music, leaving
		/// the challenge and song sources as they are.
		/// </summary>
		public static void RefreshSound()
		{
			if (IsEnabled)
			{
				PlayMusic();
			}
			else
			{
				PauseNormalMusic();
			}
		}

		/// <summary>
		/// Plays whatever IsEnabled says and replaces the clip the song source held.
		/// </summary>
		public static void PlaySong(AudioClip clip)
		{
			singleton.musicSourceForSong.clip = clip;
			singleton.musicSourceForSong.Play();
		}

		public static void StopPlayingSong()
		{
			if (singleton.musicSourceForSong.isPlaying)
			{
				singleton.musicSourceForSong.Stop();
			}
		}
		
		public static void PlayPresentation() {
			// Stopping first makes the isPlaying check false, so with sound on the new clip always
			// replaces the old one; with sound off the challenge source is simply left stopped.
			singleton.musicChallengeSource.Stop();
			if (IsEnabled && !singleton.musicChallengeSource.isPlaying){
				singleton.musicChallengeSource.clip = singleton.settings.Presentation;
                singleton.musicChallengeSource.loop = true;
				singleton.musicChallengeSource.Play();
			}
		}
		
		public static void PlayQuestioning() {
			singleton.musicChallengeSource.Stop();
			if (IsEnabled && !singleton.musicChallengeSource.isPlaying){
				singleton.musicChallengeSource.clip = singleton.settings.Questioning;
                singleton.musicChallengeSource.loop = true;
				singleton.musicChallengeSource.Play();
			}
		}
		
		/// <summary>
		/// Same as PlayPresentation but with loop off, so the clip plays once.
		/// </summary>
		public static void PlayFailDialog() {
			singleton.musicChallengeSource.Stop();
			if (IsEnabled && !singleton.musicChallengeSource.isPlaying){
				singleton.musicChallengeSource.clip = singleton.settings.FailDialog;
                singleton.musicChallengeSource.loop = false;
				singleton.musicChallengeSource.Play();
			}
		}
		
		/// <summary>
		/// Reuses the SayGoodBye clip on the challenge source, without looping.
		/// </summary>
		public static void PlayGameWin() {
			singleton.musicChallengeSource.Stop();
			if (IsEnabled && !singleton.musicChallengeSource.isPlaying){
				singleton.musicChallengeSource.clip = singleton.settings.SayGoodBye;
				singleton.musicChallengeSource.loop = false;
				singleton.musicChallengeSource.Play();
			}
		}

		#endregion

		#endregion
	}
}
