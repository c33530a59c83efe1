/*
 * Plain data holder for advertising settings: flags for which banner slots are enabled on various
 * screens, counters for the game-over video and topic-popup interstitial, and an API version
 * string that defaults to empty.
 */
using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;
namespace QuizMaker
{
    public class AdsConfig
    {
        public string api_version = string.Empty;

        public bool banner_top_loader;
        public bool banner_bottom_loader;

        public bool banner_top_search;
        public bool banner_top_result;
        public bool banner_bottom_history;
        public bool banner_bottom_request;
        public bool banner_bottom_leaderboard;

        /// <summary>
        /// Both counters default to 3 when nothing else assigns them.
        /// </summary>
        public int gameover_video_counter = 3;
        public int topicpopup_interstitial_counter = 3;

        RewardBasedVideoAd rewardBasedVideo;

        public void Log()
        {
            
        }
    }
}
