using System.Collections.Generic;
using UnityEngine;
using GodLib;

/// <summary>
/// Front for the AppsFlyer install-attribution analytics. No analytics service runs here, so the
/// events are only logged.
/// </summary>
public class AppsFlyerController : MonoBehaviour
{
	private static AppsFlyerController s_Instance = null;
	public static AppsFlyerController instance
	{
		get
		{
			if (!s_Instance)
			{
				s_Instance = FindObjectOfType(typeof(AppsFlyerController)) as AppsFlyerController;
				if (!s_Instance)
				{
					s_Instance = new GameObject("AppsFlyerController").AddComponent(typeof(AppsFlyerController)) as AppsFlyerController;
					DontDestroyOnLoad(s_Instance);
				}
			}

			return s_Instance;
		}
	}

	public void Event(string eventName, Dictionary<string, string> eventValue)
	{
		MLog.Log(string.Format("AppsFlyer event {0} ({1} values), no analytics service", eventName, eventValue == null ? 0 : eventValue.Count));
	}
}
