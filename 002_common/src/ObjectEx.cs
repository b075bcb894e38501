/// <summary>
/// x.Unused() marks a value as deliberately unused, the extension form of util.Unused.
/// </summary>
public static class ObjectEx
{
	public static void Unused<T>(this T t)
	{
	}
}
