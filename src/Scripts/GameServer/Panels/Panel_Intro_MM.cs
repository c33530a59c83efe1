/*
 * Drives the pre-match intro screen. initialize fills names, topic, avatars and rank alerts from a
 * GameInfo, and InstaShow starts the Show animation together with a coin animation that fills a
 * 40-coin pot. isIntroAnimationIsFinished becomes true only after Event_onIntroFinished has run
 * and the coin animation has set its own flag, so callers can poll it to know when to move on.
 * Initialize is a static forwarder that does nothing before Awake has stored the instance.
 */
using System.Collections;

namespace QuizMaker.InGame {

    using System;
    using System.Collections.Generic;
    using QuizMaker.Sound;
    using QuizMaker.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class Panel_Intro_MM : Panel {

        // Singleton
        private static Panel_Intro_MM singleton;

        // Inspector
        [SerializeField] private Text player1Name;
        [SerializeField] private Text player2Name;
        [SerializeField] private Text topicName;
        [SerializeField] private Image topicImage;
        [SerializeField] private Trobber trobber;
        [SerializeField] private Image myAvatar;
        [SerializeField] private Image opponentAvatar;
        [SerializeField] private RankMentionAlert rankAlertMine;
        [SerializeField] private RankMentionAlert rankAlertOpponent;
        [SerializeField] GameObject coinRightPrefabs;
        [SerializeField] GameObject coinLeftPrefabs;
        [SerializeField] Text textCoinBet;
        [SerializeField] GameObject redLineBow;
        /// <summary>
        /// Set by BetAnimationFinished; WaitingBetAnimation checks it every frame.
        /// </summary>
        private bool isBetAnimationIsFinished;

        // Animator
        private Animator animator;

        /// <summary>
        /// Cleared by InstaShow and set by the callback passed to WaitingBetAnimation.
        /// </summary>
        public bool isIntroAnimationIsFinished { get; private set; }

        protected override void Awake() {
            base.Awake();
            singleton = this;
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Clears the flag that callers poll, then starts the Show animation, the trobber and the
        /// coin bet together.
        /// </summary>
        public override void InstaShow() {
            base.InstaShow();
            isIntroAnimationIsFinished = false;
            animator.SetTrigger("Show");
            trobber.TurnOn();
            BetAnimation();
        }
        
        public override void Hide() {
            base.Hide();
            animator.SetTrigger("Hide");
            trobber.TurnOff();
        }

        public static void Initialize(GameInfo info) {

            if (singleton != null) {
                singleton.initialize(info);
            }
        }

        private void initialize(GameInfo info) {

            // Name
            player1Name.text = info.me.displayname;
            player2Name.text = info.opponent.displayname;

            // Topic
            topicName.text = info.topic.name;
            topicImage.sprite = info.topic.Sprite;
            // The pot text starts at 00, and BetAnimation counts it up.
            textCoinBet.text = "00";

            // Avatar
            myAvatar.sprite = info.me.avatar;
            opponentAvatar.sprite = info.opponent.avatar;

            // Rank
            if (info.opponentPlace > 0 && info.opponentPlace < 11) {
                rankAlertOpponent.textMentionTop.text = "Cab;elx" + info.opponentPlace + "xag";
                rankAlertOpponent.textMentionTopic.text = info.topic.name;
                rankAlertOpponent.gameObject.SetActive(true);
            }

            if (info.myPlace > 0 && info.myPlace < 11) {
                rankAlertMine.textMentionTop.text = "Cab;elx" + info.myPlace + "xag";
                rankAlertMine.textMentionTopic.text = info.topic.name;
                rankAlertMine.gameObject.SetActive(true);
            }
        }

        private void Event_onHided() {
        }

        /// <summary>
        /// Holds back the finished flag until the coin animation is done, which can be later than
        /// this event.
        /// </summary>
        private void Event_onIntroFinished() {
            StartCoroutine(WaitingBetAnimation(() => {
                isIntroAnimationIsFinished = true;
            }));
        }

        /// <summary>
        /// Checks once per frame, so the callback runs on the first frame after the flag is set; if
        /// the flag is never set, this waits forever.
        /// </summary>
        IEnumerator WaitingBetAnimation(System.Action callBack)
        {
            while(!isBetAnimationIsFinished)
            {
                yield return null;
            }
            callBack.Invoke();
        }

        /// <summary>
        /// Clones ten coin pairs, one coin from each side, that fly to their parent's origin. Each
        /// of the twenty landings adds 2, so the pot ends at 40. Delays are i × 0.2 s clamped to
        /// 0.6 s, so coins 0 to 2 start at 0, 0.2 and 0.4 s, and coins 3 to 9 all start at 0.6 s,
        /// so every coin has landed by 1.6 s. totalBet is a single local shared by all callbacks.
        /// </summary>
        void BetAnimation()
        {
            int totalBet = 0;
            for (int i = 0; i < 10; i += 1)
            {
                GameObject coin = Instantiate(coinRightPrefabs, coinRightPrefabs.transform.parent);
                coin.transform.localScale = new Vector3(1, 1, 1);
                coin.SetActive(true);
                float delay = i * 0.2f;
                delay = Mathf.Clamp(delay, 0.00f, 0.6f);
                LeanTween.moveLocal(coin, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                .setOnComplete(() =>
                {
                    coin.SetActive(false);
                    totalBet += 2;
                    textCoinBet.text = totalBet.ToString();
                });

                GameObject coinLeft = Instantiate(coinLeftPrefabs, coinLeftPrefabs.transform.parent);
                coinLeft.transform.localScale = new Vector3(1, 1, 1);
                coinLeft.SetActive(true);
                LeanTween.moveLocal(coinLeft, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                .setOnComplete(() =>
                {
                    coinLeft.SetActive(false);
                    totalBet += 2;
                    textCoinBet.text = totalBet.ToString();

                    // The callbacks share the loop's i, which is already 10 when any coin lands,
                    // so every left coin passes this test and schedules BetAnimationFinished 2 s
                    // later. The first of these sets the flag about 3 s after the animation
                    // starts; the later ones set it again.
                    if (i >= 10)
                    {
                        Invoke("BetAnimationFinished", 2.0f);
                    }
                    // Every left-side landing bounces the ribbon and plays the coin sound;
                    // right-side landings only count.
                    GameObjectAnimation.AnimationBounce(redLineBow, null);     
                    SoundManager.PayCollectCoins();
                });
            }
        }

        void BetAnimationFinished()
        {
            isBetAnimationIsFinished = true;
        }
    }
}
