/*
 * Tab button that carries a rank type. SetSelected toggles its underline object to mark the tab as
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonRankType : MonoBehaviour
{

    public RankType rankType;
    [SerializeField]
    GameObject lineSelected;

    // Use this for initialization
    void Start()
    {

    }

    public void SetSelected(bool selected)
    {

        lineSelected.SetActive(selected);
    }
}
