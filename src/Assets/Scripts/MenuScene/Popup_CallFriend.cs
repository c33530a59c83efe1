/*
 * Popup for a help option. On opening, it finds which displayed answer slot holds the correct
 * answer of the current question, builds a message that depends on the configured help type, and
 * types it out letter by letter before showing the agree button. The expert and the default help
 * add the correct slot number after the text. The audience help instead lists a percentage per
 * slot, with the largest share on the correct one. Agreeing puts the UI state back to GameProcess
 * and hides the popup and the top banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.InGame;
using UnityEngine.UI;
using QuizMaker.MenuScene;

namespace QuizMaker.MenuScene
{
    public class Popup_CallFriend : Popup
    {
        [SerializeField] LifeLineType lifeLineType;
        [SerializeField] Text textDes;
        [SerializeField] Button buttonAgree;

        private string message;
        private Coroutine autoTypeCoroutine;
        private float letterPause = 0.02f;
        /// <summary>
        /// Slot number of the correct answer as text, or empty when its tag is outside 1 to 4.
        /// </summary>
        private string answerTag = string.Empty;

        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Compares each answer's id with the question's correctAnswer; if several matched, the
        /// last one's tag would win.
        /// </summary>
        void CheckAnswerTag()
        {
            QuestionManager_SM quesManager = QuestionManager_SM.current;
            AnswerManager[] allAns = quesManager.GetAllAnswers();
            foreach (AnswerManager ans in allAns)
            {
                if (ans.answer.id == quesManager.GetQuestion().correctAnswer)
                {
                    string tag = string.Empty;
                    switch (ans.answerTag)
                    {
                        case 1:
                            tag = "1";
                            break;
                        case 2:
                            tag = "2";
                            break;
                        case 3:
                            tag = "3";
                            break;
                        case 4:
                            tag = "4";
                            break;
                    }
                    answerTag = tag;
                }
            }
        }

        public override void ShowPopup()
        {
            // Sets the field directly rather than through setState, so the state is recorded
            // without running any transition coroutine.
            InGameUI_SM.singleton.state = InGameUIState.GamePause;
            AdManager.instance.ShowTopBanner(true);
            buttonAgree.gameObject.SetActive(false);
            base.ShowPopup();

            // Has to run before the message is typed, since TypeText appends answerTag for the
            // non-audience types.
            CheckAnswerTag();

            // Any type other than ask_expert and ask_audience keeps this wording.
            string defaultMess = "I'm not sure!\nBut I think it's";
            if (lifeLineType == LifeLineType.ask_expert)
            {
                defaultMess = "From my\nexperiences!\nThe answer is";
            }
            else if (lifeLineType == LifeLineType.ask_audience)
            {
                defaultMess = "Idea from audience\n";
                QuestionManager_SM quesManager = QuestionManager_SM.current;
                AnswerManager[] allAns = quesManager.GetAllAnswers();
                foreach (AnswerManager ans in allAns)
                {
                    if (ans.answer.id == quesManager.GetQuestion().correctAnswer)
                    {
                        string tag = string.Empty;
                        switch (ans.answerTag)
                        {
                            case 1:
                                // The correct slot gets 51 to 59 percent, because int Random.Range
                                // excludes its maximum. Each next slot gets a share of what
                                // remains, and the last slot gets the remainder, so the four add
                                // to 100. For example: 55, then 20 from 1..44, then 10 from 1..24,
                                // leaving 15.
                                int percent1 = UnityEngine.Random.Range(51, 60);
                                int percent2 = UnityEngine.Random.Range(1, 100 - percent1);
                                int percent3 = UnityEngine.Random.Range(1, 100 - percent1 - percent2);
                                int percent4 = 100 - percent2 - percent3 - percent1;
                                defaultMess += "1-" + percent1 + " %\n";
                                defaultMess += "2-" + percent2 + " %\n";
                                defaultMess += "3-" + percent3 + " %\n";
                                defaultMess += "4-" + percent4 + " %";
                                break;
                            case 2:
                                percent2 = UnityEngine.Random.Range(51, 60);
                                percent1 = UnityEngine.Random.Range(1, 100 - percent2);
                                percent3 = UnityEngine.Random.Range(1, 100 - percent1 - percent2);
                                percent4 = 100 - percent2 - percent3 - percent1;
                                defaultMess += "1-" + percent1 + " %\n";
                                defaultMess += "2-" + percent2 + " %\n";
                                defaultMess += "3-" + percent3 + " %\n";
                                defaultMess += "4-" + percent4 + " %";
                                break;
                            case 3:
                                percent3 = UnityEngine.Random.Range(51, 60);
                                percent2 = UnityEngine.Random.Range(1, 100 - percent3);
                                percent1 = UnityEngine.Random.Range(1, 100 - percent2 - percent3);
                                percent4 = 100 - percent2 - percent3 - percent1;
                                defaultMess += "1-" + percent1 + " %\n";
                                defaultMess += "2-" + percent2 + " %\n";
                                defaultMess += "3-" + percent3 + " %\n";
                                defaultMess += "4-" + percent4 + " %";
                                break;
                            case 4:
                                percent4 = UnityEngine.Random.Range(51, 60);
                                percent3 = UnityEngine.Random.Range(1, 100 - percent4);
                                percent2 = UnityEngine.Random.Range(1, 100 - percent3 - percent4);
                                // Here slot 1 takes the remainder rather than slot 4.
                                percent1 = 100 - percent2 - percent3 - percent4;
                                defaultMess += "1-" + percent1 + " %\n";
                                defaultMess += "2-" + percent2 + " %\n";
                                defaultMess += "3-" + percent3 + " %\n";
                                defaultMess += "4-" + percent4 + " %";
                                break;
                        }
                        answerTag = tag;
                    }
                }
            }

            textDes.text = string.Empty;
            message = defaultMess;
            // Stops a typing run left from an earlier opening, so two runs do not append letters
            // to the same text.
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());
        }

        public void DoAgree()
        {
            // Set directly, as in ShowPopup, without starting a transition.
            InGameUI_SM.singleton.state = InGameUIState.GameProcess;
            HidePopup();
            AdManager.instance.ShowTopBanner(false);
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            // The audience text already holds the figures, so only the other types get the slot
            // number appended, in braces, after a 0.5 s pause.
            if (lifeLineType != LifeLineType.ask_audience)
            {
                yield return new WaitForSeconds(0.5f);
                textDes.text += "\n{" + answerTag + "}";
            }
            // The agree button stays hidden until 0.5 s after the typing ends.
            StartCoroutine(WaitBeforeShowButton());
        }

        IEnumerator WaitBeforeShowButton()
        {
            yield return new WaitForSeconds(0.5f);
            buttonAgree.gameObject.SetActive(true);
        }
    }
}
