/// <summary>
/// Fixed widths, in bytes, of the string fields in the binary data tables (DataManager):
/// string-table keys, resource paths and store product ids.
/// </summary>
public static class UIHangul2006
{
	public const int LENGTH_STRING_INDEX = 32;
	public const int LENGTH_RESOURCE = 128;
	public const int BYTE_BUFFER = 64;
}
