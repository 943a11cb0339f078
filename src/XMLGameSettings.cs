/// <summary>
/// Names for the on/off rules; each value indexes GameSettings.rules.
/// </summary>
public class XMLGameSettings
{
	public enum SETTING
	{
		DICE_SELECTION = 0,
		GOAL_PENALTY = 1,
		SIX_FREE_ROLL = 2
	}
}
