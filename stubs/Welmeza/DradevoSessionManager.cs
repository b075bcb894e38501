// Stand-in for the publisher's platform SDK (not its code): DradevoSessionManager, the platform
// sign-in. Only the guest login works: it signs in as the user key that the host chooses
// (GuestUserKey). Google sign-in is not available (error -500), nor are account merge, profile
// image change and the China real-name check. Callbacks are called before the call returns.
using System;
using Welmeza.Callback;

namespace Welmeza
{
	public enum AuthType
	{
		GUEST,
		GOOGLE
	}

	public enum LoginUIType
	{
		GUEST
	}

	public enum SessionState
	{
		NOT_LOGIN,
		LOGIN,
		ALREADY_LOGIN,
		MIGRATION_RECEIPT_COMPLETE,
		LOGOUT,
		WITHDRAW
	}

	public enum DradevoProfileViewType
	{
	}

	public static class DradevoSessionManager
	{
		/// <summary>
		/// The user key a guest login signs in as (set by the host).
		/// </summary>
		public static int GuestUserKey;

		private static bool s_IsOpened;
		private static bool s_IgnoreEULA;
		private static string s_AccessToken;
		private static string s_RefreshToken;

		public static void SetIgnoreEULA(bool ignore)
		{
			s_IgnoreEULA = ignore;
		}

		public static void Login(AuthType type, SessionCallback callback)
		{
			if (type != AuthType.GUEST)
			{
				callback(SessionState.NOT_LOGIN, new DradevoException(-500, type + " sign-in is not available"));
				return;
			}
			LoginGuest(callback);
		}

		public static void LoginByUI(LoginUIType type, SessionCallback callback)
		{
			LoginGuest(callback);
		}

		private static void LoginGuest(SessionCallback callback)
		{
			if (s_IsOpened && DradevoUser.Instance.LocalUser != null)
			{
				callback(SessionState.ALREADY_LOGIN, null);
				return;
			}
			LocalUser user = new LocalUser();
			user.userKey = GuestUserKey;
			DradevoUser.Instance.LocalUser = user;
			s_AccessToken = Guid.NewGuid().ToString("N");
			s_RefreshToken = Guid.NewGuid().ToString("N");
			s_IsOpened = true;
			callback(SessionState.LOGIN, null);
		}

		public static void GetProfile(Action<bool, DradevoException> callback)
		{
			if (DradevoUser.Instance.LocalUser == null)
			{
				callback(false, new DradevoException(-1, "not signed in"));
				return;
			}
			callback(true, null);
		}

		public static void Logout(SessionCallback callback)
		{
			SignOut();
			callback(SessionState.LOGOUT, null);
		}

		public static void Withdraw(SessionCallback callback)
		{
			SignOut();
			callback(SessionState.WITHDRAW, null);
		}

		private static void SignOut()
		{
			DradevoUser.Instance.LocalUser = null;
			s_AccessToken = null;
			s_RefreshToken = null;
			s_IsOpened = false;
		}

		public static bool isOpened()
		{
			return s_IsOpened;
		}

		public static bool hasAccount()
		{
			return s_IsOpened;
		}

		public static string getAccessToken()
		{
			return s_AccessToken;
		}

		public static string getRefreshToken()
		{
			return s_RefreshToken;
		}

		/// <summary>
		/// The terms are taken as accepted.
		/// </summary>
		public static void ShowClickWrap(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public static void ShowViewByType(DradevoProfileViewType type)
		{
		}

		public static void ShowDradevoMain()
		{
		}

		public static void RequestMergeAccount(string userkey, Action<bool, DradevoException> callback)
		{
			callback(false, new DradevoException(-1, "account merge is not available"));
		}

		public static void UpdateProfileImage(Action<bool, DradevoException> callback)
		{
			callback(false, new DradevoException(-1, "profile image change is not available"));
		}

		public static void ShowChineseRealNameAuthUI(Welmeza.China.RealNameAuthCallback callback)
		{
			callback(false, new DradevoException(-1, "real-name authentication is not available"));
		}
	}
}

namespace Welmeza.Callback
{
	/// <summary>
	/// The answer to a login, logout or withdrawal.
	/// </summary>
	public delegate void SessionCallback(SessionState state, DradevoException exception);
}

namespace Welmeza.China
{
	/// <summary>
	/// The answer to the real-name check that China builds make before a purchase.
	/// </summary>
	public delegate void RealNameAuthCallback(bool success, DradevoException exception);
}
