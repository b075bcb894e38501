// Stand-in for the AppsFlyer Unity plug-in (not its code): the old global AppsFlyer class with the
// calls the game makes. No attribution service runs here, so there is no AppsFlyer id.
public static class AppsFlyer
{
	private static string s_CustomerUserID;

	/// <summary>
	/// Null: no id was ever issued (callers send the text "null" then).
	/// </summary>
	public static string getAppsFlyerId()
	{
		return null;
	}

	public static void setCustomerUserID(string id)
	{
		s_CustomerUserID = id;
	}
}
