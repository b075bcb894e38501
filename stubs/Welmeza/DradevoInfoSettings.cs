// Stand-in for the publisher's platform SDK (not its code): DradevoInfoSettings, the SDK's game
// settings (static, set by the host) and the global server addresses and account it learns at
// start. Server is filled by SettingURL from the global server info (see DradevoManager).
using SimpleJSON;
using Welmeza.Tracker;

namespace Welmeza
{
	public class DradevoInfoSettings
	{
		public class ServerInfo
		{
			public string game_cdn;
			public string content;
			public string bill;
			public string sys;

			/// <summary>
			/// True once the global server info has been applied.
			/// </summary>
			public bool isSetting;

			public void SettingURL(JSONNode info)
			{
				if (info == null)
				{
					return;
				}
				game_cdn = info["game_cdn"].Value;
				content = info["content"].Value;
				bill = info["bill"].Value;
				sys = info["sys"].Value;
				isSetting = true;
			}
		}

		public class AccountInfo
		{
			public string udid;
			public string mcc;
			public string lan;
		}

		public static DradevoSettings.Market DRADEVO_CLIENT_SDK_MARKET = DradevoSettings.Market.GOOGLE;
		public static DRADEVO_WEB_API_PLATFORM_MARKET DradevoWebApiPlatformMarket = DRADEVO_WEB_API_PLATFORM_MARKET.GOOGLE_PLAY_STORE;
		public static DRADEVO_TRACKER_MARKET DradevoTrackerMarket = DRADEVO_TRACKER_MARKET.GOOGLE;
		public static int DradevoTrackerGameID;
		public static int GameCode;
		public static string ClientSecretKey = string.Empty;

		private static DradevoInfoSettings s_Instance;

		public static DradevoInfoSettings Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new DradevoInfoSettings();
				}
				return s_Instance;
			}
		}

		public ServerInfo Server = new ServerInfo();

		/// <summary>
		/// Null until the SDK is configured (DradevoManager.ConfigureSDKWithGlobalInfo).
		/// </summary>
		public AccountInfo Account;
	}
}
