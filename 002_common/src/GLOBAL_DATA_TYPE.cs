/// <summary>
/// Row index into DataManager._globalDataList (the globaldata table has no ids, only row order).
/// Row 10 is the mileage cap, as the gacha screens read it.
/// </summary>
public enum GLOBAL_DATA_TYPE
{
	GACHA_MILEAGE_MAX_VALUE = 10,
}
