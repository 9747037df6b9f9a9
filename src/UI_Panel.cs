/*
 * Marks a UI object with the panel kind UI_Manager files it under.
 */
using UnityEngine;

public class UI_Panel : MonoBehaviour
{
	public Panel_Enums.PANEL panel;
}
