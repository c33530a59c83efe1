using UnityEngine;

/// <summary>
/// The player's chat in a battle: what they say shows in their speech bubble.
/// </summary>
public class VELVORIO_ChatController : MonoBehaviour
{
    [SerializeField]
    private VELVORIO_SpeedFlyUI mySpeech;

    private const string GoodByeText = "Good bye!";

    public void SayGoodBye()
    {
        mySpeech.ShowSpeech(GoodByeText);
    }
}
