/// <summary>
/// POPUP_STORE_INFO.clientConditionType: the client-side check a popup store needs; 0 is none.
/// </summary>
public enum POPUP_STORE_CLIENT_CONDITION_TYPE
{
	MyItem		= 1,
	EnterScene	= 2,
}
