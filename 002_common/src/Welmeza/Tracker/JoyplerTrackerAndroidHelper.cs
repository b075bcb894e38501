/*
 * Implements the tracker helper interface on Android, where each method makes one static call into
 * a Java class through Unity's AndroidJavaClass. The Java class handle is created on first use and
 * is shared by all instances. Enum arguments are cast to int before crossing to Java. The generic
 * log event flattens its dictionaries into JSON-style text with a small serializer: DictToString
 * writes the braces and keys, SerializeValue routes each value by type, and SerializeString and
 * SerializeOther produce the text.
 */
using System.Collections.Generic;

using System.Text;
using System.Collections;
using System.Globalization;

using UnityEngine;

namespace Welmeza.Tracker
{
	public class JoyplerTrackerAndroidHelper : IDradevoTrackerHelper
	{
		/// <summary>
		/// Fully qualified name of the Java class. Every method name passed to CallStatic below
		/// must exist as a static method on it with matching parameter types.
		/// </summary>
		private static readonly string NATIVE_CLASS_PACKAGE = "com.welmeza.tracker.unity.DradevoTrackerPlugin";
		/// <summary>
		/// Static, so every instance of this helper shares one Java class handle.
		/// </summary>
		private static AndroidJavaClass _trackerAndroidHelper;
		private static AndroidJavaClass TrackerAndroidHelper 
		{
			get
			{
				if( _trackerAndroidHelper == null )
					_trackerAndroidHelper = new AndroidJavaClass( NATIVE_CLASS_PACKAGE );
				return _trackerAndroidHelper;
			}
		}
		
		public void Initialize(int gameID, DRADEVO_TRACKER_MARKET marketID, DRADEVO_TRACKER_AUTH_TYPE authTypeID, int gCode)
		{
			// The enums are cast to int so Java receives plain numbers. Renumbering either enum
			// changes the values Java sees.
			TrackerAndroidHelper.CallStatic("initialize", gameID, (int) marketID, (int) authTypeID, gCode);
		}
		
		public void TrackerEventFunnelInstallGame()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelInstallGame");
		}
		
