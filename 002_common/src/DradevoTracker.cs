/*
 * Provides one static entry point for tracking calls and forwards each of them to a single helper
 * object that is created lazily. The helper is an Android bridge, and it is built on first access
 * through the DradevoTrackerHelper property. A static flag records whether user info has been sent
 * since the helper was created or since the last logout. Play start and play end events are
 * forwarded only while that flag is set and a local user exists. Every other call is passed
 * through unchanged.
 */
using UnityEngine;
using Welmeza.Tracker;
using System.Collections.Generic;

public class DradevoTracker
{
	/// <summary>
	/// Holds the one shared helper. It stays null until the property below first creates it, and
	/// every later call reuses that same instance.
	/// </summary>
	private static IDradevoTrackerHelper _dradevoTrackerHelper = null;

	/// <summary>
	/// Set to true by TrackerEventChangeUserInfo and cleared on logout or when the helper is
	/// created. TrackerEventGamePlayStart and TrackerEventGamePlayEnd forward their events only
	/// while this flag is true.
	/// </summary>
	private static bool isCallChangeUserInfo = false;

	/// <summary>
	/// Creates the Android helper on first access and clears the user-info flag at that moment.
	/// After that, it returns the same instance on every call.
	/// </summary>
	private static IDradevoTrackerHelper DradevoTrackerHelper {
		get 
		{
			if (_dradevoTrackerHelper == null)
			{
				_dradevoTrackerHelper = new JoyplerTrackerAndroidHelper();

				isCallChangeUserInfo = false;
			}
			return _dradevoTrackerHelper;
		}
	}
	
	
	/// <summary>
	/// The four device getters return whatever string the helper returns, and nothing is cached at
	/// this level. Each call reaches the native side again.
	/// </summary>
	public static string GetDeviceOsVersion()
	{
		return DradevoTrackerHelper.GetDeviceOsVersion ();
	}
	
	public static string GetDeviceModel()
	{
		return DradevoTrackerHelper.GetDeviceModel ();
	}
	
	public static string GetDeviceUDID()
	{
		return DradevoTrackerHelper.GetDeviceUDID ();
	}

	public static string GetDeviceADID()
	{
		return DradevoTrackerHelper.GetDeviceADID ();
	}

