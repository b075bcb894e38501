// Stand-in for the publisher's platform SDK (not its code): Welmeza.DradevoSettings, the SDK's
// market, log level and game code settings, with the members the game calls.
namespace Welmeza
{
	public class DradevoSettings
	{
		/// <summary>
		/// Store builds the SDK knows; the game picks one through DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET.
		/// </summary>
		public enum Market
		{
			GOOGLE,
			GOOGLE_IN,
			GOOGLE_AMAZON,
			GOOGLE_ALL,
			GOOGLE_KOR,
			GOOGLE_CHINA,
			GOOGLE_GRAY,
			APPSTORE,
			APP_STORE,
			AppStore,
			Apple,
			AppleAppstore,
			AppleMarket,
			IOS,
			ONESTORE,
			ONE_STORE,
			ONESTORE_JPN,
			ONEMARKET,
			ONE,
			OneStore,
			OneStoreMarket,
			TSTORE,
			Tstore,
			AMAZON_STORE,
			AmazonAppstore,
			SAMSUNG_GALAXY_STORE,
			SamsungApps,
			HUAWEI,
			HUAWEI_STORE,
			QihooMarket,
			UC,
			UU_PLUS,
			LG,
			NATE_ON,
			MyCard,
			RTGamesMarket,
			JUMP,
			GLOBAL,
			SUB_DOLLAR_PRICING,
			// The Google Play build under the other names the game's screens test for it.
			GOOGLE_PLAY = GOOGLE,
			GA_GOOGLE = GOOGLE,
			Google = GOOGLE,
			GoogleAndroid = GOOGLE,
			GoogleMarket = GOOGLE,
			GooglePlay = GOOGLE,
			GooglePlayStore_Global = GOOGLE,
			GooglePlayStore_OneStore = GOOGLE,
			GooglePlayStore_Phone = GOOGLE,
			GooglePlayStore_TestFlight = GOOGLE,
			SUT_GoogleMarket = GOOGLE,
			NC_GoogleMarket = GOOGLE,
			IGAWORKS_GoogleMarket = GOOGLE
		}

		public enum MarketType
		{
			GLOBAL,
			CHINA
		}

		public enum LogLevel
		{
			ERROR,
			BASIC,
			ALL
		}

		private static Market s_ActiveMarket = Market.GOOGLE;

		public static int GameCode
		{
			get { return DradevoInfoSettings.GameCode; }
		}

		public static void SetActiveMarket(Market market)
		{
			s_ActiveMarket = market;
		}

		/// <summary>
		/// CHINA for the stores of the China builds.
		/// </summary>
		public static MarketType GetMarketType()
		{
			if (s_ActiveMarket == Market.GOOGLE_CHINA || s_ActiveMarket == Market.QihooMarket || s_ActiveMarket == Market.UC)
			{
				return MarketType.CHINA;
			}
			return MarketType.GLOBAL;
		}
	}
}
