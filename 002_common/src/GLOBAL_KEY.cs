/// <summary>
/// Row index into DataManager._globalDataList. Row 10 is the mileage cap (ToastLuxuryOnScene reads it).
/// </summary>
public enum GLOBAL_KEY
{
	MILEAGE_GAUGE_MAX = 10,
}