	/// <summary>
	/// The configuration setters and Initialize pass their values straight through. This class
	/// enforces no order among them, or between them and the event calls.
	/// </summary>
	public static void SetIsDebug(bool isDebug)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.SetIsDebug(isDebug);
		}
	}

	public static void SetIsLive(bool isLive)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.SetIsLive(isLive);
		}
	}

	public static void SetTrackerID(string trackerID)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.SetTrackerID (trackerID);
		}
	}
	
	public static void SetGameBulidVersion(string gameBulidVersion)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.SetGameBulidVersion(gameBulidVersion);
		}
	}

	/// <summary>
	/// The enums are passed as they are here; the helper converts them to their int values before
	/// the call crosses to Java.
	/// </summary>
	public static void Initialize(int gameID, DRADEVO_TRACKER_MARKET marketID, DRADEVO_TRACKER_AUTH_TYPE authTypeID, int gCode)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.Initialize(gameID, marketID, authTypeID, gCode);
		}
	}
	
	/// <summary>
	/// Each funnel event carries no data from this side and maps to exactly one parameterless
	/// helper call.
	/// </summary>
	public static void TrackerEventFunnelInstallGame()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelInstallGame();
		}
	}
	
	public static void TrackerEventFunnelInitializeStart()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelInitializeStart();
		}
	}
	
	public static void TrackerEventFunnelDownloadStart()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelDownloadStart();
		}
	}
	
	public static void TrackerEventFunnelDownloadEnd()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelDownloadEnd();
		}
	}
	
	public static void TrackerEventFunnelInitializeEnd()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelInitializeEnd();
		}
	}
	
	public static void TrackerEventFunnelSignIn()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelSignIn();
		}
	}
	
	public static void TrackerEventFunnelTutorialStart()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelTutorialStart();
		}
	}
	
	public static void TrackerEventFunnelTutorialEnd()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelTutorialEnd();
		}
	}
	
	public static void TrackerEventFunnelPay()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelPay();
		}
	}
	
	/// <summary>
	/// Unlike the fixed funnel steps, this call lets the caller name a funnel event by its own id
	/// and name.
	/// </summary>
	public static void TrackerEventFunnelKpi(int eventID, string eventName)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventFunnelKpi(eventID, eventName);
		}
	}

	/// <summary>
	/// Forwards the user details and then marks user info as sent, which enables the play start and
	/// play end events.
	/// </summary>
	public static void TrackerEventChangeUserInfo(int worldID, string gameServerID, int gameUserLevel, string authUserKey, string gameUserKey, string gameSubUserKey)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventChangeUserInfo(worldID, gameServerID, gameUserLevel, authUserKey, gameUserKey, gameSubUserKey);
		}
		// The flag is set after the property access above because that access is what first
		// creates the helper and clears the flag. If the flag were set earlier, that first
		// creation would wipe it.
		isCallChangeUserInfo = true;
	}
	
	public static void TrackerEventPay(int pgID, string currencyCode, string productCode, string productName, double price, string orderID, string productMainCategoryName, string productSubCategoryName)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventPay(pgID, currencyCode, productCode, productName, price, orderID, productMainCategoryName, productSubCategoryName);
		}
	}
	
	public static void TrackerEventGoods(int actionID, string actionName, int gameMoneyID, string gameMoneyName, int gameMoneyChangeValue, string gameMoneyCategory, string actionMainCategoryName, string actionSubCategoryName)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventGoods(actionID, actionName, gameMoneyID, gameMoneyName, gameMoneyChangeValue, gameMoneyCategory, actionMainCategoryName, actionSubCategoryName);
		}
	}
	
	public static void TrackerEventContents(int contentID, string contentName, int contentSuccess, int contentScore, int contentPlayTime, string contentMainCategoryName, string contentSubCategoryName)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventContents(contentID, contentName, contentSuccess, contentScore, contentPlayTime, contentMainCategoryName, contentSubCategoryName);
		}
	}
	
	public static void TrackerEventLevelUp(int userLevel)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventLevelUp(userLevel);
		}
	}	
	
	public static void TrackerEventItem(int actionID, string actionName, int itemID, string itemName, int itemChangeValue, string actionMainCategoryName, string actionSubCategoryName, string itemMainCategoryName, string itemSubCategoryName)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventItem(actionID, actionName, itemID, itemName, itemChangeValue, actionMainCategoryName, actionSubCategoryName, itemMainCategoryName, itemSubCategoryName);
		}
	}

	public static void TrackerEventInGame()
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEventInGame();
		}
	}
	
	public static void TrackerEventLogout()
	{
		if (DradevoTrackerHelper != null)
		{
			// The flag is cleared before the native logout call. Play events are therefore dropped
			// from here until the next TrackerEventChangeUserInfo, even if the logout call throws.
			isCallChangeUserInfo = false;
			DradevoTrackerHelper.TrackerEventLogout();
		}
	}
	
	public static void TrackerEventGamePlayStart()
	{
		if (DradevoTrackerHelper != null )
		{
			// Also requires DradevoUser.Instance to be non-null here, or this line throws.
			if(isCallChangeUserInfo == true && DradevoUser.Instance.LocalUser != null)
			{
				// Reached only after a user-info change since the last logout, with a local user
				// present. In every other case the call is silently dropped and nothing is queued.
				DradevoTrackerHelper.TrackerEventGamePlayStart();
			}
		}
	}
	
	public static void TrackerEventGamePlayEnd()
	{
		if (DradevoTrackerHelper != null )
		{
			// Uses the same gate as play start, checked again at call time. If the flag or the
			// local user changed in between, an end can be dropped even though its start was sent.
			if(isCallChangeUserInfo == true && DradevoUser.Instance.LocalUser != null)
			{
				DradevoTrackerHelper.TrackerEventGamePlayEnd();
			}
		}
	}

	#region JAM EVENT
	/// <summary>
	/// Without an extend dictionary, the helper sends an empty string for that part.
	/// </summary>
	public static void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEvent(logID, logSubID, info);
		}
	}
	
	/// <summary>
	/// The helper turns each dictionary into JSON-style object text; a null dictionary becomes an
	/// empty string.
	/// </summary>
	public static void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend)
	{
		if (DradevoTrackerHelper != null)
		{
			DradevoTrackerHelper.TrackerEvent(logID, logSubID, info, extend);
		}
	}
	#endregion
}
