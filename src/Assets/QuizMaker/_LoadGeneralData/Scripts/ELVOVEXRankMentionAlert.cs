using UnityEngine;
using UnityEngine.UI;

public class ELVOVEXRankMentionAlert : MonoBehaviour
{
    public Text textMentionTop;
    public Text textMentionTopic;
}
