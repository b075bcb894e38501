// Entries of the map_colorful_prob table (DataManager.GetMapColorfulProb takes the entry's buffType).
public static class MapColorfulType
{
	public const int SPECIAL_NUM_19 = 19;	// the colour chain bonus shown by INGAME_ALERT_COLOR_MONOPOLY
}
