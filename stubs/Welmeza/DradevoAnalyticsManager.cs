// Stand-in for the publisher's platform SDK (not its code): Welmeza.Analytics, the SDK's analytics
// events. No analytics service runs here: events are dropped.
using System.Collections.Generic;

namespace Welmeza.Analytics
{
	public enum EventType
	{
		ALL,
		EVENT_AF
	}

	public static class DradevoAnalyticsManager
	{
		public static void ActivateApp(string appId)
		{
		}

		public static void SetIsDebugEnabled(EventType type, bool enabled)
		{
		}

		public static void LogEvent(EventType type, string eventName, Dictionary<string, object> parameters)
		{
		}

		public static void LogPurchase(EventType type, double amount, string currency, Dictionary<string, object> parameters)
		{
		}
	}
}
