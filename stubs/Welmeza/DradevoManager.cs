// Stand-in for the publisher's platform SDK (not its code): DradevoManager, the SDK set-up and device
// services. The global server info comes from GlobalServerURL, which the host sets to its own
// stand-in servers (game_cdn, content, bill and sys all answer there); with none set the request
// fails. Web views show nothing and count as closed at once.
using System;
using SimpleJSON;
using UnityEngine;

namespace Welmeza
{
	public enum LanguageType
	{
		EN,
		KO,
		JA,
		ZH,
		ZH_TW
	}

	public class AuthProvider
	{
	}

	public class AuthProviderGoogle : AuthProvider
	{
		public string senderId;
		public string clientId;

		public AuthProviderGoogle(string senderId, string clientId)
		{
			this.senderId = senderId;
			this.clientId = clientId;
		}
	}

	public class AuthProviderFacebook : AuthProvider
	{
		public string appId;

		public AuthProviderFacebook(string appId)
		{
			this.appId = appId;
		}
	}

	public class DradevoManager
	{
		/// <summary>
		/// Base address of the host's stand-in platform servers, e.g. one on this machine.
		/// </summary>
		public static string GlobalServerURL;

		/// <summary>
		/// The mobile country code the device reports.
		/// </summary>
		public static string MCC = "0";

		private static DradevoManager s_Instance;

		public static DradevoManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new DradevoManager();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// Receives the platform's native events as JSON.
		/// </summary>
		public Action<string> onHandleNativeEvent;

		private static AuthProvider[] s_AuthProviders;
		private static bool s_IsChinaBuild;
		private static bool s_IsOneStoreIapReleaseMode;

		public static void ConfigureSDKWithGlobalInfo(string clientSecret, int gameCode, DradevoSettings.Market market, DradevoSettings.LogLevel logLevel)
		{
			DradevoInfoSettings.AccountInfo account = new DradevoInfoSettings.AccountInfo();
			account.udid = GetDeviceId();
			account.mcc = GetMCC();
			account.lan = DradevoHelper.DradevoLanguage;
			DradevoInfoSettings.Instance.Account = account;
		}

		/// <summary>
		/// Answers {"game_cdn","content","bill","sys"} from GlobalServerURL.
		/// </summary>
		public static void GetGlobalServerInfo(string branchServerURL, Action<bool, string> callback)
		{
			if (string.IsNullOrEmpty(GlobalServerURL))
			{
				callback(false, null);
				return;
			}
			JSONClass info = new JSONClass();
			info.Add("game_cdn", GlobalServerURL);
			info.Add("content", GlobalServerURL);
			info.Add("bill", GlobalServerURL);
			info.Add("sys", GlobalServerURL);
			callback(true, info.ToString());
		}

		public static void SetAuthProviders(params AuthProvider[] providers)
		{
			s_AuthProviders = providers;
		}

		public static void SetIsChinaBuild(bool isChina)
		{
			s_IsChinaBuild = isChina;
		}

		public static void SetIsOneStoreIapReleaseMode(bool isRelease)
		{
			s_IsOneStoreIapReleaseMode = isRelease;
		}

		public static void SetGameLanguage(LanguageType type)
		{
			DradevoHelper.DradevoLanguage = type.ToString().ToLowerInvariant();
		}

		public static string GetCurrentLanguage()
		{
			return DradevoHelper.DradevoLanguage;
		}

		public static string GetDeviceId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public static string GetDeviceModel()
		{
			return SystemInfo.deviceModel;
		}

		public static string GetMCC()
		{
			return MCC;
		}

		public static void ShowToast(string message)
		{
			Debug.Log("[DradevoManager] toast: " + message);
		}

		public static void ShowWebview(string url, Action closeCallback)
		{
			if (closeCallback != null)
			{
				closeCallback();
			}
		}
	}

	public static class DradevoHelper
	{
		/// <summary>
		/// The game language as the platform names it (set by DradevoManager.SetGameLanguage).
		/// </summary>
		public static string DradevoLanguage = "en";
	}

	public static class DradevoPlatformHelper
	{
		/// <summary>
		/// No store exit service here: it always answers that the game is not to be closed.
		/// </summary>
		public static void GameExitService(Action<bool, string> callback)
		{
			callback(false, "no exit service");
		}
	}
}
