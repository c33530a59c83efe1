/*
 * Holds the UI pieces of one battle history row that the history controllers fill in: two player
 * panels, two topic slots, result and score texts, and one crown for each side.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    public class GameHistoryItem : MonoBehaviour
    {
        public UserPanelController player1;
        public UserPanelController player2;

        public MenuScene.TopicListItemMain topic1;
        public MenuScene.TopicListItemMain topic2;
    
        public Text textWinOrLose;
        public Text textMatchResultCounter;

        public Image imageCrown1;
        public Image imageCrown2;
        
        void Start()
        {
        
        }

        void Update()
        {
        
        }
    }
    
}
