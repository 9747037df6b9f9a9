/*
 * Switches UI panels. Awake files every UI_Panel under this object, inactive ones included, by its
 * kind. OpenPanelWithDelay starts a coroutine that waits delay seconds, hides the current panel,
 * shows the requested one and can fade out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Manager : Singleton<UI_Manager>
{
	public FaderManager fader;
	/// <summary>
	/// Seconds OpenPanelWithDelay waits before it switches panels
	/// </summary>
	public float delay;
	public UI_Panel currentPanel;
	public Dictionary<Panel_Enums.PANEL, UI_Panel> panels = new Dictionary<Panel_Enums.PANEL, UI_Panel>();

	void Awake()
	{
		foreach(UI_Panel uiPanel in GetComponentsInChildren<UI_Panel>(true))
		{
			// A second panel of the same kind overwrites the first, so the last one in hierarchy
			// order wins.
			panels[uiPanel.panel] = uiPanel;
		}
	}
	public void OpenPanelWithDelay(Panel_Enums.PANEL panel, bool fadeOut)
	{
		StartCoroutine(OpenPanel(panel, fadeOut));
	}
	IEnumerator OpenPanel(Panel_Enums.PANEL panel, bool fadeOut)
	{
		yield return new WaitForSeconds(delay);
		if(currentPanel)
		{
			currentPanel.gameObject.SetActive(false);
		}
		// Throws KeyNotFoundException for a kind with no registered panel.
		currentPanel = panels[panel];
		currentPanel.gameObject.SetActive(true);
		if(fadeOut)
		{
			fader.FadeOut();
		}
	}
	public void ShowGameOverPanel()
	{
		// This keeps the best score before the game over panel opens.
		GameManager.Instance.SetPlayerStats();
		OpenPanelWithDelay(Panel_Enums.PANEL.GAME_OVER, false);
	}
}
