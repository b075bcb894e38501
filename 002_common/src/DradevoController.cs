/*
 * Connects the game to the Dradevo platform SDK through one MonoBehaviour that lives under a
 * persistent "PlatformControllerBase" object. SetDradevoGlobalInfoSdkConfig configures the SDK,
 * hooks native events and fetches the global server settings. Login then picks a guest, Google or
 * UI sign-in path from PlayerPrefs flags and retries on certain error codes, and a successful
 * sign-in fetches the profile and turns push alarms on. After GCM registration, the push token
 * upload waits until both the server settings and a signed-in user are ready. The public busy
 * flags start true and are cleared in SDK callbacks so other code can poll for completion; the
 * remaining members are notice, banner, permission, web view and account pass-throughs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using GodLib;
using static ResourceManager;
using Ev;
using ObveVik;

using SimpleJSON;
using Welmeza;
using Welmeza.China;
using Welmeza.Callback;

using DRADEVO_NATIVE_EVENT_KEY = Welmeza.DRADEVO_NATIVE_EVENT_KEY;

public class DradevoController : MonoBehaviour
{
    /// <summary>
    /// Only the instance getter assigns this; Awake does not, so a controller already placed in a
    /// scene is picked up by FindObjectOfType on first access.
    /// </summary>
    static DradevoController s_Instance = null;
	/// <summary>
	/// Lazy singleton: it first looks for a DradevoController already in the scene, and only if
	/// there is none creates a new GameObject with one. The object is created outside Awake's
	/// parenting only until Awake runs on it.
	/// </summary>
	public static DradevoController instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed component as false, so after the
			// controller is destroyed the next access finds or builds a new one.
			if( !s_Instance )
			{
				s_Instance = FindObjectOfType( typeof(DradevoController) ) as DradevoController;
				
				if( s_Instance == null )
				{
					// AddComponent runs Awake on the new component at once, and Awake moves it
					// under PlatformControllerBase before the getter returns.
					GameObject findObject = new GameObject();
					findObject.name = "DradevoController";
					
					s_Instance = findObject.AddComponent( typeof(DradevoController) ) as DradevoController;
				}
			}
			
			return s_Instance;
		}
	}
	
    /// <summary>
    /// Logout clears this on a LOGOUT result; nothing in this class sets it to true.
    /// </summary>
    public bool isAllowedEULA;

    /// <summary>
    /// Stays empty until GCM calls GCMOnRegistered with a token.
    /// </summary>
    public string PushToken = string.Empty;

    /// <summary>
    /// All five busy flags start true, so code that polls them waits for the first request. Each is
    /// set true again when its request starts and false when the SDK callback arrives.
    /// </summary>
    public bool globalServerConnecting = true;		//글로벌 서버 connecting 중.
    public bool dradevoLoginConnecting = true;		//조이플 로그인 connecing 중.
    public bool profileWaiting = true;				//프로필 이미지 받아오는 중.
    public bool urgentNotice = true;				//긴급 공지
    public bool alarmWaiting = true;				//푸시 알림 세팅 변경.

    /// <summary>
    /// ShowWebView returns early while this is empty; this class never assigns it.
    /// </summary>
    public string WebViewURL = string.Empty;

    public void Init()
    {
    }

    /// <summary>
    /// Start installs this as the GCM registered callback.
    /// </summary>
    public void GCMOnRegistered(string token)
    {
        UnityEngine.Debug.Log("GCMOnRegistered:" + token);
        PushToken = token;
        // The coroutine is started by name, so this string must match the SetDradevoPushToken
        // method name exactly.
        this.StartCoroutineEx("SetDradevoPushToken");
    }

    /// <summary>
    /// Waits for two conditions in order and then uploads the stored token. A failed upload is only
    /// logged and is not retried.
    /// </summary>
    public IEnumerator SetDradevoPushToken()
    {
        // Waits for the server settings to report isSetting. In this class, those settings are fed
        // from the success branch of SetDradevoGlobalInfoSdkConfig.
        yield return new WaitForCondition(() =>
        {
            bool settingTrue = true;
            return DradevoInfoSettings.Instance.Server.isSetting == settingTrue;
        });

        // The token upload needs a signed-in user. Logout sets LocalUser back to null.
        yield return new WaitForCondition(() =>
        {
            return DradevoUser.Instance.LocalUser != null;
        });

        MLog.Log("DradevoController - SetDradevoPushToken");

        DradevoPush.Instance.SetDradevoPushToken((success, exception) =>
        {
            if (false == success)
            {
                MLog.Log("SetDradevoPushToken Exception = " + exception.getErrorMessage());
            }
        });
    }

	/// <summary>
	/// Finds or creates the PlatformControllerBase root and parents this controller under it. A
	/// child of a DontDestroyOnLoad root survives scene loads, so the controller persists.
	/// DontDestroyOnLoad is only called here when the root is newly created.
	/// </summary>
	void Awake()
	{
		GameObject controllerObj = GameObject.Find( "PlatformControllerBase" );
		
		if( controllerObj == null )
		{
			controllerObj = new GameObject( "PlatformControllerBase" );
			DontDestroyOnLoad( controllerObj );
		}
		
		// Resets the root's local transform so the parented controller sits at the identity
		// position, rotation and scale.
		controllerObj.transform.localPosition = Vector3.zero;
		controllerObj.transform.localScale    = Vector3.one;
		controllerObj.transform.localRotation = Quaternion.identity;
		
		this.transform.parent = controllerObj.transform;
	}

    void Start()
    {

        // The registered callback is set after Register. GCMOnRegistered is what stores PushToken
        // and starts the Dradevo token upload.
        GCM.Initialize();
        GCM.Register(new string[] { "YOUR_GCM_SENDER_ID" });
        GCM.SetRegisteredCallback(GCMOnRegistered);
    }

    /// <summary>
    /// Sets the market, configures the SDK with the secret key, game code, market and log level,
    /// sets the China and OneStore flags, and for non-China builds registers the permission
    /// callback and analytics. It then installs the native event handler and asks for the global
    /// server info. globalServerConnecting stays true until that request's callback runs.
    /// </summary>
    public void SetDradevoGlobalInfoSdkConfig(string branchServerURL, DradevoSettings.LogLevel logLevel = DradevoSettings.LogLevel.ERROR)
    {
        bool settingTrue = true;

        {
            globalServerConnecting = true;

            {
                DradevoSettings.SetActiveMarket(DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET);
                Welmeza.DradevoManager.ConfigureSDKWithGlobalInfo(DradevoInfoSettings.ClientSecretKey, DradevoInfoSettings.GameCode, DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET, logLevel);

                // The SDK is told to skip its EULA step.
                Welmeza.DradevoSessionManager.SetIgnoreEULA(true);

                // 중국 빌드면 true, 아니면 false.
                DradevoManager.SetIsChinaBuild(BuildSetting._isChina);

                // OneStore IAP release mode is on for every build that is not a QA build.
                DradevoManager.SetIsOneStoreIapReleaseMode(!BuildSetting._isQA);

                if (BuildSetting._isChina == false)
                {
                    Welmeza.DradevoPermissionManager.SetPermissionCallback(dradevoPermissionCallback);

                    Welmeza.Analytics.DradevoAnalyticsManager.ActivateApp("YOUR_FACEBOOK_APP_ID");
                    MLog.Log("--- DradevoAnalyticsManager.ActivateApp pass ---");

                    // Debug logging is enabled for every analytics event type only when the build
                    // is a QA build.
                    Welmeza.Analytics.DradevoAnalyticsManager.SetIsDebugEnabled(Welmeza.Analytics.EventType.ALL, BuildSetting._isQA == settingTrue);
                    MLog.Log("--- DradevoAnalyticsManager.SetIsDebugEnabled pass ---");
                }

                // Assigned with =, so it replaces any handler set before. It must be in place
                // before native events arrive, or onHandleNativeEvent will not see them.
                DradevoManager.Instance.onHandleNativeEvent = onHandleNativeEvent;

                // The account is read once here, before the asynchronous request. The failure
                // branch tests this captured value, not a fresh read.
                var Account = DradevoInfoSettings.Instance.Account;
                DradevoManager.GetGlobalServerInfo(branchServerURL, (success, stringValue) =>
                    {
                        if (success)
                        {
                            // Global Server Url setting.
                            DradevoInfoSettings.Instance.Server.SettingURL(JSON.Parse(stringValue));
                        }
                        else if (Account == null)
                        {
                            // A failure with no account and a failure with an account record
                            // different last-error reasons. Only the second logs the udid, mcc and
                            // language.
                            util.SetLastError((int)LastErrorManager.ErrorReasonState.ERS_UNITY_API__AccountIsNull);
                            MLog.LogCritical("SetDradevoGlobalInfoSdkConfig Fail:AccountIsNull");
                        }
                        else
                        {
                            util.SetLastError((int)LastErrorManager.ErrorReasonState.ERS_UNITY_API__RequestGetGlobalServerInfo);
                            MLog.LogCritical(string.Format("SetDradevoGlobalInfoSdkConfig Fail:{0}:{1}:{2}", Account.udid, Account.mcc, Account.lan));
                        }

                        // Runs after success and after both kinds of failure, so pollers are
                        // released either way.
                        globalServerConnecting = false;
                    });
            }
        }
    }

    /// <summary>
    /// China builds register no auth providers, while all other builds register Google and
    /// Facebook. The permission callback and analytics are set up here again, in the same way as in
    /// SetDradevoGlobalInfoSdkConfig.
    /// </summary>
    public void SetDradevoAuthType()
    {
        bool settingTrue = true;

        if (BuildSetting._isChina)
        {
            DradevoManager.SetAuthProviders(null);
        }
        else
        {
            // Registers Google, which gets a sender id and client id, and Facebook, which gets an
            // app id, as the sign-in providers for non-China builds.
            DradevoManager.SetAuthProviders(
                new AuthProviderGoogle("YOUR_GCM_SENDER_ID", "YOUR_GOOGLE_CLIENT_ID"),
                new AuthProviderFacebook("YOUR_FACEBOOK_APP_ID")
                );

            DradevoPermissionManager.SetPermissionCallback(dradevoPermissionCallback);

            Welmeza.Analytics.DradevoAnalyticsManager.ActivateApp("YOUR_FACEBOOK_APP_ID");
            UnityEngine.Debug.Log("--- DradevoAnalyticsManager.ActivateApp pass ---");

            Welmeza.Analytics.DradevoAnalyticsManager.SetIsDebugEnabled(Welmeza.Analytics.EventType.ALL, BuildSetting._isQA == settingTrue);
            UnityEngine.Debug.Log("--- DradevoAnalyticsManager.SetIsDebugEnabled pass ---");
        }
    }

    //--------------------------------------------------------------[ Permission Start]
    public bool _isAllowedPermission;

    /// <summary>
    /// Both setup methods register this with SetPermissionCallback and its body is empty. Requests
    /// made from this class pass permissionCallback instead.
    /// </summary>
    void dradevoPermissionCallback(DradevoPermissionResult result)
    {
    }

    // 퍼미션 요청 후 권한 받을시 호출되는 함수
    void permissionCallback(DradevoPermissionResult result)
    {
        // Only the first entry is read. When several permissions are requested through the
        // string[] overload, only the first result's name picks the branch.
        var perResult = result.Permissions[0];

        // 받은 퍼미션이 이 값인 경우만 실제 허용 된 경우.
        if (result.PermissionStatus == DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_ALL_GRANTED 
            || result.PermissionStatus == DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_ONLY_ONE_GRANTED)
        {
            // Chain: once READ_PHONE_STATE is granted, storage is checked next. If storage is
            // missing, the storage snack is shown with this same callback, so _isAllowedPermission
            // becomes true only when the storage grant comes back through here.
            if (perResult.PermissionName.Contains("READ_PHONE_STATE"))
            {
                bool isGranted = DradevoPermissionManager.IsPermissionGranted("WRITE_EXTERNAL_STORAGE");
                if (false == isGranted)
                {
                    DradevoPermissionManager.ShowPermissionSnack("WRITE_EXTERNAL_STORAGE", true, permissionCallback);
                }
                else
                {
                    _isAllowedPermission = true;
                }
            }
            else if (perResult.PermissionName.Contains("WRITE_EXTERNAL_STORAGE"))
            {
                _isAllowedPermission = true;
            }
        }
        else if (result.PermissionStatus == DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_FIRST_DENIED
            || result.PermissionStatus == DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_DENIED_SETTING)
        {
            // 퍼미션 세팅 UI 호출
            if (perResult.PermissionName.Contains("READ_PHONE_STATE"))
            {
                //팝업창 재호출
                GetRuntimePermission("READ_PHONE_STATE", false);
            }
            else if (perResult.PermissionName.Contains("WRITE_EXTERNAL_STORAGE"))
            {
                // A denied storage request is asked again with enableChoiceStr true, while phone
                // state is asked again with false. Both come back through this callback, so
                // repeated denials keep asking.
                GetRuntimePermission("WRITE_EXTERNAL_STORAGE", true);
            }
        }
        else if (result.PermissionStatus == DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_ALLOW_BUT_NO_SHOW)
        {
            //"다시 묻지 않기"로 퍼미션을 거부한 경우. 퍼미션 팝업을 다시 확인할수 없거나, 사용자 요청에 의하여 퍼미션을 다시 요청해야 하는 절차가된 경우
            if (perResult.PermissionName.Contains("READ_PHONE_STATE"))
            {
                //게임 재시작
                GameGlobal.Instance().ChangeScene("scene_clear");
            }
            else if (perResult.PermissionName.Contains("WRITE_EXTERNAL_STORAGE"))
            {
                // 시작
                _isAllowedPermission = true;
            }
        }
    }

    //--------------------------------------------------------------[ Permission End]

    void OnDestroy()
    {
    }

    /// <summary>
    /// Called after every successful login. Both branches call PushAlarmOn, so the stored PushSet
    /// value, which defaults to 1, does not change the outcome.
    /// </summary>
    void CheckPlayerPrefs()
    {
        int pushSet = PlayerPrefs.GetInt("PushSet", 1);
        if (pushSet == 1)
        {
            PushAlarmOn();
        }
        else
        {
            // false 상태를 josn에 저장 하고 있어서
            // 이전에 알람을 껏었다면 다시 해줘야한다...
            PushAlarmOn();
        }
    }

    /// <summary>
    /// Chooses a sign-in path from PlayerPrefs flags. If ORDER_ACCOUNT is set, the guest UI login
    /// runs; on China builds a guest login runs; if GUEST_AND is 1 a guest login runs; otherwise a
    /// Google login runs. Example: Google returns NOT_LOGIN with -501, so GUEST_AND becomes 1 and
    /// Login runs again, now as a guest login. If that fails with -104, ORDER_ACCOUNT becomes 1 and
    /// the next call takes the UI path.
    /// </summary>
    public void Login()
    {
        // Set true at every entry, including retries made from inside a callback, so pollers keep
        // waiting across a chain of retries.
        dradevoLoginConnecting = true;

        // In the editor no SDK login is attempted. The waiting flag is cleared straight away so
        // that code polling dradevoLoginConnecting can go on.
        if (Application.isEditor)
        {
            dradevoLoginConnecting = false;
            return;
        }

        // ORDER_ACCOUNT works once: it and GUEST_AND are deleted before the UI login starts, so a
        // later Login call goes back to the normal path unless a callback sets a flag again.
        if (PlayerPrefs.HasKey("ORDER_ACCOUNT"))
        {
            PlayerPrefs.DeleteKey("GUEST_AND");
            PlayerPrefs.DeleteKey("ORDER_ACCOUNT");

            // GUEST_LOGIN marks a UI guest login in progress. Only the success branch deletes it.
            PlayerPrefs.SetInt("GUEST_LOGIN", 1);
            DradevoSessionManager.LoginByUI(LoginUIType.GUEST, (state, exception) =>
            {
                MLog.Log("★★★★★ START Login SessionState : " + state);
                // LOGIN, ALREADY_LOGIN and MIGRATION_RECEIPT_COMPLETE all count as a successful
                // sign-in. Every login branch must keep this same set, or one path will leave
                // dradevoLoginConnecting stuck at true.
                if (state.Equals(SessionState.LOGIN)
                    || state.Equals(SessionState.ALREADY_LOGIN)
                    || state.Equals(SessionState.MIGRATION_RECEIPT_COMPLETE))
                {
                    GetProfile();
                    CheckPlayerPrefs();
                    dradevoLoginConnecting = false;
                    PlayerPrefs.DeleteKey("GUEST_LOGIN");
                }
                else
                {
                    if (exception != null)
                    {
                        util.SetLastError(exception.getErrorCode());
                        MLog.Log("session Error = " + exception.getErrorMessage());

                        //계정연동 계정입력창에서 핸드폰상태권한이 없을때 팝업호출 추가.
                        if (exception.getErrorCode() == -502)
                        {
                            // When the error text names READ_PHONE_STATE, the permission view
                            // opens and the callback returns before the flag is cleared, so
                            // dradevoLoginConnecting stays true while the permission flow runs.
                            // Any other -502 falls through and clears the flag.
                            string error = exception.getErrorMessage();

                            if (error.Contains("READ_PHONE_STATE"))
                            {
                                DradevoPermissionManager.ShowDetailPermissionView("READ_PHONE_STATE", false, permissionCallback);
                                return;
                            }
                        }
                        else if (exception.getErrorCode() == -104)  //대량구매 차단(IP주소우회)
                        {
                            // Setting ORDER_ACCOUNT sends the retry to the UI path. That path sets
                            // the flag again on -104, so each -104 there starts another UI login.
                            PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
                            Login();
                            return;
                        }
                    }
                    else
                    {
                        // Each path records its own code when it fails with no exception: 12 for
                        // the UI path, 13 for the guest path and 14 for Google NOT_LOGIN.
                        util.SetLastError(12);
                    }

                    dradevoLoginConnecting = false;
                }
            });
        }
        else
        {
            // This only catches exceptions thrown while starting a login. If the SDK call itself
            // throws, dradevoLoginConnecting stays true.
            try
            {
                // China builds only try a guest login, with no permission handling. Only -104
                // retries.
                if (BuildSetting._isChina)
                {
                    DradevoSessionManager.Login(AuthType.GUEST, (state, exception) =>
                    {
                        MLog.Log("China Login SessionState : " + state);
                        if (state.Equals(SessionState.LOGIN)
                            || state.Equals(SessionState.ALREADY_LOGIN)
                            || state.Equals(SessionState.MIGRATION_RECEIPT_COMPLETE))
                        {
                            GetProfile();
                            CheckPlayerPrefs();
                            dradevoLoginConnecting = false;
                        }
                        else
                        {
                            if (exception != null)
                            {
                                MLog.Log("session Error = " + exception.getErrorMessage());
                                util.SetLastError(exception.getErrorCode());

                                if (exception.getErrorCode() == -104)
                                {
                                    PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
                                    Login();
                                    return;
                                }
                            }
                            else
                            {
                                // A failure with no exception on the China path records
                                // ERS_SDK__LOGIN_EXCEPTION.
                                util.SetLastError(Convert.ToInt32(LastErrorManager.ErrorReasonState.ERS_SDK__LOGIN_EXCEPTION));
                            }

                            dradevoLoginConnecting = false;
                        }
                    });
                }
                else
                {
                    // 자동로그인 버그 혹시몰라 예외처리
                    if (PlayerPrefs.GetInt("GUEST_AND", 0) == 1)
                    {
                        // GUEST_AND stays 1 after a successful guest login. Only the UI path
                        // deletes it, so later launches keep signing in as a guest.
                        DradevoSessionManager.Login(AuthType.GUEST, (state, exception) =>
                        {
                            MLog.Log("GUEST Login SessionState : " + state);
                            if (state.Equals(SessionState.LOGIN)
                                || state.Equals(SessionState.ALREADY_LOGIN)
                                || state.Equals(SessionState.MIGRATION_RECEIPT_COMPLETE))
                            {
                                GetProfile();
                                CheckPlayerPrefs();
                                dradevoLoginConnecting = false;
                            }
                            else
                            {
                                if (exception != null)
                                {
                                    util.SetLastError(exception.getErrorCode());
                                    MLog.Log("session Error = " + exception.getErrorMessage());

                                    if (exception.getErrorCode() == -502)
                                    {
                                        string error = exception.getErrorMessage();

                                        if (error.Contains("READ_PHONE_STATE"))
                                        {
                                            DradevoPermissionManager.ShowDetailPermissionView("READ_PHONE_STATE", false, permissionCallback);
                                            return;
                                        }
                                    }
                                    else if (exception.getErrorCode() == -104)
                                    {
                                        PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
                                        Login();
                                        return;
                                    }
                                }
                                else
                                {
                                    util.SetLastError(13);
                                }
                                dradevoLoginConnecting = false;
                            }
                        });
                    }
                    else
                    {
                        // Google login treats NOT_LOGIN apart from other failed states. Only
                        // NOT_LOGIN falls back to a guest login on -500 or -501.
                        DradevoSessionManager.Login(AuthType.GOOGLE, (state, exception) =>
                        {
                            MLog.Log("★★★★★ QUICK START Login SessionState : " + state);
                            if (state.Equals(SessionState.LOGIN)
                                || state.Equals(SessionState.ALREADY_LOGIN)
                                || state.Equals(SessionState.MIGRATION_RECEIPT_COMPLETE))
                            {
                                GetProfile();
                                CheckPlayerPrefs();
                                dradevoLoginConnecting = false;
                            }
                            else if (state.Equals(SessionState.NOT_LOGIN))
                            {
                                if (exception != null)
                                {
                                    util.SetLastError(exception.getErrorCode());

                                    // Both -501 and -500 set GUEST_AND and sign in again, and the
                                    // retry takes the guest branch above.
                                    if (exception.getErrorCode() == -501)
                                    {
                                        PlayerPrefs.SetInt("GUEST_AND", 1);
                                        Login();
                                        return;
                                    }
                                    else if (exception.getErrorCode() == -500)
                                    {
                                        PlayerPrefs.SetInt("GUEST_AND", 1);
                                        Login();
                                        return;
                                    }
                                    else if (exception.getErrorCode() == -502)
                                    {
                                        string error = exception.getErrorMessage();

                                        if (error.Contains("READ_PHONE_STATE"))
                                        {
                                            DradevoPermissionManager.ShowDetailPermissionView("READ_PHONE_STATE", false, permissionCallback);
                                            return;
                                        }
                                    }
                                    else if (exception.getErrorCode() == -104)
                                    {
                                        PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
                                        Login();
                                        return;
                                    }

                                    // dradevoLoginConnecting is cleared here, and also for a
                                    // NOT_LOGIN result with no exception after error 14 is
                                    // recorded.
                                    dradevoLoginConnecting = false;
                                }
                                else
                                {
                                    // NOT_LOGIN with no exception records 14 and clears the flag
                                    // here, because the flag line before the else only runs when
                                    // an exception exists.
                                    util.SetLastError(14);
                                    dradevoLoginConnecting = false;
                                }
                            }
                            else
                            {
                                if (exception != null)
                                {
                                    util.SetLastError(exception.getErrorCode());
                                    MLog.Log("session Error = " + exception.getErrorMessage());

                                    if (exception.getErrorCode() == -104)
                                    {
                                        PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
                                        Login();
                                        return;
                                    }
                                }
                                else
                                {
                                    // Any state other than the success set and NOT_LOGIN, arriving
                                    // with no exception, records ERS_SDK__LOGIN_EXCEPTION.
                                    util.SetLastError(Convert.ToInt32(LastErrorManager.ErrorReasonState.ERS_SDK__LOGIN_EXCEPTION));
                                }

                                dradevoLoginConnecting = false;
                            }
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Only logged. dradevoLoginConnecting is not cleared here.
                MLog.LogCritical("DradevoSessionManager.Login Exception:" + e);
            }
        }
    }

    public void ShowClickWrap(Action<bool, DradevoException> callback)
    {
        DradevoSessionManager.ShowClickWrap(callback);
    }

    public void ShowViewByType(DradevoProfileViewType type)
    {
        DradevoSessionManager.ShowViewByType(type);
    }

    /// <summary>
    /// The logout tracker event fires before the SDK call. The callback turns UI camera input back
    /// on and clears LocalUser whatever the result. Only a LOGOUT result also clears the EULA flag,
    /// drops the game connection and clears the pending confirm list.
    /// </summary>
    public void Logout()
    {
        MLog.Log("DradevoController - Logout");
        DradevoTracker.TrackerEventLogout();
        DradevoSessionManager.Logout((state, exception) =>
        {
            // This turns input back on after the OnChangedEmailPassword branch of
            // onHandleNativeEvent turned it off.
            GameGlobal.Instance().SetActiveUICameraInput(true);
            // Cleared for every result, so GetCountryCode returns "0" afterwards and the push
            // token coroutine's user wait is not met.
            DradevoUser.Instance.LocalUser = null;

            if (state.Equals(SessionState.LOGOUT))
            {
                instance.isAllowedEULA = false;

                NetworkProcess.Instance().DoDisconnect(false);
                GameGlobal.Instance()._completeItemManager.ClearConfirmList();
            }
            else
            {
                if( exception != null )
				{
					MLog.Log( "session Logout Error = " + exception.getErrorMessage() );
				}
				else
				{
					MLog.Log( "session Logout Error." );
				}
			}
		} );
	}

	public void RefreshLogout()
	{
		MLog.Log( "DradevoController - RefreshLogout" );
	}

	/// <summary>
	/// A WITHDRAW result drops the game connection. LocalUser is not cleared here, unlike in
	/// Logout.
	/// </summary>
	public void Withdraw()
	{
		MLog.Log( "DradevoController - Withdraw" );

		DradevoSessionManager.Withdraw( (state, exception) => 
		{
			if( state.Equals( SessionState.WITHDRAW))
			{
				NetworkProcess.Instance().DoDisconnect(false);
			}
			else
			{
				MLog.Log( "session Withdraw Error = " + exception.getErrorMessage() );
			}
		} );
	}

	/// <summary>
	/// Called after each successful login. profileWaiting goes false after success or failure, and
	/// a failure records ERS_SDK__GET_PROFILE_EXCEOTION.
	/// </summary>
	public void GetProfile()
	{
		profileWaiting = true;
		MLog.Log( "DradevoController - GetProfile" );

		DradevoSessionManager.GetProfile(
			( success, exception ) => 
			{
				if( success == true )
				{
					MLog.Log( "User Key = " + DradevoUser.Instance.LocalUser.userKey.ToString() );
				}
				else
				{
					MLog.Log( "GetProfile() Failed" );
					util.SetLastError(Convert.ToInt32(LastErrorManager.ErrorReasonState.ERS_SDK__GET_PROFILE_EXCEOTION));
				}

				profileWaiting = false;
			} );
	}

	public void GetSearchUsers( string nickName )
	{
		MLog.Log( "DradevoController - GetSearchUsers" );

		// Results are not returned by this method; only a failure is logged.
		DradevoUser.GetSearchUsers( nickName, ( success, exception ) => 
		{
			if( success == false )
			{
				MLog.Log( "GetSearchUsers Exception = " + exception.getErrorMessage() );
			}
			} );
	}

	/// <summary>
	/// urgentNotice is cleared in the callback whatever the result, and also in the catch when
	/// starting the request throws.
	/// </summary>
	public void GetUrgentNotice()
	{
		urgentNotice = true;
		MLog.Log( "DradevoController - UrgentNotice" );
		try
		{
			DradevoNotice.Instance.GetUrgentNotice( (success, exception) => 
			{
				urgentNotice = false;
			} );
		}
		catch(Exception)
		{
			urgentNotice = false;
		}
	}

	public void GetNormalNotice()
	{
		MLog.Log( "DradevoController - NormalNotice" );

		DradevoNotice.Instance.GetNormalNotice( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "NormalNotice Exception = " + exception.getErrorMessage() );
			}
		} );
	}

	/// <summary>
	/// finichCb runs after success and after failure, so callers can refresh their view either way.
	/// </summary>
	public void GetImageNotice( Action finichCb = null )
	{
		MLog.Log( "DradevoController - ImageNotice" );

		DradevoNotice.Instance.GetImageNotice( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "ImageNotice Exception = " + exception.getErrorMessage() );
			}

			if( finichCb != null ) finichCb();
		} );
	}

	public int GetImageNoticeCount()
	{
		return DradevoNotice.Instance.imageNotice.Count;
	}

	/// <summary>
	/// Shared rule for the image notice getters: an empty list returns null, false or -1, and an
	/// index at or past Count falls back to 0. Example: with Count 3, index 5 reads element 0. Each
	/// call builds a new array with ToArray.
	/// </summary>
	public string GetImageNoticeURL( int index )
	{
		if( DradevoNotice.Instance.imageNotice.Count <= 0 ) return null;

		if( index >= DradevoNotice.Instance.imageNotice.Count ) index = 0;
		return DradevoNotice.Instance.imageNotice.ToArray()[index].image_path;
	}

	public string GetImageNoticeSmallURL(int index)
		{
			if( DradevoNotice.Instance.imageNotice.Count <= 0 ) return null;
		
			if( index >= DradevoNotice.Instance.imageNotice.Count ) index = 0;
			return DradevoNotice.Instance.imageNotice.ToArray()[index].image_path2;
		}
	
		public string GetImageNoticeTargetURL(int index)
		{
			MLog.Log( "DradevoController - GetImageNoticeTargetURL" );
		
			if( DradevoNotice.Instance.imageNotice.Count <= 0 ) return null;
		
			if( index >= DradevoNotice.Instance.imageNotice.Count ) index = 0;
			return DradevoNotice.Instance.imageNotice.ToArray()[index].url;
		}

	/// <summary>
	/// A notice counts as top when its isTop value is above 0.
	/// </summary>
	public bool IsTopImageNotice( int index )
	{
		if( DradevoNotice.Instance.imageNotice.Count <= 0 ) return false;
		
		if( index >= DradevoNotice.Instance.imageNotice.Count ) index = 0;
		
		return (DradevoNotice.Instance.imageNotice.ToArray()[index].isTop > 0);
	}
	public int GetImageNoticeIdx( int index )
	{
		MLog.Log( "DradevoController - GetImageNoticeIdx" );
		
		// -1 marks an empty list. ShowWebView(int) checks for it before adding an idx parameter.
		if( DradevoNotice.Instance.imageNotice.Count <= 0 ) return -1;
		
		if( index >= DradevoNotice.Instance.imageNotice.Count ) index = 0;
		return DradevoNotice.Instance.imageNotice.ToArray()[index].idx;
	}

	public void GetBanner( Action finishCb )
	{
		MLog.Log( "DradevoController - GetBanner" );
		
		DradevoNotice.Instance.GetBanner( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "Banner Exception = " + exception.getErrorMessage() );
			}

			// finishCb runs after success and after failure.
			if( finishCb != null ) finishCb();
		} );
	}

	public int GetBannerCount()
	{
		MLog.Log( "DradevoController - GetBannerCount" );
		return DradevoNotice.Instance.banner.Count;
	}

	/// <summary>
	/// Uses the same empty and out-of-range rule as the image notice getters: null when empty,
	/// element 0 when the index is too large.
	/// </summary>
	public Banner GetBannerItem(int index)
	{
		MLog.Log( "DradevoController - GetBannerItem" );
		if( DradevoNotice.Instance.banner.Count <= 0 ) return null;
		
		if( index >= DradevoNotice.Instance.banner.Count ) index = 0;
		return DradevoNotice.Instance.banner.ToArray()[index];
	}

	public void PushAlarmOn()
	{
		alarmWaiting = true;
		MLog.Log( "DradevoController - PushAlarmOn" );

		DradevoPush.Instance.AlarmOn( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "PushAlarmOn Exception = " + exception.getErrorMessage() );
			}
			// Cleared after success or failure.
			alarmWaiting = false;
		} );
	}

	public void PushAlarmOff()
	{
		alarmWaiting = true;
		MLog.Log( "DradevoController - PushAlarmOff" );

		DradevoPush.Instance.AlarmOff( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "PushAlarmOff Exception = " + exception.getErrorMessage() );
			}
			alarmWaiting = false;

		} );

		// 로그인 전이라면.
		if( DradevoUser.Instance.LocalUser == null )
		{
			// The request is sent first. With no signed-in user the flag is cleared at once
			// instead of waiting for the callback; a later callback clears it again.
			alarmWaiting = false;
		}
	}

	public void OpenDradevoMain()
	{
		MLog.Log( "DradevoController - OpenDradevoMain" );
		DradevoSessionManager.ShowDradevoMain();
	}

	public void GetEndingPopup()
	{
		MLog.Log( "DradevoController - GetEndingPopup" );

		DradevoNotice.Instance.GetEndingPopup( (success, exception) => 
		{
			if( success == false )
			{
				MLog.Log( "GetEndingPopup Exception = " + exception.getErrorMessage() );
			}
		} );
	}

	/// <summary>
	/// Returns the stored URL only when it contains "http"; an empty value or anything without that
	/// text gives an empty string. With no signed-in user the result is empty.
	/// </summary>
	public string GetProfileImage()
	{
		string profileImage = string.Empty;

		if( DradevoUser.Instance.LocalUser != null ) profileImage = DradevoUser.Instance.LocalUser.profileImage;
		// 프로필 이미지 유무 판단 생략(http가 포함된 url이면 성공했다고 판단.)
		if( profileImage.Contains( "http" ) ) return profileImage;

		return string.Empty;
	}

	public string GetDeviceId()
	{
		return DradevoManager.GetDeviceId();
	}
	public string GetMCC()
	{
		return DradevoManager.GetMCC();
	}
	/* 2018.08.23 [히어로MBB-500] LastError 리포트 보고 추가. */
	public string GetCountryCode()
	{
		if(DradevoUser.Instance.LocalUser == null)
		{
            // "0" stands for no signed-in user.
            return "0";			
		}
		return DradevoUser.Instance.LocalUser.countryCode;
	}

	public string GetCurrentLanguage()
	{
		return DradevoManager.GetCurrentLanguage();
	}
	public void ShowToast(string message)
	{
		DradevoManager.ShowToast(message);
	}

	public string GetDeviceModel()
	{
		return Welmeza.DradevoManager.GetDeviceModel();
	}
    /// <summary>
    /// Maps Korean, Japanese, Chinese and Taiwan to the SDK's language types; every other game
    /// language falls back to EN.
    /// </summary>
    public void SetGameLanguage(ResourceManager.LANGUAGE_TYPE lang)
	{
        MLog.Log("DradevoController - SetGameLanguage : " + lang);
        LanguageType type = LanguageType.EN;
        if (lang == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
        {
            type = LanguageType.KO;
        }
        else if (lang == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
        {
            type = LanguageType.JA;
        }
        else if (lang == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
        {
            type = LanguageType.ZH;
        }
        else if (lang == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
        {
            type = LanguageType.ZH_TW;
        }
        Welmeza.DradevoManager.SetGameLanguage(type);
			}

	public bool isOpened()
	{
		return DradevoSessionManager.isOpened();
	}

	public string getAccessToken()
	{
		return DradevoSessionManager.getAccessToken();
	}

	public string getRefreshToken()
	{
		return DradevoSessionManager.getRefreshToken();
	}

	public bool hasAccount()
	{
		return DradevoSessionManager.hasAccount();
	}
  
	/// <summary>
	/// Opens the platform exit service. The app quits only when the callback reports success; the
	/// string argument is just logged.
	/// </summary>
	public void ShowActiveMarketEndingPopup()
	{
        MLog.Log("ShowActiveMarketEndingPopup()");
        Action<bool, string> addReceiptCb = (success, exception) =>
        {
            MLog.Log("ShowActiveMarketEndingPopup(): " + success + " : " + exception);
            if (success)
			{
                UnityEngine.Debug.Log("[Application.Quit()4]");
                Application.Quit();
			}
		};
        DradevoPlatformHelper.GameExitService(addReceiptCb);
	}

    /// <summary>
    /// Parses the native JSON and reads result.eventKey, which stays empty when result or eventKey
    /// is absent. The key then picks the action: re-fetch redeem items, log out, handle a duplicate
    /// account, force a re-login or drop the connection after a withdrawal.
    /// </summary>
    void onHandleNativeEvent(string jsonData)
    {
        MLog.Log("onHandleNativeEvent. jsonData:" + jsonData);

        JSONNode json = JSONNode.Parse(jsonData);

        // DeviceInfo JSON으로부터 eventKey 추출.
        string eventKey = string.Empty;
        if ((json["result"] != null) && (json["result"]["eventKey"] != null))
        {
            eventKey = (string)json["result"]["eventKey"];
        }

        MLog.Log("onHandleNativeEvent. jsonData -extract-> eventKey:" + eventKey);

        // Asks the billing controller to fetch redeemable items again for the current account
        // sequence.
        if (eventKey.Equals(DRADEVO_NATIVE_EVENT_KEY.OnPromotionEvent))
        {
			// 조이코드 응모했을때 다시 아이템을 받아옴
			DradevoBillingController.instance.RequestRedeemItem(GameGlobal.Instance()._account_Seq);
		}
        else if (eventKey.Equals(DRADEVO_NATIVE_EVENT_KEY.onMarketAccountStateChange))
        {
            // Logs out only when a user or session is present, so a market account change with no
            // sign-in does nothing.
            if (DradevoUser.Instance.LocalUser != null || DradevoSessionManager.isOpened() == true)
            {
                Logout();
            }

        }
        else if (eventKey.Equals(DRADEVO_NATIVE_EVENT_KEY.OnDuplicateAccount))
        {
            // Status 1 means a duplicate was found. dup_type 1 is a Dradevo account clash, and 2
            // opens the Facebook merge popup. Any other status shows the error code as a toast.
            int result = json["result"]["status"].AsInt;

            if (result == 1)
            {
                int dupType = json["result"]["data"]["dup_type"].AsInt;
                // 조이플 계정 중복
                if (dupType == 1)
                {
                    PopupManager.ShowToast("FB_ALREADY_USE_ACCOUNT", POPUP_common_popup_resize_toast.TYPE.COMMON);
                }
                // 이미 페이스북에 계정이 있거나 , 정회원 전환을 한 페이스북계정과 연동을 시도할 때
                else if (dupType == 2)
                {
                    string fb_app_id = (string)json["result"]["data"]["account_id"];
                    string fb_user_key = (string)json["result"]["data"]["userkey"];
                    MLog.Log("fb_app_id = " + fb_app_id + " fb_user_key = " + fb_user_key);
                    SendGetUserInfoForFacebook(fb_user_key, fb_app_id);
                }
            }
            else
            {
                // Any status other than 1 reads error.error_code and shows it as the toast key.
                string errorCode = (string)json["error"]["error_code"];
                PopupManager.ShowToast(errorCode, POPUP_common_popup_resize_toast.TYPE.COMMON);
            }
        }
        else if (eventKey.Equals(DRADEVO_NATIVE_EVENT_KEY.OnChangedEmailPassword))
        {
            // ORDER_ACCOUNT makes the next Login use the guest UI path. Input stays off until the
            // Logout callback turns it back on.
            PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
            GameGlobal.Instance().SetActiveUICameraInput(false);
            // 재로그인
            Logout();
        }
        else if (eventKey.Equals(DRADEVO_NATIVE_EVENT_KEY.OnWithdraw))
        {
            // 탈퇴
            NetworkProcess.Instance().DoDisconnect(false);
        }

    }

    // 페이스북 중복 팝업 처리.
    public void SendGetUserInfoForFacebook(string userkey, string fb_app_id)
    {
        // Asks the game server for the account's stats by user key. A failure shows the "-9999"
        // toast. On success the experience, currency values and nickname are copied into the popup
        // argument together with the key and app id, and the Facebook combine popup opens.
        WebNetworkMgr.instance.SendGetUserInfoForFacebook(
            (PacketWrapper pw) =>
            {
                if (false == pw._Success)
                {
                    PopupManager.ShowToast("-9999", POPUP_common_popup_resize_toast.TYPE.COMMON);
                    return;
                }
                ObveVik.Packet.ReceiveGetUserInfoForFacebook packet = pw._ReceivePacket as ObveVik.Packet.ReceiveGetUserInfoForFacebook;

                POPUP_common_popup_fb_arcade_connect.ARG arg = new POPUP_common_popup_fb_arcade_connect.ARG();
                // A null app id is stored as an empty string.
                if (string.IsNullOrEmpty(fb_app_id))
                {
                    fb_app_id = string.Empty;
                }
                arg.exp = packet.exp;
                arg.joy = packet.joy_value;
                arg.gold = packet.gold_value;
                arg.cash = packet.cash_value;
                arg.nickname = packet.nickname;
                arg.fb_app_id = fb_app_id;
                arg.fb_user_key = userkey;

                PopupInfo pInfo = new PopupInfo();
                pInfo.arg = arg;
                pInfo.popupType = PopupManager.POPUPTYPE.FB_ARCADE_AUTH_COMBINE;

                PopupManager.Instance.ShowPopup(pInfo);
            }, userkey);
    }

    // 권한 처리 합침
    public bool IsPermissionGranted(string permission)
    {
        return DradevoPermissionManager.IsPermissionGranted(permission);
    }

    /// <summary>
    /// Results come back through permissionCallback, which may ask again or chain to the storage
    /// permission.
    /// </summary>
    public void GetRuntimePermission(string permission, bool enableChoiceStr)
    {
        DradevoPermissionManager.RequestPermission(permission, enableChoiceStr, permissionCallback);
    }

    /// <summary>
    /// Results come back through permissionCallback, where only the first permission's name is
    /// read.
    /// </summary>
    public void GetRuntimePermission(string[] permission)
    {
        DradevoPermissionManager.RequestPermission(permission, permissionCallback);
    }

    /// <summary>
    /// userkey 로 session정보 갱신
    /// </summary>
    public void RequestMergeAccount(string userkey, Action<bool, DradevoException> callback)
    {
        // An empty or null key returns after logging and never calls callback, so a caller waiting
        // on it gets no answer.
        if (string.IsNullOrEmpty(userkey))
        {
            MLog.Log("[RequestMergeAccount] Error Empty userkey!!!");
            return;
        }
        DradevoSessionManager.RequestMergeAccount(userkey, callback);
    }

    /// <summary>
    /// 맵다운로드 억세스 지연버그 해결을 위해 
    /// 싱글톤 시작시에 사전에 권한설정을 일괄 처리한다.
    /// </summary>
    public void ProcessPermission()
    {
        // Uses the same storage check as permissionCallback. A denial continues through that
        // callback's request loop.
        bool isGranted = DradevoPermissionManager.IsPermissionGranted("WRITE_EXTERNAL_STORAGE");
        if (false == isGranted)
        {
            DradevoPermissionManager.ShowPermissionSnack("WRITE_EXTERNAL_STORAGE", true, permissionCallback);
        }
        else
        {
            _isAllowedPermission = true;
        }
    }

    /// <summary>
    /// Skipped in the editor and while WebViewURL is empty. The platform is 1 for Android, 2 for
    /// iOS and 0 for anything else.
    /// </summary>
    public void ShowWebView()
    {
        if (Application.isEditor)
        {
            return;
        }
        if (WebViewURL.Length <= 0)
        {
            MLog.Log("WebViewURL length 0");
            return;
        }
        //# 웹서버에서 플레이스토어 구매가능 상태와 앱스토어 구매가 가능한 상태를 구분하여 결과 값을 전송
        int platformType = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            platformType = 1;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformType = 2;
        }
        // WebViewURL is joined into the format string itself, so it must not contain braces, or
        // string.Format will read them as placeholders. The uid value is the account sequence
        // AES-encrypted through DradevoCrypto.
        string url = string.Format(WebViewURL + "?gcode={0}&mcc={1}&lan={2}&lv={3}&vip={4}&uid={5}&platform={6}",
       DradevoInfoSettings.GameCode,
       DradevoInfoSettings.Instance.Account.mcc,
       DradevoHelper.DradevoLanguage,
       DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp),
       GameGlobal.Instance().curUserVipInfo.grade,
       DradevoCrypto.AESEncrypt((GameGlobal.Instance()._account_Seq).ToString()),
       platformType);

        DradevoManager.ShowWebview(url, closeCallBackWebView);
    }


	// 현재 코드는 인덱스 팝업임에 주의바랍니다.
    public void ShowWebView(int noticeIndex)
    {
        if (Application.isEditor)
        {
            return;
        }
        if (WebViewURL.Length <= 0)
        {
            MLog.Log("WebViewURL length 0");
            return;
        }
        //# 웹서버에서 플레이스토어 구매가능 상태와 앱스토어 구매가 가능한 상태를 구분하여 결과 값을 전송
        int platformType = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            platformType = 1;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformType = 2;
        }
        string url = string.Format(WebViewURL + "?gcode={0}&mcc={1}&lan={2}&lv={3}&vip={4}&uid={5}&platform={6}",
       DradevoInfoSettings.GameCode,
       DradevoInfoSettings.Instance.Account.mcc,
       DradevoHelper.DradevoLanguage,
       DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp),
       GameGlobal.Instance().curUserVipInfo.grade,
       DradevoCrypto.AESEncrypt((GameGlobal.Instance()._account_Seq).ToString()),
       platformType);

        // With an empty notice list this is false and GetImageNoticeTargetURL returns null, so the
        // check below stops before opening anything.
        var ret = this.IsTopImageNotice(noticeIndex);
        if (ret == false)
        {
            url = GetImageNoticeTargetURL(noticeIndex);
        }
		else
		{
			int idx = GetImageNoticeIdx(noticeIndex);
			if (idx != -1)
			{
				url = string.Format("{0}&idx={1}", url, idx);
			}
		}
		
		// Catches a notice with no target URL as well as an empty list.
		if (url == null || url.Length <= 0)
		{
			MLog.Log("ShowWebview noticeIndex: " + noticeIndex);
			return;
		}
		
		DradevoManager.ShowWebview(url, closeCallBackWebView);
	}
	
	/// <summary>
	/// Close callback for both web views; it only logs.
	/// </summary>
	private void closeCallBackWebView()
	{
		MLog.Log("closeCallBackWebView");
	}

	// 프로필 변경 (중국 업데이트 버전 1.2.7 부터 Profile 변경)
    public void ChangeProfile(Action<bool, DradevoException> updateProfileImage)
    {
        // Passes the callback straight to the SDK's profile image update.
        DradevoSessionManager.UpdateProfileImage(updateProfileImage);
    }
}
