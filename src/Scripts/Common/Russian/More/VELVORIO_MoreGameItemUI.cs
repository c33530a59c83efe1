using UnityEngine;
using UnityEngine.UI;

public class VELVORIO_MoreGameItemUI : MonoBehaviour
{
    public Image image;
    public Button button;
    public bool isDefault;
}
