/// <summary>
/// Two enums numbered from 1, so 0 matches no member.
/// </summary>
public enum IAP_POPUP_STORE_APPEAR_CONDITION
{
	ENTER_SCENE = 1,
	POPUP_START_ITEM,
}

public enum IAP_PACKAGE_CONDITION_TYPE
{
	VipLevelUpPackage = 1, 
	MonthLimitPackage,
}
