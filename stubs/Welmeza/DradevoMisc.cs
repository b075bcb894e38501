// Stand-in for the publisher's platform SDK (not its code): small SDK types the game names: the
// request categories of platform web replies, the native event keys, the last-error reasons and
// the device id sent to the version server.
namespace Welmeza
{
	/// <summary>
	/// REQUEST_DESC.category values (the same numbers as eREQUEST_CATEGORY).
	/// </summary>
	public static class DRADEVO_CATEGORY
	{
		public const int NOTICE = (int)eREQUEST_CATEGORY.NOTICE;
		public const int PUSH = (int)eREQUEST_CATEGORY.PUSH;
		public const int ENDING_POPUP = (int)eREQUEST_CATEGORY.ENDING_POPUP;
		public const int PROMOCODE = (int)eREQUEST_CATEGORY.PROMO_CODE;
	}

	/// <summary>
	/// The eventKey values of native events (DradevoManager.onHandleNativeEvent).
	/// </summary>
	public static class DRADEVO_NATIVE_EVENT_KEY
	{
		public const string OnPromotionEvent = "OnPromotionEvent";
		public const string onMarketAccountStateChange = "onMarketAccountStateChange";
		public const string OnDuplicateAccount = "OnDuplicateAccount";
		public const string OnChangedEmailPassword = "OnChangedEmailPassword";
		public const string OnWithdraw = "OnWithdraw";
	}

	public class LastErrorManager
	{
		/// <summary>
		/// Reasons recorded through util.SetLastError.
		/// </summary>
		public enum ErrorReasonState
		{
			ERS_UNITY_API__AccountIsNull = 1001,
			ERS_UNITY_API__RequestGetGlobalServerInfo = 1002,
			ERS_SDK__LOGIN_EXCEPTION = 1003,
			ERS_SDK__GET_PROFILE_EXCEOTION = 1004
		}
	}

	public class DeviceID
	{
		public string device_id;

		public DeviceID(string deviceId)
		{
			device_id = deviceId;
		}
	}
}
