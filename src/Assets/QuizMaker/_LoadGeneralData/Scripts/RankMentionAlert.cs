/*
 * Holds two UI Text references used by a rank mention alert.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankMentionAlert : MonoBehaviour
{
    public Text textMentionTop;
    public Text textMentionTopic;
}
