// Stand-in for the Kochava Unity SDK (not its code): the Kochava component with the calls the game
// makes. No attribution service runs here: events are dropped and no callback is called.
using UnityEngine;

public class Kochava : MonoBehaviour
{
	public delegate void AttributionCallback(string data);
	public delegate void iBeaconCrossedCallback(string data);

	public bool debugMode;
	public bool requestAttribution;

	private static AttributionCallback s_AttributionCallback;
	private static iBeaconCrossedCallback s_iBeaconCrossedCallback;

	public static void SetAttributionCallback(AttributionCallback callback)
	{
		s_AttributionCallback = callback;
	}

	public static void SetiBeaconCrossedCallback(iBeaconCrossedCallback callback)
	{
		s_iBeaconCrossedCallback = callback;
	}

	public static void FireEvent(string eventName, string eventData)
	{
	}
}
