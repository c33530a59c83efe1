/*
 * Switches a UI button between usable and spent states, changing its sprite and clickability
 * together; the setters rely on Start having cached the Image first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLifeLine : MonoBehaviour {

	Image image;
	[SerializeField] Sprite available;
	[SerializeField] Sprite unavailable;

	bool isAvailableToUse = true;

	void Start () {
		image = GetComponent<Image>();	
	}
	
	void Update () {
	}

	public void SetAvailable()
	{
		// The guard makes repeated calls do nothing.
		if (!isAvailableToUse)
		{
			isAvailableToUse = true;
			image.sprite = available;
			GetComponent<Button>().interactable = true;
		}
	}

	public void SetUnavailable()
	{
		if (isAvailableToUse)
		{
			isAvailableToUse = false;	
			image.sprite = unavailable;	
			GetComponent<Button>().interactable = false;
		}
		
	}

	public bool IsAvailable()
	{
		return isAvailableToUse;
	}
}
