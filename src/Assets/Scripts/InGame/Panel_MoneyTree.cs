/*
 * Tracks the player's climb up a fifteen-step prize ladder and animates it. moneyIndex counts
 * correctly answered questions, so the prize already won is step moneyIndex-1 and the step being
 * played for is step moneyIndex. Panel_Presentation shows this panel and calls
 * MoveMoneyIndexToNextMoneyReward. That call advances the index, raises the question level,
 * highlights the new step, brings the presentation back, hides the ladder and raises onDismissed.
 * The 1000 and 32000 steps are the prizes a player keeps after a later loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace QuizMaker
{
    public class Panel_MoneyTree : Panel
    {
        public InGame.Panel_StockAction panelStock;
        public Money_Item[] moneyItemList;
        private int moneyIndex = 0;
        /// <summary>
        /// Prize per ladder step, read by the same position as moneyItemList; entry i is earned
        /// after answering i+1 questions, so entries 4 and 9 hold the kept prizes 1000 and 32000.
        /// </summary>
        private int[] moneyValueList = new int[15] { 100, 200, 300, 500, 1000,
                                                     2000,4000,8000,16000,32000,
                                                     64000,125000,250000,500000,1000000};
        /// <summary>
        /// onNextQuestion is raised by the presentation, the lifelines and the failure popup to
        /// load another question; onDismissed fires after the ladder hides itself.
        /// </summary>
        public static Action onDismissed, onNextQuestion;

        private void Start()
        {
            StartCoroutine(SelectItem(moneyIndex));
        }

        private void OnEnable()
        {
            
        }

        private void Update()
        {

        }

        public void ResetIndex()
        {
            moneyIndex = 0;
            panelStock.SetMoney("0$");
        }

        /// <summary>
        /// Prize already won: with moneyIndex 3 it returns moneyValueList[2], which is 300; before
        /// any correct answer it returns 0.
        /// </summary>
        public int GetCurrentMoneyValue()
        {
            if (moneyIndex > 0)
            {
                return moneyValueList[moneyIndex - 1];
            }
            else
            {
                return 0;
            }
        }

        public string GetCurrentMoneyText()
        {
            if (moneyIndex > 0)
            {
                return moneyItemList[moneyIndex - 1].GetMoneyText();
            }
            else
            {
                return "0$";
            }
        }

        /// <summary>
        /// Text of the step the player is now playing for, which is the step at moneyIndex itself
        /// rather than the one before it.
        /// </summary>
        public string GetNextMoneyText()
        {
            if (moneyIndex >= 0)
            {
                return moneyItemList[moneyIndex].GetMoneyText();
            }
            else
            {
                return "0$";
            }
        }

        /// <summary>
        /// Prize kept when the game ends early, taken as the highest kept step at or below the
        /// current prize. A current value of 8000 is at least 1000 but below 32000, so the text of
        /// step 4 is returned.
        /// </summary>
        public string GetMoneyWinTextWithRule()
        {
            if (GetCurrentMoneyValue() >= 1000000)
            {
                return moneyItemList[moneyItemList.Length - 1].GetMoneyText();
            }
            else if (GetCurrentMoneyValue() >= 32000)
            {
                return moneyItemList[9].GetMoneyText();
            }
            else if (GetCurrentMoneyValue() >= 1000)
            {
                return moneyItemList[4].GetMoneyText();
            }
            else
            { 
                return "0$";
            }
        }

        /// <summary>
        /// Numeric counterpart of GetMoneyWinTextWithRule with the same thresholds; a current value
        /// of 64000 yields 32000.
        /// </summary>
        public int GetMoneyWinValueWithRule()
        {
            if (GetCurrentMoneyValue() >= 1000000)
            {
                return 1000000;
            }
            else if (GetCurrentMoneyValue() >= 32000)
            {
                return 32000;
            }
            else if (GetCurrentMoneyValue() >= 1000)
            {
                return 1000;
            }
            else
            {
                return 0;
            }
        }

        public void DisplayWinMoney()
        {
            panelStock.SetMoney(moneyItemList[moneyIndex].GetMoneyText());
        }

        void DeselectAllItems()
        {
            foreach (Money_Item item in moneyItemList) 
            {
                item.ApplyDeselected();
            }
        }

        /// <summary>
        /// Deselects every step. When moving up, it lights the previous step for one second and
        /// then the target step, so the player sees the climb. It then writes the prize won into
        /// the stock panel.
        /// </summary>
        IEnumerator SelectItem(int index)
        {
            DeselectAllItems();
            Money_Item item = moneyItemList[index];

            if (index > 0)
            {
                Money_Item oldItem = moneyItemList[index - 1];
                oldItem.ApplySelected();
                yield return new WaitForSeconds(1f);
                oldItem.ApplyDeselected();
                item.ApplySelected();
            }
            else
            {
                item.ApplySelected();
            }

            panelStock.SetMoney(GetCurrentMoneyText());
        }

        /// <summary>
        /// True once moneyIndex reaches the last step position; with 15 items that is index 14.
        /// </summary>
        public bool IsGameWin()
        {
            return moneyIndex >= moneyItemList.Length-1;
        }

        public void MoveMoneyIndexToNextMoneyReward()
        {
            IncreaseMoneyIndex();
            StartCoroutine(SelectItem(moneyIndex));
            StartCoroutine(waitAndClose());
        }

        /// <summary>
        /// Steps the index up, stopping at the item count, and then sets the question difficulty.
        /// Indexes 5 to 9 give medium and 10 and above give hard, while lower indexes leave the
        /// level unchanged.
        /// </summary>
        public void IncreaseMoneyIndex()
        {
            if (moneyIndex < moneyItemList.Length)
            {
                moneyIndex++;
            }

            if (moneyIndex > 9)
            {
                GameSystem.Instance().questionLevel = QuestionLevel.LEVEL_HARD;
            }
            else if (moneyIndex > 4)
            {
                GameSystem.Instance().questionLevel = QuestionLevel.LEVEL_MEDIUM;
            }
        }

        /// <summary>
        /// Waits 2 seconds so the highlight animation can finish, shows the presentation, and hides
        /// the ladder 0.75 seconds later before notifying onDismissed.
        /// </summary>
        IEnumerator waitAndClose()
        {
            yield return new WaitForSeconds(2f);
            InGame.InGameUI_SM.singleton.ShowPresentation();
            yield return new WaitForSeconds(0.75f);
            Hide();

            if (onDismissed != null)
            {
                onDismissed();
            }
        }

    }
}
