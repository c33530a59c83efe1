/*
 * Shows an announcer message typed out letter by letter, with wording chosen by state, and after a
 * pause moves the game on. Welcome starts play. CorrectAnswer switches the state to NextQuestion
 * and hands over to the money tree, which later brings the presentation back. NextQuestion hides
 * the panel and raises onNextQuestion. The top banner ad is shown while the panel is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace QuizMaker.InGame
{
    public class Panel_Presentation : Panel
    {
        public AudioClip sound;
        string message;
        [SerializeField] private Text textPresent;
        [SerializeField] private Text textMoney;
        public PresentationState state;
        [SerializeField] private Panel_MoneyTree panelMoneyTree;
        /// <summary>
        /// Seconds between typed characters.
        /// </summary>
        private float letterPause = 0.02f;
        Coroutine autoTypeCoroutine;

        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {

        }

        void OnEnable()
        {
            
        }

        void OnDisable()
        {
        }
        public override void Show()
        {
            base.Show();
            switch (state)
            {
                case PresentationState.Welcome:
                    textPresent.text = "Welcome to\nword quiz millionaire!\nLet's start question\n1";
                    break;
                case PresentationState.CorrectAnswer:
                    textPresent.text = "Congratulation!\nYou have earned";
                    break;
                case PresentationState.NextQuestion:
                    textPresent.text = "Let's start\nnext question for";
                    break;
            }

            // The state text is saved and the label cleared so TypeText can rebuild it one letter
            // at a time.
            message = textPresent.text;
            textPresent.text = string.Empty;

            textMoney.text = string.Empty;
            // Stops an earlier typing run so two coroutines do not append to the same label.
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());

            AdManager.instance.ShowTopBanner(true);
        }

        public override void Hide()
        {
            base.Hide();
            AdManager.instance.ShowTopBanner(false);
        }

        /// <summary>
        /// Puts the panel back at the welcome message for the next game.
        /// </summary>
        public void Reset()
        {
            state = PresentationState.Welcome;
        }

        void OnNextQuestion()
        {
            Hide();
           
            if (Panel_MoneyTree.onNextQuestion != null)
            {
                Panel_MoneyTree.onNextQuestion();
            }
        }

        void Update()
        {
       
        }

        /// <summary>
        /// Runs 2 seconds after typing ends. For CorrectAnswer the state is changed before the
        /// money tree is shown, so the next time this panel is shown it types the next-question
        /// text.
        /// </summary>
        IEnumerator WaitBeforeQuestion1()
        {
            yield return new WaitForSeconds(2f);

            switch (state)
            {
                case PresentationState.Welcome:
                    InGameUI_SM.setState(InGameUIState.GameProcess);
                    break;

                case PresentationState.CorrectAnswer: 
                    state = PresentationState.NextQuestion;
                    panelMoneyTree.Show();
                    panelMoneyTree.MoveMoneyIndexToNextMoneyReward();
                    yield return new WaitForSeconds(0.3f);
                    Hide();
                    break;

                case PresentationState.NextQuestion:
                    OnNextQuestion();
                    break;
            }
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textPresent.text += letter;
                yield return new WaitForSeconds(letterPause);
            }

            // In CorrectAnswer the index has not advanced yet, so GetNextMoneyText gives the prize
            // just earned; in NextQuestion it has advanced, so it gives the new target. From index
            // 0, CorrectAnswer shows the text of step 0 and NextQuestion then shows the text of
            // step 1.
            switch (state)
            {
                case PresentationState.Welcome:
                    textMoney.text = string.Empty;
                    break;

                case PresentationState.CorrectAnswer:
                    textMoney.text = panelMoneyTree.GetNextMoneyText();
                    break;

                case PresentationState.NextQuestion:
                    textMoney.text = panelMoneyTree.GetNextMoneyText();
                    break;
            }

            StartCoroutine(WaitBeforeQuestion1());
        }

    }
}
