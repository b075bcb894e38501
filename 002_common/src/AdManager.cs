using System;
using UnityEngine;
using GodLib;

/// <summary>
/// Front for the rewarded video ads (free gacha draws, daily bonus, free joy, store banner). No ad
/// network runs here: no ad ever loads, so no free draw is offered and nothing is shown.
/// </summary>
public class AdManager : MonoBehaviour
{
	public enum ADTYPE
	{
		CHARACTER,
		SKILLCARD,
		GOODS,
		DAILY,
		JOY,
		IAP,
	}

	private static GameObject _container = null;
	private static AdManager _instance = null;

	public static AdManager Instance
	{
		get
		{
			if (!_instance)
			{
				_container = new GameObject();
				_container.name = "AdManagerContainer";
				_instance = _container.AddComponent(typeof(AdManager)) as AdManager;
				DontDestroyOnLoad(_container);
			}

			return _instance;
		}
	}

	/// <summary>
	/// onLoaded gets whether an ad of this type is ready.
	/// </summary>
	public void LoadAd(ADTYPE type, Action<bool> onLoaded = null)
	{
		MLog.Log("AdManager: no ad network, " + type + " ad not loaded");
		if (onLoaded != null)
			onLoaded(false);
	}

	public void ShowAd(ADTYPE type)
	{
		MLog.Log("AdManager: no ad network, " + type + " ad not shown");
	}

	/// <summary>
	/// A free draw is paid for by watching an ad, so none is offered without one.
	/// </summary>
	public bool CanFreeDraw(ADTYPE type)
	{
		return false;
	}
}
