// Stand-in for the publisher's platform SDK (not its code): DradevoUser (global namespace: the game
// names it without `using Welmeza`) and Welmeza.LocalUser, the signed-in platform user. LocalUser
// is set by DradevoSessionManager on login and is null when signed out.
using System;
using Welmeza;

namespace Welmeza
{
	public class LocalUser
	{
		public int userKey;
		public string profileImage = string.Empty;
		public string countryCode = string.Empty;
	}
}

public class DradevoUser
{
	private static DradevoUser s_Instance;

	public static DradevoUser Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new DradevoUser();
			}
			return s_Instance;
		}
	}

	public LocalUser LocalUser { get; set; }

	/// <summary>
	/// There is no user directory here: the search succeeds and finds no one.
	/// </summary>
	public static void GetSearchUsers(string nickName, Action<bool, DradevoException> callback)
	{
		callback(true, null);
	}
}
