using GodLib;
using Welmeza;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    #region 로고 이미지 처리.
    public UITexture _uiTexture;
    [SerializeField]
    private UIWidget _widgetJoy;
    [SerializeField]
    private UIWidget _widgetFenrivan;
    [SerializeField]
    private UIWidget _widgetFenrivan2;
    [SerializeField]
    private UIWidget _widgetFenrivan3;

    const float _fadeDuration = 0.5f;

    #endregion

    void Awake()
    {
        string showLog = PlayerPrefs.GetString("SHOWLOG_ACCOUNTSEQ", string.Empty);
        if (string.IsNullOrEmpty(showLog) == false)
        {
            // 로그를 보여준다.
            BuildSetting._isShowLog = true;
            MLog.LogEnable = true;
            MLog.Log("--LogEnabled--");
        }

        // 치트로더 생성
        SystemManager.Instance();
    }

    IEnumerator Start()
    {

        yield return null;

        // 사용할 (시즌)이미지 리소스를 먼저 얻어둔다.
        ResourceManager.LoadSeasonalTexture();

        if (BuildSetting._isChina)
        {
            ShowFenrivanCI();
        }
        else
        {
            ShowGoogleCI(); 
        }
        InitAppsFlyer();


        InitDradevoTracker();
    }

    #region CI처리 Google
        void ShowGoogleCI()
    {
        StartCoroutine(CoPlayGoogleCI());
    }

    IEnumerator CoPlayGoogleCI()
    {
        MLog.Log("CoPlayGoogleCI start");

        Handheld.PlayFullScreenMovie("g_splash.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput,
            FullScreenMovieScalingMode.AspectFill);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        MLog.Log("CoPlayGoogleCI end");

        OnFinishGoogleCI();
    }

    void OnFinishGoogleCI()
    {
        ShowJoyCI();
    }

    void ShowJoyCI()
    {
        _widgetJoy.gameObject.SetActive(true);
        _widgetJoy.alpha = 1;
        StartCoroutine(CoWaitJoyCIAndEndLogo());
    }

    #endregion

    #region CI처리 China
    void ShowFenrivanCI()
    {
        StartCoroutine(CoFenrivanCIAndEndLogo());
    }

    IEnumerator CoFenrivanCIAndEndLogo()
    {
        _widgetFenrivan.gameObject.SetActive(true);
        _widgetFenrivan.alpha = 1f;
        yield return new WaitForSeconds(1.5f);
        _widgetFenrivan.alpha = 0;
        _widgetFenrivan2.gameObject.SetActive(true);
        _widgetFenrivan2.alpha = 1f;
        yield return new WaitForSeconds(1.5f);
        _widgetFenrivan2.alpha = 0;
        _widgetFenrivan3.gameObject.SetActive(true);
        _widgetFenrivan3.alpha = 1f;
        yield return new WaitForSeconds(1.5f);
        EndLogo();
    }

    IEnumerator CoWaitJoyCIAndEndLogo()
    {
        yield return new WaitForSeconds(1.5f);
        EndLogo();
    }

    #endregion

    void EndLogo()
    {
        // 조이풀 초기화
        DradevoController.instance.Init();
        // GPGS컨트롤러 초기화
        GPGSController.instance.Init();
        // GameCenter초기화
        GameCenterController.instance.Init();

        SceneManager.LoadScene("scene_update");
    }

    public void BtnTouch_Skip()
    {
        MLog.Log("BtnTouch_Skip");
    }

    void InitAppsFlyer()
    {
        GameObject goAppsFlyer = GameObject.Find("AppsFlyerController");
        if (goAppsFlyer == null)
        {
            goAppsFlyer = new GameObject("AppsFlyerController");
            DontDestroyOnLoad(goAppsFlyer);
            goAppsFlyer.AddComponent<AppsFlyerController>();
        }        
        MLog.Log("InitAppsFlyer");
    }

    void InitReplayKit()
    {
        GameObject goReplayKit = GameObject.Find("unity_replay_kit");
        if (goReplayKit == null)
        {
            string path = string.Format("{0}/unity_replay_kit", StringManager.Instance().ExcludeAssetBundlePath);
            var replayObj = ResourceManager.Load(path) as GameObject;
            if (replayObj != null)
            {
                goReplayKit = Instantiate(replayObj);
            }

            if (goReplayKit == null)
                MLog.LogWarning("unity_replay_kit null");
        }
    }


    /// <summary>
    /// joypletracker 초기화
    /// </summary>
    void InitDradevoTracker()
    {
        DradevoTracker.Initialize(DradevoInfoSettings.DradevoTrackerGameID, DradevoInfoSettings.DradevoTrackerMarket,
            Welmeza.Tracker.DRADEVO_TRACKER_AUTH_TYPE.DRADEVO, DradevoInfoSettings.GameCode);

        DradevoTracker.SetIsDebug(BuildSetting._isShowLog);
        DradevoTracker.SetIsLive(true);
        DradevoTracker.SetTrackerID(AppsFlyer.getAppsFlyerId());
        DradevoTracker.SetGameBulidVersion(string.Format("{0}.{1}", BuildSetting.MajorVersion, BuildSetting.MinorVersion));
#if UNITY_IPHONE
        AppsFlyer.setCustomerUserID(DradevoController.instance.GetDeviceId());
#endif
        DradevoTracker.TrackerEventFunnelInstallGame();
        DradevoTracker.TrackerEventFunnelInitializeStart();
    }
}
