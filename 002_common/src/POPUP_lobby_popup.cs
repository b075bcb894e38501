/// <summary>
/// Values of the user guide (banner guide) popup entries.
/// </summary>
public static class POPUP_lobby_popup
{
	// displayType of an entry: the normal or the special list item.
	public enum GUIDE_DISPLAY_TYPE
	{
		NORMAL = 0,
		SPECIAL = 1,
	}

	// naviType of an entry: 20002 opens the time stamp board (POPUP_lobby_popup_banner_guide).
	public enum GUIDE_NAVITYPE
	{
		TIMESTAMP = 20002,
	}
}
