/*
 * Store panel: it hands a chosen car to GameManager and shows messages in popupText, activating it
 * and playing the popup sound.
 */
using UnityEngine.UI;

public class UI_Store : UI_Panel
{
	public Text popupText;

	public void OnItemSelected(UI_SelectableCar car)
	{
		GameManager.Instance.SetPlayerCar(car);
	}
	public void ShowPopup(string message)
	{
		popupText.text = message;
		popupText.gameObject.SetActive(true);
		SoundManager.Instance.OnShowPopup();
	}
}
