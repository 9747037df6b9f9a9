/// <summary>
/// Names the four UI panels that UI_Manager files its panel scripts under.
/// </summary>
public class Panel_Enums
{
	public enum PANEL
	{
		MAIN_MENU,
		STORE,
		RACE_CONTROL,
		GAME_OVER
	}
}
