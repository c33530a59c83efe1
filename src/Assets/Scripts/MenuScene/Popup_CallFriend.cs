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
        private string answerTag = string.Empty;

        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
        }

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
            InGameUI_SM.singleton.state = InGameUIState.GamePause;
            AdManager.instance.ShowTopBanner(true);
            buttonAgree.gameObject.SetActive(false);
            base.ShowPopup();

            CheckAnswerTag();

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
                                int rand51 = UnityEngine.Random.Range(51, 60);
                                int rand25 = UnityEngine.Random.Range(1, 100 - rand51);
                                int rand34 = UnityEngine.Random.Range(1, 100 - rand51 - rand25);
                                int rand44 = 100 - rand25 - rand34 - rand51;
                                defaultMess += "1-" + rand51 + " %\n";
                                defaultMess += "2-" + rand25 + " %\n";
                                defaultMess += "3-" + rand34 + " %\n";
                                defaultMess += "4-" + rand44 + " %";
                                break;
                            case 2:
                                rand25 = UnityEngine.Random.Range(51, 60);
                                rand51 = UnityEngine.Random.Range(1, 100 - rand25);
                                rand34 = UnityEngine.Random.Range(1, 100 - rand51 - rand25);
                                rand44 = 100 - rand25 - rand34 - rand51;
                                defaultMess += "1-" + rand51 + " %\n";
                                defaultMess += "2-" + rand25 + " %\n";
                                defaultMess += "3-" + rand34 + " %\n";
                                defaultMess += "4-" + rand44 + " %";
                                break;
                            case 3:
                                rand34 = UnityEngine.Random.Range(51, 60);
                                rand25 = UnityEngine.Random.Range(1, 100 - rand34);
                                rand51 = UnityEngine.Random.Range(1, 100 - rand25 - rand34);
                                rand44 = 100 - rand25 - rand34 - rand51;
                                defaultMess += "1-" + rand51 + " %\n";
                                defaultMess += "2-" + rand25 + " %\n";
                                defaultMess += "3-" + rand34 + " %\n";
                                defaultMess += "4-" + rand44 + " %";
                                break;
                            case 4:
                                rand44 = UnityEngine.Random.Range(51, 60);
                                rand34 = UnityEngine.Random.Range(1, 100 - rand44);
                                rand25 = UnityEngine.Random.Range(1, 100 - rand34 - rand44);
                                rand51 = 100 - rand25 - rand34 - rand44;
                                defaultMess += "1-" + rand51 + " %\n";
                                defaultMess += "2-" + rand25 + " %\n";
                                defaultMess += "3-" + rand34 + " %\n";
                                defaultMess += "4-" + rand44 + " %";
                                break;
                        }
                        answerTag = tag;
                    }
                }
            }

            textDes.text = string.Empty;
            message = defaultMess;
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());
        }

        public void DoAgree()
        {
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
            if (lifeLineType != LifeLineType.ask_audience)
            {
                yield return new WaitForSeconds(0.5f);
                textDes.text += "\n{" + answerTag + "}";
            }
            StartCoroutine(WaitBeforeShowButton());
        }

        IEnumerator WaitBeforeShowButton()
        {
            yield return new WaitForSeconds(0.5f);
            buttonAgree.gameObject.SetActive(true);
        }
    }
}
