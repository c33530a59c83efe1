/*
 * Asks the server for a match on a topic and, when it is ready, fills in local data before
 * reporting to the caller. FindGame keeps the caller's callback in a field, so a second call made
 * before the reply replaces it. On a "ready" status the game is stored in currentGame, the
 * player's avatar and the topic sprite are set, and the callback waits for the opponent's avatar
 * to load. Any other status, or a failed request, reports back at once.
 */
using System;
using QuizMaker.AppStateMachine;
using QuizMaker.Auth;
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

namespace QuizMaker
{
    public class GameManager : MonoBehaviour
    {
        public bool isTimerOver = false;
        

        #region Properties
        public GameInfo currentGame
        {
            get;
            private set;
        }

        public Question currentQuestion;

        #endregion
        // Properties

        private System.Action<bool, FindGameResponse> onFoundGameCallback;

        public void FindGame(Topic topic, System.Action<bool, FindGameResponse> callback)
        {
            
            // Kept in a field so findGameCallback can reach it; a later FindGame call overwrites
            // it.
            onFoundGameCallback = callback;
            ServerAPI.findGame(
                ProfileManager.authManager.Token,
                topic.id,
                new Callback<FindGameResponse>(findGameCallback)
            );
        }

        private void findGameCallback(bool success, FindGameResponse res)
        {
            if ( success )
            {
                if ( res.status == "ready" )
                {
                    currentGame = res.game;
                    // Replaces the server's value with the avatar from the local profile.
                    currentGame.me.avatar = ProfileManager.Profile.avatar;
                    setTopicSprite();
                    setOpponentAvatar(
                        currentGame.opponent,
                        ((UserProfile opponent)=>{
                            if ( onFoundGameCallback != null ) onFoundGameCallback(success, res);
                        })
                    );
                }
                else
                {
                    if ( onFoundGameCallback != null ) onFoundGameCallback(success, res);
                }
            }
            else
            {
                if ( onFoundGameCallback != null ) onFoundGameCallback(success, res);
            }
        }

        private void setOpponentAvatar(UserProfile profile, System.Action<UserProfile> callback)
        {
            
						// Runs as a coroutine on this component, so if its GameObject is destroyed
						// or deactivated first, the callback never runs.
						StartCoroutine(ProfileManager.authManager.loadOpponentAvatar(profile, (profileReturn) =>
						{
							if ( callback != null ) callback(profileReturn);
						}));
        }

        
        private void setTopicSprite()
        {
            if ( currentGame != null )
            {
                // Copies the sprite from the local topic with the same id; if none matches, the
                // game's topic is left as it is.
                Topic t = DataManager.GetTopicByID(currentGame.topic.id);
                if ( t != null )
                {
                    currentGame.topic.Sprite = t.Sprite;
                }
            }
        }
    }
 

}
