/*
 * Collects the topics the user picks during profile setup and submits them to ProfileManager. The
 * topic list calls the static AddTopic and RemoveTopic, which act on the singleton set in Awake,
 * so Awake must run before any topic is toggled. The submit button turns on once enough topics are
 * chosen. submit subscribes to ProfileManager's events for a single attempt and removes both
 * handlers on either outcome. Success moves to the multiplayer menu, and failure enables the
 * button again according to the current count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.AppStateMachine;

namespace QuizMaker.ProfileInit
{
    public class ProfileInitState : StateManager
    {
        static private ProfileInitState singleton;

        private List<Topic> chosenTopics;

        [SerializeField]
        private ProfileInitUI view;
        [SerializeField]
        private TopicsListInitializer list;
    
        protected override void Awake()
        {
            base.Awake();

            singleton = this;
            if(chosenTopics == null) {
                chosenTopics = new List<Topic>();
            }
        }

        public override IEnumerator onStateUnloading()
        {
            yield return view.fadeOut();
        }

        static public void AddTopic(Topic topic)
        {
            // Duplicates are matched by id, so a second Topic object with the same id is not added
            // twice.
            if(singleton.chosenTopics.Find(a => a.id == topic.id) == null) {
                singleton.chosenTopics.Add (topic);
                if(singleton != null) {
                    singleton.updateInteractable();
                }
            }
        }

        static public void RemoveTopic(Topic topic)
        {
            singleton.chosenTopics.Remove(topic);
            if(singleton != null) {
                singleton.updateInteractable();
            }
        }

        /// <summary>
        /// Enables the view at the required count from settings or when every listed topic is
        /// chosen; for example, with 3 required but only 2 listed, choosing both enables it.
        /// </summary>
        private void updateInteractable()
        {
            if(chosenTopics.Count >= DataManager.Data.settings.requiredNumberOfTopics
                || chosenTopics.Count == list.Count) {
                view.interactable = true;
            } else {
                view.interactable = false;
            }
        }

        public void submit()
        {
            // Disabled while the request is pending, so submit cannot be pressed again before a
            // result arrives.
            view.interactable = false;
            ProfileManager.OnFollowTopicsSuccessful += onSuccessful;
            ProfileManager.OnFollowTopicsFailed += onFailed;
            ProfileManager.FollowTopics(chosenTopics.ToArray());
        }

        private void onSuccessful()
        {
            // Both handlers are removed in either outcome, so repeated submits do not stack
            // subscriptions.
            ProfileManager.OnFollowTopicsSuccessful -= onSuccessful;
            ProfileManager.OnFollowTopicsFailed -= onFailed;

            StateMachine.ChangeState(State.MenuMultiplayerMode);
        }

        private void onFailed()
        {
            ProfileManager.OnFollowTopicsSuccessful -= onSuccessful;
            ProfileManager.OnFollowTopicsFailed -= onFailed;
            updateInteractable();
        }
    }
}
