/// <summary>
/// Row indices into DataManager._globalDataList. Row 10 is the mileage cap shown beside the
/// mileage value (as POPUP_popup_luxury_gacha shows it).
/// </summary>
public class GlobalSDefine
{
	public enum GlobalSymbol
	{
		MAXIMUM_STOCK_VALUE1 = 10,
	}
}