		public void TrackerEventFunnelInitializeStart()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelInitializeStart");
		}
		
		public void TrackerEventFunnelDownloadStart()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelDownloadStart");
		}
		
		public void TrackerEventFunnelDownloadEnd()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelDownloadEnd");
		}
		
		public void TrackerEventFunnelInitializeEnd()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelInitializeEnd");
		}
		
		public void TrackerEventFunnelSignIn()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelSignIn");
		}
		
		public void TrackerEventFunnelTutorialStart()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelTutorialStart");
		}
		
		public void TrackerEventFunnelTutorialEnd()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelTutorialEnd");
		}

		public void TrackerEventFunnelPay()
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelPay");
		}
		
		public void TrackerEventFunnelKpi(int eventID, string eventName)
		{
			TrackerAndroidHelper.CallStatic("trackerEventFunnelKpi", eventID, eventName);
		}
		
		public void TrackerEventGamePlayStart()
		{
			TrackerAndroidHelper.CallStatic("trackerEventGamePlayStart");
		}
		
		public void TrackerEventGamePlayEnd()
		{
			TrackerAndroidHelper.CallStatic("trackerEventGamePlayEnd");
		}
		
		public void TrackerEventChangeUserInfo(int worldID, string gameServerID, int gameUserLevel, string authUserKey, string gameUserKey, string gameSubUserKey)
		{
			TrackerAndroidHelper.CallStatic("trackerEventChangeUserInfo", worldID, gameServerID, gameUserLevel, authUserKey, gameUserKey, gameSubUserKey);
		}
		
		public void TrackerEventPay(int pgID, string currencyCode, string productCode, string productName, double price, string orderID, string productMainCategoryName, string productSubCategoryName)
		{
			// Price is boxed as a C# double, so it is matched against a Java double parameter when
			// the method signature is resolved.
			TrackerAndroidHelper.CallStatic("trackerEventPay", pgID, currencyCode, productCode, productName, price, orderID, productMainCategoryName, productSubCategoryName);
        }
		
		public void TrackerEventGoods(int actionID, string actionName, int gameMoneyID, string gameMoneyName, int gameMoneyChangeValue, string gameMoneyCategory, string actionMainCategoryName, string actionSubCategoryName)
		{
			TrackerAndroidHelper.CallStatic("trackerEventGoods", actionID, actionName, gameMoneyID, gameMoneyName, gameMoneyChangeValue, gameMoneyCategory, actionMainCategoryName, actionSubCategoryName);
        }
		
		public void TrackerEventContents(int contentID, string contentName, int contentSuccess, int contentScore, int contentPlayTime, string contentMainCategoryName, string contentSubCategoryName)
		{
			TrackerAndroidHelper.CallStatic("trackerEventContents", contentID, contentName, contentSuccess, contentScore, contentPlayTime, contentMainCategoryName, contentSubCategoryName);
        }
		
		public void TrackerEventLevelUp(int userLevel)
		{
			TrackerAndroidHelper.CallStatic("trackerEventLevelUp", userLevel);
		}	
		
		public void TrackerEventItem(int actionID, string actionName, int itemID, string itemName, int itemChangeValue, string actionMainCategoryName, string actionSubCategoryName, string itemMainCategoryName, string itemSubCategoryName)
		{
			TrackerAndroidHelper.CallStatic("trackerEventItem", actionID, actionName, itemID, itemName, itemChangeValue, actionMainCategoryName, actionSubCategoryName, itemMainCategoryName, itemSubCategoryName);
        }

		public void TrackerEventInGame()
		{
			TrackerAndroidHelper.CallStatic("trackerEventInGame");
		}
		
		public void TrackerEventLogout()
		{
			TrackerAndroidHelper.CallStatic("trackerEventLogout");
		}
		#region JAM EVENT

		public void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info)
		{
			// Passes a null extend, which the four-argument overload turns into an empty string.
			this.TrackerEvent (logID,logSubID,info, null);
		}
		
		public void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend)
		{
			// A null info dictionary is sent as an empty string, while an empty but non-null one
			// becomes "{}".
			string strInfo = string.Empty;
			if( info != null )
			{
				strInfo = DictToString(info);
			}
				
			string strExtend = string.Empty;
			if( extend != null )
			{
				strExtend = DictToString(extend);
			}

			// Sends two ints taken from the enums and two strings, either of which may be empty.
			TrackerAndroidHelper.CallStatic("trackerEvent",(int)logID, (int)logSubID, strInfo, strExtend);
		}
		#endregion
		public void SetIsDebug(bool debug)
		{
			TrackerAndroidHelper.CallStatic("setIsDebug", debug);
		}
		
		public void SetIsLive(bool isLive)
		{
			TrackerAndroidHelper.CallStatic("setIsLive", isLive);
		}
		
		public void SetGameBulidVersion(string gameBulidVersion)
		{
			TrackerAndroidHelper.CallStatic("setGameBulidVersion", gameBulidVersion);
		}
		
		public void SetTrackerID(string trackerID)
		{
			TrackerAndroidHelper.CallStatic("setTrackerID", trackerID);
		}

		
		public string GetDeviceOsVersion()
		{
			// Returns the Java string converted to a C# string, with no caching between calls.
			return TrackerAndroidHelper.CallStatic<string> ("getDeviceOsVersion");
		}
		
		public string GetDeviceModel()
		{
			return TrackerAndroidHelper.CallStatic<string> ("getDeviceModel");
		}
		
		public string GetDeviceUDID()
		{
			return TrackerAndroidHelper.CallStatic<string> ("getDeviceUDID");
		}

		public string GetDeviceADID()
		{
			return TrackerAndroidHelper.CallStatic<string> ("getDeviceADID");
		}

		/// <summary>
		/// Writes the entries in the dictionary's enumeration order. For example, keys a→1 and
		/// b→true produce {"a":1,"b":true}.
		/// </summary>
		private string DictToString(IDictionary obj)
		{
			StringBuilder result = new StringBuilder();
			result.Append ('{');
			
			// A comma goes before every entry except the first, so the output never ends with a
			// trailing comma.
			bool first = true;
			foreach(object e in obj.Keys) {
				if(!first) result.Append (',');
				// Keys are always quoted, using their ToString text, even when they are not
				// strings.
				SerializeString(result, e.ToString());
				result.Append(':');
				SerializeValue(result, obj[e]);
				
				first = false;
			}
			result.Append('}');
			return result.ToString();
		}
		
		/// <summary>
		/// Wraps the text in double quotes; quotes, backslashes and control characters inside
		/// it are escaped.
		/// </summary>
		private void SerializeString(StringBuilder builder, string str){
			builder.Append('\"');
			
			foreach (char c in str) {
				switch (c) {
				case '"': builder.Append ("\\\""); break;
				case '\\': builder.Append ("\\\\"); break;
				case '\b': builder.Append ("\\b"); break;
				case '\f': builder.Append ("\\f"); break;
				case '\n': builder.Append ("\\n"); break;
				case '\r': builder.Append ("\\r"); break;
				case '\t': builder.Append ("\\t"); break;
				default:
					if (c < ' ')
						builder.Append ("\\u").Append (((int)c).ToString ("x4", CultureInfo.InvariantCulture));
					else
						builder.Append (c);
					break;
				}
			}
			
			builder.Append ('\"');
		}
		
		/// <summary>
		/// Strings are tested first so they are quoted, bool and char get their own branches, and
		/// everything else goes to SerializeOther.
		/// </summary>
		private void SerializeValue(StringBuilder builder, object value){
			if (value == null) {
				builder.Append ("null");
				return;
			}
			
			string str = value as string;
			if (str != null){
				SerializeString(builder, str);
			} else if (value is bool){
				// bool.ToString gives "True" or "False", and lowering it yields the JSON literals
				// true and false.
				builder.Append (value.ToString ().ToLower ());
			} else if (value is char){
				SerializeString(builder, value.ToString());
			} else {
				SerializeOther(builder, value);
			}
		}
		
		/// <summary>
		/// Numbers are written unquoted using the invariant culture; NaN and Infinity are quoted; anything
		/// else, including nested dictionaries and lists, is written as its quoted ToString text.
		/// </summary>
		private void SerializeOther(StringBuilder builder, object value){
			// The list of types is closed. A boxed enum matches none of them, so it falls to the
			// else branch and is written as its quoted member name.
			if (  value is float
				  || value is int
				  || value is uint
				  || value is long
				  || value is double
				  || value is sbyte
				  || value is byte
				  || value is short
				  || value is ushort
				  || value is ulong
				  || value is decimal) {
				// Float and double values that are NaN or Infinity are written as quoted text.
				string numberText = ((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
				if ((value is float || value is double)
				    && (double.IsNaN(System.Convert.ToDouble(value)) || double.IsInfinity(System.Convert.ToDouble(value))))
					SerializeString(builder, numberText);
				else
					builder.Append(numberText);
			} else {
				// Nested dictionaries and lists land here too and are not expanded.
				SerializeString(builder, value.ToString());
			}
		}
	}
}
