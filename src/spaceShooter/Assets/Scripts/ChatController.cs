using UnityEngine;

/// <summary>
/// The player's chat in a battle: what they say shows in their speech bubble.
/// </summary>
public class ChatController : MonoBehaviour
{
    [SerializeField]
    private SpeedFlyUI mySpeech;

    private const string GoodByeText = "Good bye!";

    public void SayGoodBye()
    {
        // SpeedFlyUI drops the text if a speech animation is already playing.
        mySpeech.ShowSpeech(GoodByeText);
    }
}
