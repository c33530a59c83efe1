using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of one banner row; isDefault marks the template kept by cleanup.
/// </summary>
public class MoreGameItemUI : MonoBehaviour
{
    public Image image;
    public Button button;
    public bool isDefault;
}
