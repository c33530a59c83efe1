/*
 * Drives the in-game side bar: the running prize label, the sound toggle and the lifeline buttons.
 * Each lifeline handler acts only while its button is available and then marks it used, so a
 * lifeline works once until ResetButtons is called. Starting the panel also counts one more played
 * game in the user profile and sends the new total through FirebaseAPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Sound;
using System.Timers;
using QuizMaker.Server;
using QuizMaker.MenuScene;
using UnityEngine.EventSystems;

namespace QuizMaker.InGame
{
    public class Panel_StockAction : Panel
    {
        [SerializeField]
        private Text textTotalMoney;
        [SerializeField]
        private Popup_CallFriend popupCallFriend = null;
        [SerializeField]
        private Popup_CallFriend popupExpert = null;
        [SerializeField]
        private Popup_CallFriend popupAudience = null;
        [SerializeField]
        private ButtonLifeLine[] buttonList = null;
        [SerializeField]
        private Toggle soundToggle = null;

        /// <summary>
        /// Counts this game by incrementing the profile's total and pushing it; this is skipped
        /// when no profile is loaded.
        /// </summary>
        void Start()
        {
            textTotalMoney.text = "0$";
            var userProfile = GameSystem.Instance().userProfile;
            if (userProfile != null)
            {
                int totalGames = userProfile.statistic.totalGames;
                totalGames++;
                userProfile.statistic.totalGames = totalGames;
                FirebaseAPI.UpdateTotalGame(userProfile, totalGames);
            }
            updateSoundUI();
            updateSoundListeners();
        }

        private void updateSoundUI()
        {
            // The toggle is checked when sound is off, so it shows the inverse of
            // SoundManager.IsEnabled.
            soundToggle.isOn = !SoundManager.IsEnabled;
        }

        private void updateSoundListeners()
        {
            soundToggle.onValueChanged.AddListener(onSoundSettingChanged);
        }

        /// <summary>
        /// Undoes the listener added in Start.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            soundToggle.onValueChanged.RemoveListener(onSoundSettingChanged);
        }

        /// <summary>
        /// isOn means muted. Sound is enabled before the challenge music plays and disabled only
        /// after the music is paused, so both music calls run while sound is enabled.
        /// </summary>
        private void onSoundSettingChanged(bool isOn)
        {
            if(!isOn)
            {
                SoundManager.IsEnabled = !isOn;
                SoundManager.PlayChallengeMusic();
            }
            else
            {
                SoundManager.PauseChallengeMusic();
                SoundManager.IsEnabled = !isOn;
            }
        }

        /// <summary>
        /// True only when no lifeline is still available; an empty button list also gives true.
        /// </summary>
        public bool ShouldDisplayGift()
        {
            foreach (ButtonLifeLine buttonLifeLine in buttonList)
            {
                if (buttonLifeLine.IsAvailable())
                {
                    return false;
                }
            }
            return true;
        }

        public void ResetButtons()
        {
            foreach (ButtonLifeLine buttonLifeLine in buttonList)
            {
                buttonLifeLine.SetAvailable();
            }
        }

        public void SetMoney(int money)
        {
            // Writes the number as plain text with no currency sign added.
            textTotalMoney.text = money + "";
        }

        public void SetMoney(string money)
        {
            textTotalMoney.text = "" + money;
        }

        /// <summary>
        /// Skips the current question by asking the listeners of onNextQuestion to load another
        /// one.
        /// </summary>
        public void DoRefreshQuestion(ButtonLifeLine button)
        {
            if (button.IsAvailable())
            {
                if (Panel_MoneyTree.onNextQuestion != null)
                {
                    Panel_MoneyTree.onNextQuestion();
                }
                button.SetUnavailable();
                SoundManager.FiftySound();
            }
        }

        public void DoCallToFriend(ButtonLifeLine button)
        {
            if (button.IsAvailable())
            {
                popupCallFriend.ShowPopup();
                button.SetUnavailable();
            }
        }

        public void DoAskExpert(ButtonLifeLine button)
        {
            if (button.IsAvailable())
            {
                popupExpert.ShowPopup();
                button.SetUnavailable();
            }
        }

        public void DoAskAudience(ButtonLifeLine button)
        {
            if (button.IsAvailable())
            {
                popupAudience.ShowPopup();
                button.SetUnavailable();
            }
        }

        /// <summary>
        /// Collects every answer whose id differs from the correct one and hides two of them at
        /// random.
        /// </summary>
        public void DoRemoveWrong50Percent(ButtonLifeLine button)
        {
            if (button.IsAvailable())
            {
                var questionManager = QuestionManager_SM.current;
                var answerList = new List<AnswerManager>();
                foreach (AnswerManager item in questionManager.GetAllAnswers())
                {
                    if (item.answer.id != questionManager.GetQuestion().correctAnswer)
                    {
                        answerList.Add(item);
                    }
                }
                //remove 1st item
                int randomIndex = UnityEngine.Random.Range(0, answerList.Count);
                answerList[randomIndex].gameObject.SetActive(false);
                // Removing the first pick from the list means the second draw cannot hit the same
                // answer. Random.Range with int bounds excludes its maximum, so with three wrong
                // answers the first draw is from 0 to 2 and the second from 0 to 1.
                answerList.RemoveAt(randomIndex);
                //remove another item
                randomIndex = UnityEngine.Random.Range(0, answerList.Count);
                answerList[randomIndex].gameObject.SetActive(false);

                button.SetUnavailable();
                SoundManager.FiftySound();
            }
        }
    }
}
