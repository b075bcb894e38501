/// <summary>
/// POPUP_STORE_INFO.userType: which users a popup store is shown to.
/// </summary>
public enum POPUP_STORE_USER_TYPE
{
	AllUsers		= 0,
	NewUser			= 1,
	ComebackUser	= 2,
}
