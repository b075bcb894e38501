/*
 * Unity singleton that sets up push registration and interstitial ads through the ValuePotion and
 * GCM libraries. The instance getter finds or creates the component, and Awake moves it under a
 * shared PlatformControllerBase object. Init separately creates the persistent ValuePotionManager.
 * Start registers with GCM, subscribes to the interstitial events, applies the saved PushSet
 * preference and asks for an interstitial to be cached for the default placement. When caching
 * succeeds, a handler opens that interstitial. When GCM returns a token, it is stored in PushToken
 * and handed off through a coroutine.
 */
using UnityEngine;
using System.Collections;
using ValuePotion;
using System.Collections.Generic;

using GodLib;


/// <summary>
/// value potion controller.
/// </summary>
public class ValuePotionController : MonoBehaviour {
    /// <summary>
    /// Shared by all instances; Init creates it at most once while it is alive.
    /// </summary>
    private static ValuePotionManager s_vpm;

    private static ValuePotionController s_Instance = null;
    public static ValuePotionController instance
    {
        get
        {
            // Reuses a component already in the scene first; only when none is found does it
            // create a new GameObject and keep it across scene loads.
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType(typeof(ValuePotionController)) as ValuePotionController;
                if (!s_Instance)
                {
                    s_Instance = new GameObject("ValuePotionController").AddComponent(typeof(ValuePotionController)) as ValuePotionController;
                    DontDestroyOnLoad(s_Instance);
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// ValuePotion 을 초기화한다.
    /// </summary>
    public void Init() {
        // Unity's bool check also treats a destroyed manager as missing, so a repeated call
        // creates a new one only in that case.
        if (!s_vpm)
        {
            s_vpm = new GameObject("ValuePotionManager").AddComponent<ValuePotionManager>();
            s_vpm.Android_ClientId = "YOUR_VALUEPOTION_CLIENT_ID";
            s_vpm.Android_SecretKey = "YOUR_VALUEPOTION_SECRET_KEY";

            DontDestroyOnLoad(s_vpm);
        }
    }

    // Use this for initialization
    void Awake () {
        // 부모 오브젝트 없는건 PlatformControllerBase 밑으로 생성
        GameObject go = GameObject.Find("PlatformControllerBase");
        // Reuses the PlatformControllerBase object if one exists, otherwise creates it and keeps
        // it across scene loads; its transform is then reset to the origin with unit scale.
        if (go == null)
        {
            go = new GameObject("PlatformControllerBase");
            DontDestroyOnLoad(go);
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        // Parenting under the persistent root keeps this component alive across scene loads even
        // when it was found in the scene rather than created by the getter.
        transform.parent = go.transform;
    }

    /// <summary>
    /// Holds the last token GCM delivered; it is null until GCMOnRegistered runs.
    /// </summary>
    public string PushToken { get; private set; }
    void Start () {
        // Set-up GCM
        GCM.Initialize();
        GCM.Register(new string[] { "YOUR_GCM_SENDER_ID" });
        GCM.SetRegisteredCallback(GCMOnRegistered);

        ValuePotionManager.Initialize();
        ValuePotionManager.OnOpenInterstitial += OnOpenInterstitialHandler;
        ValuePotionManager.OnFailToOpenInterstitial += OnFailToOpenInterstitialHandler;
        ValuePotionManager.OnCacheInterstitial += OnCacheInterstitialHandler;
        ValuePotionManager.OnFailToCacheInterstitial += OnFailToCacheInterstitialHandler;
        // A saved preference wins; any stored value other than 1 disables push. Without one, push
        // is enabled and 1 is stored, so every later start takes the first branch.
        if(PlayerPrefs.HasKey("PushSet")){
            bool pushEnable = PlayerPrefs.GetInt("PushSet", 1) == 1 ? true : false;
            this.SetPushEnable(pushEnable);
        } else {
            ValuePotionManager.SetPushEnable(true);
            PlayerPrefs.SetInt("PushSet", 1);
        }

        // A successful cache raises OnCacheInterstitialHandler, which then opens the ad.
        ValuePotionManager.CacheInterstitial("default");
	}

	public void GCMOnRegistered(string token){
        Debug.Log("GCMOnRegistered:" + token);
        this.PushToken = token;
        // The hand-off runs as a coroutine because it has to wait for Dradevo server settings and a
        // local user.
        CoroutineEx.StartCoroutineEx(this, "SetDradevoPushToken", null, null);
	}

    IEnumerator SetDradevoPushToken()
    {
        // Each WaitForCondition suspends the coroutine until its lambda returns true; this one
        // waits until the server isSetting flag is true.
        yield return new Ev.WaitForCondition(() => { bool is_authed = true; return Welmeza.DradevoInfoSettings.Instance.Server.isSetting == is_authed; });
        yield return new Ev.WaitForCondition(() => { return DradevoUser.Instance.LocalUser != null; });
        DradevoController.instance.SetDradevoPushToken();

        yield return "break";
    }

	public void OnOpenInterstitialHandler(string placement) {
        MLog.Log("vp-event-handler: OnOpenInterstitialHandler, " + placement );
    }

	public void OnFailToOpenInterstitialHandler(string placement, string errorMessage) {
        MLog.Log("vp-event-handler: OnFailToOpenInterstitialHandler, " + placement + ", " + errorMessage);
    }

	public void OnCacheInterstitialHandler(string placement) {
        MLog.Log( "vp-event-handler: OnCacheInterstitialHandler, " + placement);
        // Always opens the default placement, whatever placement finished caching.
        ValuePotionManager.OpenInterstitial("default");
    }

	public void OnFailToCacheInterstitialHandler(string placement, string errorMessage) {
        MLog.Log("vp-event-handler: OnFailToCacheInterstitialHandler, " + placement + ", " + errorMessage);
    }

    /// <summary>
    /// Only forwards to the library and does not write the PushSet preference that Start reads.
    /// </summary>
    public void SetPushEnable(bool pushEnable){
        ValuePotionManager.SetPushEnable(pushEnable);
    }
}
