// Stand-in for the ValuePotion SDK (not its code): the ValuePotionManager component with the calls
// the game makes, and the SDK's namespace with its event handler types. An ad service that shows
// no ad: no interstitial is ever cached, so caching reports a failure and opening does too.
using UnityEngine;

namespace ValuePotion
{
	public delegate void InterstitialHandler(string placement);
	public delegate void InterstitialFailHandler(string placement, string errorMessage);
}

public class ValuePotionManager : MonoBehaviour
{
	public string Android_ClientId;
	public string Android_SecretKey;

	public static event ValuePotion.InterstitialHandler OnOpenInterstitial;
	public static event ValuePotion.InterstitialFailHandler OnFailToOpenInterstitial;
	public static event ValuePotion.InterstitialHandler OnCacheInterstitial;
	public static event ValuePotion.InterstitialFailHandler OnFailToCacheInterstitial;

	private static bool s_PushEnable;

	public static void Initialize()
	{
	}

	public static void SetPushEnable(bool enable)
	{
		s_PushEnable = enable;
	}

	public static void TrackEvent(string category, string eventName, string label, double value)
	{
	}

	public static void CacheInterstitial(string placement)
	{
		if (OnFailToCacheInterstitial != null)
		{
			OnFailToCacheInterstitial(placement, "no ad");
		}
	}

	public static void OpenInterstitial(string placement)
	{
		if (OnFailToOpenInterstitial != null)
		{
			OnFailToOpenInterstitial(placement, "no ad");
		}
	}
}
