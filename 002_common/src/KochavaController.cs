using UnityEngine;


using GodLib;

/// <summary>
/// 코챠바 애널리틱스 Controller.
/// </summary>
public class KochavaController : MonoBehaviour
{
	/// <summary>
	/// Static, so every controller shares one Kochava reference. Only the instance getter fills it,
	/// and the setters below do nothing while it is null.
	/// </summary>
	private static Kochava _kochava;

    private static KochavaController s_Instance = null;
    public static KochavaController instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType(typeof(KochavaController)) as KochavaController;
                if (!s_Instance)
                {
                    s_Instance = new GameObject("KochavaController").AddComponent(typeof(KochavaController)) as KochavaController;
                    // Only a newly created controller is marked persistent here; one found in the
                    // scene keeps whatever lifetime it already had.
                    DontDestroyOnLoad(s_Instance);
                }
            }

			// Retried on every instance access until a Kochava component is found, so one added to
			// the scene later is still picked up.
			if (_kochava == null)
			{
				_kochava = FindObjectOfType(typeof(Kochava)) as Kochava;
			}

            return s_Instance;
        }
    }

	/// <summary>
	/// Kochava 를 초기화한다.
	/// </summary>
	public void Init(bool isDebugMode = false , bool isRequestAttributtion = false)
    {
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		// The key defaults to 1, so tracking stays on until 0 is stored. It is read on every call,
		// so a change applies from the next call.
		if (isUseCollector == 0)
		{
			return;
		}

		this.SetDebugMode(isDebugMode);
		this.SetRequestAttribution(isRequestAttributtion);

        MLog.Log("KochavaController Init()" );
    }

    // Use this for initialization
    void Awake()
    {
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

        GameObject go = GameObject.Find("PlatformControllerBase");
        if(go == null)
        {
            go = new GameObject("PlatformControllerBase");
            DontDestroyOnLoad(go);
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        // Parented under the shared persistent root object. When tracking is off, the controller
        // stays wherever it was created.
        transform.parent = go.transform;
    }

	private void Start()
	{
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

		// Callbacks are registered only here. If tracking is off when Start runs, this component
		// never registers them, even if the setting is turned back on later.
		Kochava.AttributionCallback attribution_Callback = new Kochava.AttributionCallback(AttributionCallback);
		Kochava.SetAttributionCallback(attribution_Callback);

		Kochava.iBeaconCrossedCallback b_Callback = new Kochava.iBeaconCrossedCallback(iBeaconCallback);
		Kochava.SetiBeaconCrossedCallback(b_Callback);
	}

    /// <summary>
    /// Attribution 콜백.
    /// </summary>
    static private void AttributionCallback(string data)
    {
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

        MLog.Log("Attribution Data " + data);
    }

    /// <summary>
    /// ibeacon 콜백.
    /// </summary>
    static private void iBeaconCallback(string data)
    {
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

        MLog.Log("iBeaconCallback Data " + data);
    }

    /// <summary>
    /// FireEvent.
    /// </summary>
    public void FireEvent(string eventName, string eventData)
    {
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

		if (_kochava == null)
		{
			MLog.LogError("[Error]KochavaController.FireEvent : kochava is null.");
			return;
		}

        Kochava.FireEvent(eventName, eventData);

        MLog.Log("Kochava.FireEvent!!" + eventName + ", "+ eventData);
    }

	/// <summary>
	/// DebugMode 설정.
	/// </summary>
	public void SetDebugMode(bool val)
	{
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

		if (_kochava == null)
		{
			MLog.LogError("[Error]KochavaController.SetDebugMode : kochava is null.");
			return;
		}
		_kochava.debugMode = val;
	}

	/// <summary>
	/// Attribution 설정.
	/// </summary>
	public void SetRequestAttribution(bool val)
	{
		// USE_KOCHAVA 설정이 0 이면 메서드 수준에서 비활성화 시킵니다.
		int isUseCollector = PlayerPrefs.GetInt("USE_KOCHAVA", 1);
		if (isUseCollector == 0)
		{
			return;
		}

		if (_kochava == null)
		{
			MLog.LogError("[Error]KochavaController.SetRequestAttribution : kochava is null.");
			return;
		}
		_kochava.requestAttribution = val;
	}
}
