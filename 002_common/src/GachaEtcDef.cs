/// <summary>
/// Pack types of POPUP_Gacha_Popup_Reward: each value is also the index of its scroll view
/// (0 character, 1 skill card, 2 goods).
/// </summary>
public class GachaEtcDef
{
	public enum PACKTYPE
	{
		CHARACTER	= 0,
		SKILLCARD	= 1,
		GOODS		= 2,
	}
}
