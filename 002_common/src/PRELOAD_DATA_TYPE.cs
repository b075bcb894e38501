/// <summary>
/// Preload data kinds; PDT_MAX equals 1, the count of entries before it.
/// </summary>
public enum PRELOAD_DATA_TYPE 
{
	PDT_ATLAS,


	PDT_MAX,
}
