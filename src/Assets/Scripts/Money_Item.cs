/*
 * One selectable money step that toggles a highlight image. It exposes its displayed text and its
 * inspector-set numeric value separately, so neither is derived from the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class Money_Item : MonoBehaviour
{
    [SerializeField] Image selectedImage;
    [SerializeField] Text textMoney;
    [SerializeField] int moneyValue;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ApplySelected()
    {
        selectedImage.gameObject.SetActive(true);
    }

    public void ApplyDeselected()
    {
        selectedImage.gameObject.SetActive(false);
    }

    public string GetMoneyText()
    {
        return textMoney.text;
    }

    public int GetMoneyValue()
    {
        return moneyValue;
    }
}
