/*
 * Keeps one persistent object that picks a local or remote loader from the configured game mode
 * and starts loading whenever the _LoadGeneralData scene opens. It publishes the result in the
 * static Data field. Both loaders' delegates are wired to the same handlers, so the spinner, the
 * failure routing and the state change behave alike for either source. After a successful load it
 * waits 1.5 seconds and moves to the state chosen along with the loader. On failure it switches
 * music and goes to ConnectionFailed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using QuizMaker.AppStateMachine;
using QuizMaker.Server;

namespace QuizMaker
{
    public class DataManager : MonoBehaviour
    {
        /// <summary>
        /// Shared result of the last successful load; GetTopicByID reads it, so a load must have
        /// finished before that call.
        /// </summary>
        public static GeneralData Data;

        public GameObject trobberPrefab;
        public Trobber trobber;

        protected GeneralData data;

        /// <summary>
        /// Being static, it also marks that a manager already exists: once it is set, Awake
        /// destroys any later copy.
        /// </summary>
        public static DataLoader dataLoader;

        /// <summary>
        /// State entered after data loads, chosen together with the loader: Auth for multiplayer
        /// and InGameSingleMode for single mode.
        /// </summary>
        State nextState;

        void Awake()
        {
            if(dataLoader != null) {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            var localDataLoader = GetComponent<LocalDataLoader>();
            var remoteDataLoader = GetComponent<RemoteDataLoader>();

            switch(AppConfig.Instance.gameMode) {
                case GameMode.Multiplayer:
                    nextState = State.Auth;
                    dataLoader = remoteDataLoader;

                    localDataLoader.enabled = false;
                    break;
                case GameMode.Single:
                    nextState = State.InGameSingleMode;
                    dataLoader = localDataLoader;

                    remoteDataLoader.enabled = false;
                    break;
            }

            // Both loaders are subscribed even though one is disabled, because disabling the
            // component does not remove delegate subscribers.
            remoteDataLoader.onGeneralDataLoaded += onLoadData;
            remoteDataLoader.onStartLoading += onStartLoading;
            remoteDataLoader.onFailed += onFailed;

            localDataLoader.onGeneralDataLoaded += onLoadData;
            localDataLoader.onStartLoading += onStartLoading;
            localDataLoader.onFailed += onFailed;
            
            SceneManager.sceneLoaded += onSceneLoaded;
        }

        void onSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Every scene load registers this manager with GameSystem, but only the load scene
            // starts fetching and shows the loader banners.
            if(scene.name == State._LoadGeneralData.ToString()) {
                dataLoader.loadData();
                AdManager.instance.ShowBannerTopAtLoaderIfNecessary ();
                AdManager.instance.ShowBannerBottomAtLoaderIfNecessary ();
            }

            GameSystem.Instance().dataManager = this;
        }

        public void ForeceReloadData()
        {
            var localDataLoader = GetComponent<LocalDataLoader>();
            var remoteDataLoader = GetComponent<RemoteDataLoader>();

            // Both are re-enabled first because Awake disabled the unused one; the switch then
            // disables whichever one the current mode does not use.
            localDataLoader.enabled = true;
            remoteDataLoader.enabled = true;
            
            switch(AppConfig.Instance.gameMode) {
                case GameMode.Multiplayer:
                    nextState = State.Auth;
                    dataLoader = remoteDataLoader;

                    localDataLoader.enabled = false;
                    break;
                case GameMode.Single:
                    nextState = State.InGameSingleMode;
                    dataLoader = localDataLoader;

                    remoteDataLoader.enabled = false;
                    break;
            }

            dataLoader.loadData();
        }

        private void onFailed()
        {
            Sound.SoundManager.StopChallengeMusic();
            ExecWithDelay.Exec(0.5f, ()=>{
                Sound.SoundManager.PlayMusic();
                AppStateMachine.StateMachine.ChangeState(State.ConnectionFailed);
            });
        }

        private void onStartLoading()
        {
            if(trobber != null) {
                trobber.TurnOn();
            }
        }

        private void onLoadData(GeneralData data)
        {
            if(trobber != null) {
                trobber.TurnOff();
            }

            Data = data;
            // Data is published at once, while hiding the banners and changing state wait 1.5
            // seconds.
            ExecWithDelay.Exec(1.5f, ()=>{
                AdManager.instance.HideAllBanner ();
                AppStateMachine.StateMachine.ChangeState(nextState);
            });
        }

        static public void GetQuestionsCount(int topicID, Callback<GetQuestionsCountByTopicResponse> callback)
        {
            ServerAPI.getQuestionsCountByTopic(topicID, callback);
        }

        static public void GetLeaderboardByTopic(int topicID, Callback<GetLeaderboardForTopicResponse> callback)
        {
            ServerAPI.getLeaderboardForTopic(topicID, callback);
        }

        static public Topic GetTopicByID(int id)
        {
            foreach(Topic t in Data.topics) {
                if(t.id == id) {
                    return t;
                }
            }

            return null;
        }
    }
}
