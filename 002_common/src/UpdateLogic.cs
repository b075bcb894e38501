/*
 * Drives the startup update screen of a Unity client: it picks the UI language, connects to the
 * Dradevo global server, asks the version server which build state applies, and then installs and
 * downloads asset bundles before switching to the login scene. Awake starts CheckLanguage and then
 * CheckUpdate, and CheckUpdate waits on the language flag before doing anything else. CheckUpdate
 * runs in two passes switched by _startPatch: the first gathers server settings, permissions,
 * version data, maintenance state, the bundled install and the patch list, and the second hands
 * over to ResourceManager.DownloadAndCache with progress coroutines. The coroutines and popup
 * buttons steer each other through shared flags and static ResourceManager state, and the button
 * handlers restart CheckUpdate after errors. Version data parsed by SetVersionInfo is stored on
 * GameGlobal.Instance(), and an intro movie loops on the patch panel while the download runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GodLib;
using Newtonsoft.Json;
using OBDAVIA;
using Welmeza;

public class UpdateLogic : MonoBehaviour
{
    public UILabel          _uiLabelVersion;        // 버전 숫자
    public UILabel          _updateStateLabel;
    /// <summary>
    /// Overall patch progress, copied from ResourceManager.GetPatchAchieveRate() in ShowPrograss,
    /// whose loop runs until this value reaches 1.
    /// </summary>
    public UIProgressBar    _updateProgressBar;
    /// <summary>
    /// Current-file progress from GetPatchAchieveRateCur(); it is reset to 0 when the overall bar
    /// finishes or loading begins.
    /// </summary>
    public UIProgressBar    _updateProgressBarCur;
    public UITexture        _uiTextureBG;           // 타이틀 이미지

    public GameObject _goUpdateClient;      // 앱의 업데이트가 필요
    public GameObject _goState;             // 점검

    public GameObject _goWifi;
    public GameObject _goNetwork;           // 다운로드 받는 중 에러
    /// <summary>
    /// Found in Awake under _goNetwork; each error path writes util.GetLastError() here before it
    /// shows the network popup.
    /// </summary>
    private UILabel _uiLabelErrorNo;        // 에러 코드

    public GameObject _goPatch;             // 패치 중 
    public GameObject _goPatchImg;
    public GameObject _goBtnChangeScene;    // 버튼 - 게임진입
    public GameObject _goCenter;

    public GameObject _goReInstall;         // 재설치 팝업
    public GameObject _goLoginGuide;
    /// <summary>
    /// Looked up by path in Awake; Co_UpdateProgressBar shows it after patching only when the intro
    /// movie was started.
    /// </summary>
    private GameObject _goBtnSkip;

    /// <summary>
    /// Set once MovieStart begins playback and not cleared here; Co_UpdateProgressBar reads it to
    /// choose between showing the skip button and changing scene at once.
    /// </summary>
    private bool _movieStarted;
    /// <summary>
    /// Limits the patch sprite shrink in MovieStart to one time, because MovieStart runs again each
    /// time the movie finishes; without it the width would lose a tenth on every loop.
    /// </summary>
    private bool _patchResized = false;

    /// <summary>
    /// Counts consecutive patch-list failures in CheckUpdate; it is reset to 0 only when the fifth
    /// failure shows the network popup.
    /// </summary>
    private int _patchErrorCount = 0;

    private UpdateTipPage _updateTipPage;

    // 언어 선택 관련
    private GameObject[] _goNoneSelectLabel = new GameObject[5];
    /// <summary>
    /// This array and _goNoneSelectLabel are indexed by (int)ResourceManager.LANGUAGE_TYPE, so the
    /// five values used as indices must stay below 5. InitSelectLanguageUI must fill every slot,
    /// because the reset loops call SetActive on each element.
    /// </summary>
    private GameObject[] _goLangBtn = new GameObject[5];
    /// <summary>
    /// True while the language popup is open; CheckLanguage and CheckUpdate both spin on it, so
    /// CheckUpdate does no network work until OnLanguageButton_OK clears it.
    /// </summary>
    private bool _isWaitCheckLanguage = false;
    /// <summary>
    /// Holds the raw device or saved code at first, then the short code ("ko", "jp", "cs", "ct", or
    /// anything else for English) once InitLanguageType normalises it.
    /// </summary>
    private string _strSelectLanguage = string.Empty;


    /// <summary>
    /// Retries made by ApplicationVersionCheck; it gives up at 5, so a failing server is tried six
    /// times in all before the urgent-notice path.
    /// </summary>
    int _nCountVersion = 0;

    /// <summary>
    /// Selects which half of CheckUpdate runs: true for the checks, false for the download. The
    /// first half sets it false and restarts CheckUpdate, and the download half sets it back to
    /// true, so a later restart from BtnOK_Network begins with the checks again.
    /// </summary>
    bool _startPatch = true;
    /// <summary>
    /// Set true by SetVersionInfo after a full parse, or by CheckUpdate when
    /// BuildSetting._isVersion is false. CheckUpdate waits on it, ApplicationVersionCheck uses it
    /// to judge success, and BtnOK_State quits while it is still false.
    /// </summary>
    bool _waitVersion = false;
    /// <summary>
    /// Set true in CheckUpdate when patch_State is 1, and cleared only by CheckByPassIP on a
    /// non-zero reply, which releases CheckUpdate's wait.
    /// </summary>
    bool _waitVersionByPass = true;
    /// <summary>
    /// Set by SetVersionInfo when the server's client version is higher than this build;
    /// CheckUpdate then shows _goUpdateClient and stops.
    /// </summary>
    bool _waitNewClientUpdate = false;

    /// <summary>
    /// Resets the shared patch flags and the one-shot PlayerPrefs keys, picks a default graphics
    /// setting from the Android API level, writes the version label, and starts CheckLanguage
    /// before CheckUpdate. The order matters: StartCoroutine runs CheckLanguage up to its first
    /// yield, so _isWaitCheckLanguage is already set when CheckUpdate first reads it.
    /// </summary>
    void Awake()
    {
        if (_goNetwork != null)
            _uiLabelErrorNo = util.GetComponent<UILabel>(_goNetwork, "set_nick/Label");

        _goBtnSkip = util.Find(gameObject,"Camera/Panel/Anchor - ButtomRight/btn_skip");

        // Unity's Caching.compressionEnabled = false stores downloaded asset bundles in the cache
        // uncompressed.
        Caching.compressionEnabled = false;
        
        ResourceManager.SetSeasonalTexture(_uiTextureBG);

        // These ResourceManager fields are static and keep their values across scene loads, so
        // they are cleared here before CheckUpdate reads them.
        ResourceManager._waitPatchList = false;
        ResourceManager._showWifi_UpdatePatch = false;
        _updateStateLabel.text = " ";

        GameGlobal.Instance().SetActiveUICameraInput(true);

        if (PlayerPrefs.HasKey("CHECK_BUNDLE_VERSION"))    // 데이터 복사 실패로 로비에서 리셋하는 상황 체크
            PlayerPrefs.DeleteKey("CHECK_BUNDLE_VERSION");

        if(PlayerPrefs.HasKey("FAST_CONTINUE_GAME"))       // 버튼 이어하기에 다운로드 체크를 없애기 위한 처리
            PlayerPrefs.DeleteKey("FAST_CONTINUE_GAME");

        // 그래픽옵션 default on, off를 default android version에 따라 설정
        bool activeGraphicOption = false;
        bool activeGraphicOption2 = false;
        int androidVersion = 0;
        // Takes the two characters after the first '-' of SystemInfo.operatingSystem; for a string
        // containing "API-26" this gives "26". With no '-', IndexOf returns -1 and the first two
        // characters are used, and if they fail TryParse, androidVersion stays 0.
        string os = SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.IndexOf('-') + 1, 2);
        MLog.Log("[Android Version] " + os);
        int.TryParse(os, out androidVersion); // Android Version
        if (androidVersion < 20)
            activeGraphicOption = true;
        
        if (androidVersion >= 26)
            activeGraphicOption2 = true;
        
        // GRAPHIC_HIGH is written only when no value exists yet, so a saved choice is kept. A
        // level below 20 (including an unparsed 0) stores -1, a level of 26 or above stores 1, and
        // levels 20 to 25 leave it unset.
        if (activeGraphicOption && !PlayerPrefs.HasKey("GRAPHIC_HIGH"))
            PlayerPrefs.SetInt("GRAPHIC_HIGH", -1);

        if (activeGraphicOption2 && !PlayerPrefs.HasKey("GRAPHIC_HIGH"))
            PlayerPrefs.SetInt("GRAPHIC_HIGH", 1);

        // The first label uses build numbers only; SetVersionInfo later rewrites it with the patch
        // version for non-REVIEW types. For example, build 1.2.3 on a LIVE, non-QA server shows
        // "[LIVE] Ver 1.2.3", while REVIEW shows "Ver 1.2.3" with no bracket.
        if (BuildSetting._isChina)
        {
            if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW)
            {
                _uiLabelVersion.text = string.Format("版本 {0}.{1}.{2}", BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
            }
            else
            {
                if(WebDefineURL.IsVersionServerQA)
                    _uiLabelVersion.text = string.Format("[{0}] 版本 {1}.{2}.{3}_QA", 
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
                else
                    _uiLabelVersion.text = string.Format("[{0}] 版本 {1}.{2}.{3}", 
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
            }
        }
        else
        {
            if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW)
            {
                _uiLabelVersion.text = string.Format("Ver {0}.{1}.{2}", BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
            }
            else
            {
                if(WebDefineURL.IsVersionServerQA)
                    _uiLabelVersion.text = string.Format("[{0}] Ver {1}.{2}.{3}_QA", 
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
                else
                    _uiLabelVersion.text = string.Format("[{0}] Ver {1}.{2}.{3}", 
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, BuildSetting.RevisionNum);
            }
        }

        StartCoroutine("CheckLanguage");
        
        _updateTipPage = util.GetComponent<UpdateTipPage>(gameObject, "Camera/Panel/Anchor/Update/img_panel");

        util.Unused(_updateTipPage);

        StartCoroutine("CheckUpdate");
    }


    /// <summary>
    /// Decides the language code. China builds use "zh"; other builds use the saved LOCAL_LANGUAGE
    /// key when present, and otherwise the device language plus a popup. The code is applied
    /// through InitLanguageType twice, once before the popup and once after the choice, and the
    /// voice preference is read last.
    /// </summary>
    IEnumerator CheckLanguage()
    {
        if (!BuildSetting._isChina)
        { 
            if (PlayerPrefs.HasKey("LOCAL_LANGUAGE"))
                _strSelectLanguage = PlayerPrefs.GetString("LOCAL_LANGUAGE");
            else
            {
                _isWaitCheckLanguage = true;
                _strSelectLanguage = DradevoController.instance.GetCurrentLanguage();
                // With no saved language, a GetMCC() value of "510" replaces the device language
                // with "id". InitLanguageType matches none of its codes to "id", so it becomes
                // LT_ENGLISH.
                if (DradevoController.instance.GetMCC() == "510")
                    _strSelectLanguage = "id";
            }
        }
        else
        {
            _strSelectLanguage = "zh";
        }

        // This first call makes ResourceManager.LangType and the data from LoadDataFirst match the
        // detected language while the popup is up.
        InitLanguageType();

        GameObject goLangPopup = util.Find(gameObject, "Camera/Panel/Anchor/POPUP_LANGUAGE");
        if (_isWaitCheckLanguage)
        {
            // Without the popup object the wait flag is cleared, so neither this coroutine nor
            // CheckUpdate blocks and the detected language is kept.
            if (goLangPopup != null)
            {
                goLangPopup.SetActive(true);
                InitSelectLanguageUI(goLangPopup);
            }
            else
                _isWaitCheckLanguage = false;
        }

        while (_isWaitCheckLanguage)
            yield return null;

        if(goLangPopup != null)
            goLangPopup.SetActive(false);
            
        // 선택된 언어에 따라 문구 처리
        MLog.Log("language: " + _strSelectLanguage);
        // Applies the choice after OK is pressed. A code that is already normalised maps to
        // itself, so an unchanged choice gives the same LangType again.
        InitLanguageType();

        // Any non-zero SELECT_VOICE_TYPE turns on UseJapaneseVoice; a missing key counts as 0.
        ResourceManager.UseJapaneseVoice = (PlayerPrefs.GetInt("SELECT_VOICE_TYPE", 0) == 0) ? false : true;
    }

    /// <summary>
    /// Normalises _strSelectLanguage in place, maps it to ResourceManager.LangType, then loads data
    /// for it. For example, "kr" becomes "ko", "ja" becomes "jp", "zh-Hans" becomes "cs",
    /// "zh-Hant-TW" becomes "ct" through the Contains branch, and "zh-HK" becomes "ct" by its
    /// fallback. Codes such as "en" or "id" fall to LT_ENGLISH while the string itself stays
    /// unchanged.
    /// </summary>
    void InitLanguageType()
    {
        if (_strSelectLanguage == "kr")
            _strSelectLanguage = "ko";
        else if (_strSelectLanguage == "ja")
            _strSelectLanguage = "jp";
        else if (_strSelectLanguage == "zt")
            _strSelectLanguage = "ct";
        else if (_strSelectLanguage == "zh-Hant")
            _strSelectLanguage = "ct";
        else if (_strSelectLanguage == "zh")
            _strSelectLanguage = "cs";
        else if (_strSelectLanguage == "zh-Hans")
            _strSelectLanguage = "cs";
        else if (_strSelectLanguage.Contains("zh"))
        {
            // Reached only for other strings containing "zh": "Hans" gives "cs", while "Hant" and
            // every other variant give "ct".
            if (_strSelectLanguage.Contains("Hans"))
                _strSelectLanguage = "cs";
            else if (_strSelectLanguage.Contains("Hant"))
                _strSelectLanguage = "ct";
            else
                _strSelectLanguage = "ct";
        }

        if (_strSelectLanguage == "ko")
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_KOREAN;
        else if (_strSelectLanguage == "jp")
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_JAPANESE;
        else if (_strSelectLanguage == "cs")
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_CHINESE;
        else if (_strSelectLanguage == "ct")
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_TAIWAN;
        else
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_ENGLISH;

        // Runs on every call, and CheckLanguage calls this method twice, so LoadDataFirst runs
        // twice per startup.
        ResourceManager.LoadDataFirst();
    }

    /// <summary>
    /// Wires the popup buttons and records each button's plain label and its "select" highlight by
    /// language index. It then shows only the highlight for the current code, and any code other
    /// than ko, jp, cs or ct highlights English.
    /// </summary>
    void InitSelectLanguageUI(GameObject goLangPopup)
    {
        UIEventListener.Get(util.Find(goLangPopup, "btn_ok")).onClick = OnLanguageButton_OK;

        UIEventListener.Get(util.Find(goLangPopup, "panel/Grid/btn_eng")).onClick = OnLanguageSelect;
        UIEventListener.Get(util.Find(goLangPopup, "panel/Grid/btn_jp")).onClick = OnLanguageSelect;
        UIEventListener.Get(util.Find(goLangPopup, "panel/Grid/btn_kor")).onClick = OnLanguageSelect;
        UIEventListener.Get(util.Find(goLangPopup, "panel/Grid/btn_ch1")).onClick = OnLanguageSelect;
        UIEventListener.Get(util.Find(goLangPopup, "panel/Grid/btn_ch2")).onClick = OnLanguageSelect;

        util.GetComponent<UILabel>(goLangPopup, "btn_ok/label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_eng/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_jp/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_kor/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_ch1/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_ch2/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_eng/select/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_jp/select/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_kor/select/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_ch1/select/Label").UseArial = true;
        util.GetComponent<UILabel>(goLangPopup, "panel/Grid/btn_ch2/select/Label").UseArial = true;

        _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH] = util.Find(goLangPopup, "panel/Grid/btn_eng/Label");
        _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE] = util.Find(goLangPopup, "panel/Grid/btn_jp/Label");
        _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN] = util.Find(goLangPopup, "panel/Grid/btn_kor/Label");
        _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE] = util.Find(goLangPopup, "panel/Grid/btn_ch1/Label");
        _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN] = util.Find(goLangPopup, "panel/Grid/btn_ch2/Label");
        
        _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH] = util.Find(goLangPopup, "panel/Grid/btn_eng/select");
        _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE] = util.Find(goLangPopup, "panel/Grid/btn_jp/select");
        _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN] = util.Find(goLangPopup, "panel/Grid/btn_kor/select");
        _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE] = util.Find(goLangPopup, "panel/Grid/btn_ch1/select");
        _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN] = util.Find(goLangPopup, "panel/Grid/btn_ch2/select");

        // Resets every button to its unselected look before the one for the current code is turned
        // on.
        foreach (GameObject _go in _goNoneSelectLabel)
            _go.SetActive(true);
        foreach (GameObject _go in _goLangBtn)
            _go.SetActive(false);

        if (_strSelectLanguage == "ko")
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN].SetActive(false);
        }
        else if (_strSelectLanguage == "jp")
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE].SetActive(false);
        }
        else if (_strSelectLanguage == "cs")
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE].SetActive(false);
        }
        else if (_strSelectLanguage == "ct")
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN].SetActive(false);
        }
        else
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH].SetActive(false);
        }
    }

    /// <summary>
    /// Only releases the wait. The language was already stored by OnLanguageSelect, or it stays the
    /// detected one if no button was pressed.
    /// </summary>
    void OnLanguageButton_OK(GameObject btnObj)
    {
        _isWaitCheckLanguage = false;
    }

    /// <summary>
    /// Moves the highlight to the pressed button, matched by its GameObject name, and stores the
    /// short code already in normalised form. A name that matches no branch leaves every button
    /// unselected and keeps the previous code.
    /// </summary>
    void OnLanguageSelect(GameObject btnObj)
    {
        foreach (GameObject _go in _goNoneSelectLabel)
            _go.SetActive(true);
        foreach (GameObject _go in _goLangBtn)
            _go.SetActive(false);

        if (btnObj.name.Equals("btn_eng"))
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_ENGLISH].SetActive(false);
            _strSelectLanguage = "en";
        }
        else if (btnObj.name.Equals("btn_jp"))
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_JAPANESE].SetActive(false);
            _strSelectLanguage = "jp";
        }
        else if (btnObj.name.Equals("btn_kor"))
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_KOREAN].SetActive(false);
            _strSelectLanguage = "ko";
        }
        else if (btnObj.name.Equals("btn_ch1"))
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE].SetActive(false);
            _strSelectLanguage = "cs";
        }
        else if (btnObj.name.Equals("btn_ch2"))
        {
            _goLangBtn[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN].SetActive(true);
            _goNoneSelectLabel[(int)ResourceManager.LANGUAGE_TYPE.LT_TAIWAN].SetActive(false);
            _strSelectLanguage = "ct";
        }
    }

    // 로그인 가이드 안드로이드 6.0 미만에서는 체크하지 않는다.
    IEnumerator ShowLoginGuide()
    {
        // Reads Build.VERSION.SDK_INT through JNI and ends for levels below 23. Otherwise it
        // clears any SHOW_LOGIN_GUIDE value other than 1, then shows the guide popup each frame
        // while the key is missing, and ends once the key holds 1.
        using (AndroidJavaClass clsVersion = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            int ver = clsVersion.GetStatic<int>("SDK_INT");

            if (ver < 23)
            {
                yield break;
            }
        }

        if (PlayerPrefs.GetInt("SHOW_LOGIN_GUIDE", -1) != 1)
        {
            PlayerPrefs.DeleteKey("SHOW_LOGIN_GUIDE");
        }

        while (true)
        {
            // -1 means the key is absent, and Show() is called again on every frame until the key
            // becomes 1; any other value just waits.
            int guideCheck = PlayerPrefs.GetInt("SHOW_LOGIN_GUIDE", -1);
            if (guideCheck == -1)
            {
                NGUITools.SetActive(_goLoginGuide, true);

                POPUP_login_guide_popup guide = util.GetOrAddComponent<POPUP_login_guide_popup>(_goLoginGuide);
                
                if(guide != null)
                    guide.Show();
            }
            else if (guideCheck == 1)
            {
                // 체크 완료됬으니 루프를 종료한다.
                yield break;
            }

            // 패치 완료되고 로그인 전 까지 기다린다.
            yield return null;
        }
    }

    /// <summary>
    /// Runs in two passes keyed by _startPatch. The first pass can end early and leave a popup, on
    /// connection failure, an outdated client, a patch-list failure or a Wi-Fi prompt, and those
    /// popups' buttons restart it. On success it sets _startPatch false and restarts itself, and
    /// that second pass stops this component's other coroutines and starts the download with its
    /// progress coroutines.
    /// </summary>
    IEnumerator CheckUpdate()
    {
        // Blocks until the language popup is closed, so SetGameLanguage below receives the final
        // LangType.
        while(_isWaitCheckLanguage)
            yield return null;

        if (_startPatch)
        {
            _waitVersion = false;
            _waitNewClientUpdate = false;

            ResourceManager._waitPatchList = false;

            // Global connection
            Welmeza.DradevoSettings.LogLevel logLevel = DradevoSettings.LogLevel.ALL;

            // The QA or LIVE choice also sets the log level, ALL for QA and BASIC for live; both
            // branches overwrite the initial values.
            string branchServerURL = WebDefineURL.DradevoBranchServer_LIVE;
            MLog.Log("WebDefineURL.IsVersionServerQA : " + WebDefineURL.IsVersionServerQA); 
            if (WebDefineURL.IsVersionServerQA == true)
            {
                branchServerURL = WebDefineURL.DradevoBranchServer_QA;
                logLevel = DradevoSettings.LogLevel.ALL;
            }
            else
            {
                branchServerURL = WebDefineURL.DradevoBranchServer_LIVE;
                logLevel = DradevoSettings.LogLevel.BASIC;
            }

            _updateStateLabel.text = StringManager.Instance().GetString("update0");

            DradevoController.instance.SetDradevoGlobalInfoSdkConfig(branchServerURL, logLevel);
            DradevoController.instance.SetDradevoAuthType();
            
            MLog.Log("[Dradevo] Global Connect Start...");
            // Waits for the Dradevo connect to finish; success is then judged only by
            // Server.isSetting, not by this flag.
            while (DradevoController.instance.globalServerConnecting == true)
                yield return null;

            // On failure the coroutine ends with the network popup. BtnOK_Network restarts
            // CheckUpdate, and because _startPatch is still true, the whole check sequence runs
            // again.
            if (Welmeza.DradevoInfoSettings.Instance.Server.isSetting == false)
            {
                MLog.Log("[Dradevo] Global Connect Failed...");
                _uiLabelErrorNo.text = util.GetLastError();
                NGUITools.SetActive(_goNetwork, true);
                yield break;
            }

            // 언어셋팅
            DradevoController.instance.SetGameLanguage(ResourceManager.LangType);

            // 중국은 androidPermission에 대한 처리가 없다.
            if (BuildSetting._isChina == false)
            {
                // Blocks until the permission flag is set, with no timeout.
                DradevoController.instance.ProcessPermission();     // 권한 시스템 추가
                while (!DradevoController.instance._isAllowedPermission)
                    yield return null;
            }

            _updateStateLabel.text = StringManager.Instance().GetString("update1");

            // Builds without BuildSetting._isVersion skip the version server, so patch_State and
            // the patch URLs keep whatever values GameGlobal already holds.
            if (BuildSetting._isVersion == false)     // 버전정보 얻기
                _waitVersion = true;

            if (!_waitVersion)
            {
                // Started by name so it can restart itself for retries. On final failure it stops
                // CheckUpdate with StopCoroutine("CheckUpdate"), which works only because
                // CheckUpdate is also started by name.
                StartCoroutine("ApplicationVersionCheck");
                while (!_waitVersion)
                {
                    yield return null;
                }

                // SetVersionInfo can call SetDradevoGlobalInfoSdkConfig again for review builds,
                // so this waits for that connection too before going on.
                while (DradevoController.instance.globalServerConnecting == true)
                    yield return null;
            }

            // 업데이트 시작 5단계
            GODPluginHelper.SendEvent_BeforUpdate();


            // 약식점검인 상태
            if (GameGlobal.Instance().patch_State == 1)
            {
                // State 1 from the version server shows the _goState popup. BtnOK_State then
                // starts CheckByPassIP, which either clears this flag or quits the app.
                _waitVersionByPass = true;
                NGUITools.SetActive(_goState, true);

                while (_waitVersionByPass)
                {
                    yield return null;
                }
            }

            // 자신의 버전이 낮으면 업데이트를 권유
            if (_waitNewClientUpdate == true)
            {
                // SetVersionInfo stored the store links, and NewClient opens them. The coroutine
                // ends here, so no patching runs on an outdated client.
                NGUITools.SetActive(_goUpdateClient, true);
                MLog.Log("New Client");
                yield break;
            }
            
            // Copies bundles shipped with the app into the cache first. The loop treats
            // _waitPatchList turning true as the end of CheckInstallFileList, so the flag is
            // reused here and reset afterwards.
            if (BuildSetting._useStreamingBundle == true)
            {
                MLog.Log("Check StreamingBundle - Start");
                ResourceManager._isInstalFinished = false;
                StartCoroutine(ResourceManager.CheckInstallFileList());

                while (ResourceManager._waitPatchList == false)
                    yield return null;

                MLog.Log("Check StreamingBundle - Check InstallVersion");
                // Installs only when the LAST_VERSION in PlayerPrefs (0 if missing) is lower than
                // the shipped install version. For example, a saved 3 with a shipped 4 installs,
                // and a saved 4 skips.
                if (PlayerPrefs.GetInt("LAST_VERSION", 0) < ResourceManager.GetInstallVersion())
                {
                    _updateStateLabel.text = "Install";

                    NGUITools.SetActive(_goPatch, true);
                    StartCoroutine(MovieStart());
                    StartCoroutine(ResourceManager.InstallToCache());

                    StartCoroutine("ShowPrograss");
                    // UpdateProgressbar refreshes the label once per frame while ShowPrograss
                    // moves the bars.
                    while (ResourceManager._isInstalFinished == false)
                    {
                        yield return null;
                        UpdateProgressbar();
                    }

                    // Both branches clear _waitPatchList, so the patch-list request below still
                    // runs after the install check.
                    ResourceManager._waitPatchList = false;
                }
                else
                {
                    ResourceManager._isInstalFinished = true;
                    ResourceManager._waitPatchList = false;
                }

                MLog.Log("Check StreamingBundle - End");
            }

            _updateStateLabel.text = StringManager.Instance().GetString("update2");

            // 업데이트 정보가 있는 패킷 받기
            if (ResourceManager._waitPatchList == false)
            {
                // Each error sets _waitPatchError. The loop clears it and restarts CheckPatchList
                // up to four times, and the fifth error shows the network popup and ends the
                // coroutine.
                StartCoroutine(ResourceManager.CheckPatchList());
                while (ResourceManager._waitPatchList == false)
                {
                    yield return null;

                    if (ResourceManager._waitPatchError == true)
                    {
                        ResourceManager._waitPatchError = false;
                        _patchErrorCount++;
                        if (_patchErrorCount < 5)
                        {
                            StartCoroutine(ResourceManager.CheckPatchList());
                        }
                        else
                        {
                            _uiLabelErrorNo.text = util.GetLastError();
                            NGUITools.SetActive(_goNetwork, true);
                            _patchErrorCount = 0;
                            yield break;
                        }
                    }
                }
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
            }

            // 패치 대상을 받은 이후 만약 보여주어야 하는 경우라면...
            if (ResourceManager._showWifi_UpdatePatch && 0 < ResourceManager._updateSize)
            {
                // Shown only when ResourceManager asks for a Wi-Fi prompt and the update size is
                // above 0; BtnOK_CheckWifi resumes directly in the download pass.
                NGUITools.SetActive(_goWifi, true);
                yield break;
            }

            _startPatch = false;
            // The restart reaches the else branch at once, because the language flag is already
            // false and nothing yields before it.
            StartCoroutine("CheckUpdate");
            
        }else
        {
            // Stops every coroutine this component started, including the first pass and any
            // install-phase ShowPrograss or MovieStart; coroutines run on GameGlobal are not
            // affected.
            StopAllCoroutines();
            StartCoroutine(ResourceManager.DownloadAndCache());
            StartCoroutine(Co_UpdateProgressBar());
            StartCoroutine("ShowPrograss");
            // Re-arms the check sequence in case BtnOK_Network restarts CheckUpdate after a
            // download failure.
            _startPatch = true;
        }
    }

    /// <summary>
    /// Sets the status label from ResourceManager.DownloadState. The progress states pass a whole
    /// percentage as the format argument, and states not listed leave the text unchanged.
    /// </summary>
    void UpdateProgressbar()
    {
        // Truncates the rate to a percentage, so 0.456 gives 45.
        int readyByte = (int)(ResourceManager.GetPatchAchieveRate() * 100);

        // 패치 리스트 받는 중
        if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.CHECK_FILE)
        {
            _updateStateLabel.text = StringManager.Instance().GetString("update2");
        }
        // 패치 파일 파일 시스템에 설치하는 중
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.INSTALL_FILE)
        {
            _updateStateLabel.text = string.Format(StringManager.Instance().GetString("update3"), readyByte);
        }
        // 랭기지팩 파일 파일 시스템에 설치하는 중
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.INSTALL_LANGUAGE_PACK)
        {
            _updateStateLabel.text = string.Format(StringManager.Instance().GetString("update4"), readyByte);
        }
        // 패치 파일 파일 다운로드 중
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.DOWNLOAD)
        {
            _updateStateLabel.text = string.Format(StringManager.Instance().GetString("update5"), readyByte);
        }
        // 랭기지팩 파일 다운로드 중
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.DOWNLOAD_LANGUAGE_PACK)
        {
            _updateStateLabel.text = string.Format(StringManager.Instance().GetString("update6"), readyByte);
        }
        // 로딩 중
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.LOADING)
        {
            _updateStateLabel.text = string.Format(StringManager.Instance().GetString("update7"), readyByte);
        }
        // 모두 완료 - 잠시 대기
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.FINISH)
        {
            _updateStateLabel.text = StringManager.Instance().GetString("update9");
        }
        // 에러 발생
        else if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.FAILED)
        {
            _updateStateLabel.text = StringManager.Instance().GetString("update8");
        }
    }

    /// <summary>
    /// Zeroes both bars and ends with the network popup if the download has already failed;
    /// otherwise it copies the rates into the bars each frame until FINISH with a full rate. If the
    /// bar reaches 1 from the rate alone, the loop exits and the coroutine starts itself again,
    /// resetting both bars to 0.
    /// </summary>
    IEnumerator ShowPrograss()
    {
        _updateProgressBar.value = 0;
        _updateProgressBarCur.value = 0;

        if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.FAILED)
        {
            // Resetting to NONE means a ShowPrograss started after BtnOK_Network does not see the
            // old failure at once.
            ResourceManager.DownloadState = ResourceManager.DOWNLOAD_STATE.NONE;
            _uiLabelErrorNo.text = util.GetLastError();
            NGUITools.SetActive(_goNetwork, true);
            // Stops every ShowPrograss started by name, so no other instance keeps updating the
            // bars behind the popup.
            StopCoroutine("ShowPrograss");
            yield break;
        }

        // A rate above 1 is not shown; the bars stay at 0 until it drops to 1 or below.
        while (ResourceManager.GetPatchAchieveRate() > 1)
            yield return null;

        while (_updateProgressBar.value < 1)
        {
            if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.FAILED)
            {
                _updateProgressBar.value = 0;
                ResourceManager.DownloadState = ResourceManager.DOWNLOAD_STATE.NONE;
                _uiLabelErrorNo.text = util.GetLastError();
                NGUITools.SetActive(_goNetwork, true);
                StopCoroutine("ShowPrograss");
                yield break;
            }

            if (ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.FINISH && ResourceManager.GetPatchAchieveRate() >= 1)
            {
                _updateProgressBar.value = 1;
                _updateProgressBarCur.value = 0;
                yield break;
            }

            // While the rate reads 0, the bars keep their previous values.
            if ( 0 < ResourceManager.GetPatchAchieveRate() ) {
                _updateProgressBar.value = ResourceManager.GetPatchAchieveRate();
                _updateProgressBarCur.value = ResourceManager.GetPatchAchieveRateCur();
            }

            yield return null;
            
            // During LOADING the current-file bar is cleared, and the coroutine ends as soon as
            // the overall bar is exactly 1.
            if(ResourceManager.DownloadState == ResourceManager.DOWNLOAD_STATE.LOADING) {
                _updateProgressBar.value = ResourceManager.GetPatchAchieveRate();
                _updateProgressBarCur.value = 0;
                if(_updateProgressBar.value == 1f)
                    yield break;
            }
        }

        StartCoroutine("ShowPrograss");
    }

    /// <summary>
    /// Refreshes the label each frame until ResourceManager.IsReady(), and once more for the final
    /// state. After 0.1 s it reports the end of the update, then shows the skip button if the intro
    /// movie was started, or goes straight to the login scene if not.
    /// </summary>
    IEnumerator Co_UpdateProgressBar()
    {
        while(!ResourceManager.IsReady())
        {
            UpdateProgressbar();
            yield return null;
        }

        // 패치 완료 시점
        UpdateProgressbar();

        yield return new WaitForSeconds(0.1f);

        GODPluginHelper.SendEvent_AfterUpdate();

        if (_movieStarted)
            _goBtnSkip.SetActive(true);
        else
            Btn_ChangeScene(null);
    }

    /// <summary>
    /// POSTs the device id as JSON to the version server and hands the reply to SetVersionInfo. An
    /// attempt fails on a WWW error, a stall, a thrown parse exception, or a parse that leaves
    /// _waitVersion false. It restarts itself five times, then records
    /// CL_GET_VERSION_SERVER_INFO_FAIL, stops CheckUpdate and falls back to the urgent notice.
    /// </summary>
    IEnumerator ApplicationVersionCheck()
    {
        yield return null;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        string device_id = string.Empty;
        device_id = DradevoController.instance.GetDeviceId();

        DeviceID did = new DeviceID(device_id);
        byte[] formData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(did));

        // Passing body bytes makes WWW send a POST with the given Content-Type header.
        WWW www = new WWW(WebDefineURL.VersionServerURL, formData, headers);
       
        bool bWaitCheckTime = false;
        long StartTime = DateTime.Now.Ticks;
        // Polls every 0.2 s. Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds. The
        // request is abandoned only after 15 s with progress still below float.Epsilon, so a slow
        // transfer that has started keeps running.
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return new WaitForSeconds(0.2f);
            long timeGap = (DateTime.Now.Ticks - StartTime) / 10000000;

            if (15 <= timeGap && System.Single.Epsilon > www.progress)
            {
                bWaitCheckTime = true;
                break;
            }
        }

        bool bVersionSet = false;
        // A WWW error or the stall flag skips parsing; bVersionSet then stays false and the retry
        // path runs.
        if (null == www.error && false == bWaitCheckTime)
        {
            try
            {
                SetVersionInfo(www.text);
            }
            catch (Exception e)
            {
                MLog.Log("SetVersionInfo : " + e.Message);
            }
            // SetVersionInfo sets _waitVersion as its last step. An exception part-way through
            // leaves it false and counts as a failure, even though some GameGlobal fields may
            // already be written.
            bVersionSet = _waitVersion;
        }

        if (!bVersionSet)
        {
            if (_nCountVersion < 5)
            {
                _nCountVersion++;
                StartCoroutine("ApplicationVersionCheck");
            }
            else
            {
                util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_GET_VERSION_SERVER_INFO_FAIL);
                _nCountVersion = 0;

                // CheckUpdate is waiting on _waitVersion, which this path does not set; stopping
                // it by name leaves the network or state popup to decide what happens next.
                StopCoroutine("CheckUpdate");
                MLog.Log("check dradevo urgentNotice");

                DradevoController.instance.GetUrgentNotice();

                // Blocks until the Dradevo notice request finishes.
                while (DradevoController.instance.urgentNotice)
                    yield return null;

                MLog.Log(string.Format("get urgentNotice success({0})", Welmeza.DradevoNotice.Instance.urgentNotice != null));

                // 긴급공지 데이터가 없는 상황
                if (Welmeza.DradevoNotice.Instance.urgentNotice == null)
                {
                    // With no notice, the network popup is shown. Its button restarts CheckUpdate
                    // and so the whole version check, with the retry count already back at 0.
                    _uiLabelErrorNo.text = util.GetLastError();
                    NGUITools.SetActive(_goNetwork, true);
                    yield break;
                }
                else
                {
                    // When a notice exists, _goState is shown. BtnOK_State then quits, either
                    // because the notice's dradevoCheckFlag is 1 or because _waitVersion is still
                    // false.
                    NGUITools.SetActive(_goState, true);
                }
                
            }
        } 
    }
    /// <summary>
    /// Copies one environment block ("live" or "review") of the version reply into GameGlobal and
    /// sets TextureManager's image address. int.Parse on "state" and "patch_version" throws when
    /// they are missing or not numeric, and ApplicationVersionCheck catches that as a failed
    /// attempt.
    /// </summary>
    private void ParseVersionInfo(SimpleJSON.JSONNode child)
    {
        GameGlobal.Instance().patch_State = int.Parse(child["state"].Value);
        GameGlobal.Instance().patch_Version = int.Parse(child["patch_version"].Value);

        GameGlobal.Instance().patch_LoginUrl = child["login_url"].Value;
        GameGlobal.Instance().patch_FriendUrl = child["friend_url"].Value;
        GameGlobal.Instance().patch_GuildUrl = child["guild_url"].Value;
        GameGlobal.Instance().patch_ReportUrl = child["report_url"].Value;
        GameGlobal.Instance().patch_MissionUrl = child["mission_url"].Value;
        GameGlobal.Instance().patch_BillingUrl = child["billing_url"].Value;
        GameGlobal.Instance().patch_PromotionUrl = child["promotion_url"].Value;
        GameGlobal.Instance().patch_MiscUrl = child["misc_url"].Value;
        GameGlobal.Instance().patch_MiddleWareUrl = child["mw_url"].Value;
        GameGlobal.Instance().patch_SiegeUrl = child["sg_url"].Value;

        GameGlobal.Instance().patch_TutorialPass = child["tutorial_pass"].Value;
        GameGlobal.Instance().patch_string = child["patch_string"].Value;

        // review_hide is applied only when the node is present; otherwise patch_review_hide keeps
        // its earlier value.
        SimpleJSON.JSONNode jsonNode = child["review_hide"];
        TextureManager.instance._s3Address = child["display_image_url"].Value;

        if (jsonNode != null)
        {
            GameGlobal.Instance().patch_review_hide = (jsonNode.AsInt == 1) ? true : false;
        }
    }

    /// <summary>
    /// Decides from the reply's client_version whether this build is live, in review, or outdated,
    /// and stores URLs and flags on GameGlobal. Only major and minor are compared: a server equal
    /// to the build selects "live", a lower server selects "review", and a higher server asks for a
    /// client update. It ends by setting _waitVersion and rewriting the version label.
    /// </summary>
    void SetVersionInfo(string str)
    {
        // Defaults to live; only the lower-server branch turns it off, and a review state of 2
        // turns it back on.
        GameGlobal.Instance().isLive = true;
        
        string _tmpStr = str;
        // Text without "client_version" is treated as encoded and goes through decode_data before
        // parsing.
        if(!str.Contains("client_version"))
            _tmpStr = GameGlobal.Instance().decode_data(str);
        
        SimpleJSON.JSONNode _jsonNode = SimpleJSON.JSONNode.Parse(_tmpStr);
        // An empty or unparsable response leaves _waitVersion false. ApplicationVersionCheck then
        // retries, because no retry is triggered from here.
        if (_jsonNode.Count > 0)
        {
            // Only the first two dot-separated parts are used, so "1.5.3" compares as 1.5. A
            // version without a '.' makes newVersion[1] throw, and non-numeric parts make
            // ulong.Parse throw; ApplicationVersionCheck catches either one as a failed attempt.
            string[] newVersion = _jsonNode["client_version"].Value.Split('.');
            GameGlobal.Instance().patch_BundleUrl = _jsonNode["bundle_url"].Value;
            
            DradevoController.instance.WebViewURL = _jsonNode["webview_url"].Value;

            ulong uiMajorV = ulong.Parse(newVersion[0]);
            ulong uiMinorV = ulong.Parse(newVersion[1]);

            // CheckForceReview decides from the download_360_url field split on '.', and a forced
            // review lowers the server version by one step. For example, server "1.5" becomes 1.4,
            // so build 1.5 compares higher and reads "review". Server "2.0" becomes major 1 with
            // minor ulong.MaxValue, so build 2.0 reads "review", while any 1.x build sees a higher
            // server and is asked to update. Server "0.0" stays unchanged.
            bool isForceReview = GameGlobal.Instance().CheckForceReview(_jsonNode["download_360_url"].Value.Split('.'));
            if (isForceReview)
            {
                if (uiMinorV > 0)
                    --uiMinorV;
                else if (uiMajorV > 0)
                {
                    --uiMajorV;
                    uiMinorV = ulong.MaxValue;
                }
            }

            // When server and build match, a non-empty "live" block is parsed. An empty block
            // leaves the patch fields unchanged, while _waitVersion still becomes true below.
            if (uiMajorV == BuildSetting.MajorVersion && uiMinorV == BuildSetting.MinorVersion)
            {
                SimpleJSON.JSONNode child = _jsonNode["live"];
                if (child.Count > 0)
                {
                    ParseVersionInfo(child);
                }
            }
            else if (uiMajorV < BuildSetting.MajorVersion || (uiMajorV == BuildSetting.MajorVersion && uiMinorV < BuildSetting.MinorVersion))
            {
                // When the server is lower than the build, this is a review build, unless the
                // review block's state is 2, which switches back to live and parses the "live"
                // block instead.
                GameGlobal.Instance().isLive = false;
                SimpleJSON.JSONNode child = _jsonNode["review"];
                if (child.Count > 0)
                {
                    GameGlobal.Instance().patch_State = int.Parse(child["state"].Value);
                    if (GameGlobal.Instance().patch_State == 2)
                    {
                        GameGlobal.Instance().isLive = true;
                        child = _jsonNode["live"];
                    }
                    ParseVersionInfo(child);
                }
            }
            else
            {
                // When the server is higher, only the store URLs are kept and no environment block
                // is parsed; CheckUpdate then stops at the update popup.
                _waitNewClientUpdate = true;

                // Store 정보
                GameGlobal.Instance().patch_download_android_url = _jsonNode["download_android_url"].Value;
                GameGlobal.Instance().patch_download_mycard_url = _jsonNode["download_mycard_url"].Value;
                GameGlobal.Instance().patch_download_onestore_url = _jsonNode["download_onestore_url"].Value;
                GameGlobal.Instance().patch_download_ios_url = _jsonNode["download_ios_url"].Value;
                GameGlobal.Instance().patch_download_360_url = _jsonNode["download_360_url"].Value;
                GameGlobal.Instance().patch_download_uc_url = _jsonNode["download_uc_url"].Value;
                GameGlobal.Instance().patch_download_xiaomi_url = _jsonNode["download_xiaomi_url"].Value;
                GameGlobal.Instance().patch_download_wandouja_url = _jsonNode["download_wandouja_url"].Value;
                GameGlobal.Instance().patch_download_huawei_url = _jsonNode["download_huawei_url"].Value;
                GameGlobal.Instance().patch_download_baidu_url = _jsonNode["download_baidu_url"].Value;
                GameGlobal.Instance().patch_download_facebook_gameroom_url = _jsonNode["download_facebook_gameroom_url"].Value;

                // 중국
                GameGlobal.Instance().patch_download_china_android_url = _jsonNode["download_china_android_url"].Value;
                GameGlobal.Instance().patch_download_china_ios_url = _jsonNode["download_china_ios_url"].Value;
            }

            // Parsed on every branch, so a missing or non-numeric fullpatch_version also fails the
            // attempt.
            GameGlobal.Instance().patch_FullMinVersion = int.Parse(_jsonNode["fullpatch_version"].Value);

            // The server type is set only when no client update is pending. In review, every
            // "live" in the bundle URL is replaced with "qa", and Dradevo is pointed at the QA or
            // the review branch server, depending on BuildSetting._isQA.
            if (_waitNewClientUpdate == false)
            {
                if (GameGlobal.Instance().isLive)
                {
                    if (WebDefineURL.IsVersionServerQA == true)
                        GameGlobal.Instance()._versionServerType = GameGlobal.VersionServerType.QA;
                    else
                        GameGlobal.Instance()._versionServerType = GameGlobal.VersionServerType.LIVE;
                }
                else
                {
                    GameGlobal.Instance()._versionServerType = GameGlobal.VersionServerType.REVIEW;
                    GameGlobal.Instance().patch_BundleUrl = GameGlobal.Instance().patch_BundleUrl.Replace("live", "qa");

                    if (BuildSetting._isQA)
                        DradevoController.instance.SetDradevoGlobalInfoSdkConfig(WebDefineURL.DradevoBranchServer_QA, Welmeza.DradevoSettings.LogLevel.ALL);
                    else
                        DradevoController.instance.SetDradevoGlobalInfoSdkConfig(WebDefineURL.DradevoBranchServer_REVIEW, Welmeza.DradevoSettings.LogLevel.BASIC);
                }
            }

            // A changed title_image name is saved and, unless it is "none", downloaded from the
            // bundle URL with its "live" part (LIVE) or "qa" part (other types) replaced by
            // "title" and the name appended. The name is saved before the download starts. The
            // download runs on GameGlobal, so StopAllCoroutines in this component does not end it.
            SimpleJSON.JSONNode Image_Node = _jsonNode["title_image"];
            if (Image_Node != null)
            {
                string seasonalName = _jsonNode["title_image"].Value;
                string curSavedSeasonalName = PlayerPrefs.GetString(PlayerPrefsKey.SEASONAL_TITLE_NAME, "none");

                if (!curSavedSeasonalName.Equals(seasonalName))
                {
                    PlayerPrefs.SetString(PlayerPrefsKey.SEASONAL_TITLE_NAME, seasonalName);

                    if (!seasonalName.Equals("none"))
                    {
                        string titleImgURL = string.Empty;

                        if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.LIVE)
                            titleImgURL = GameGlobal.Instance().patch_BundleUrl.Replace("live", "title");
                        else
                            titleImgURL = GameGlobal.Instance().patch_BundleUrl.Replace("qa", "title");

                        GameGlobal.Instance().StartCoroutine(ResourceManager.SaveSeaonalTexture(string.Format("{0}{1}", titleImgURL, seasonalName), seasonalName));
                    }
                }
            }
            SimpleJSON.JSONNode show_log = _jsonNode["show_log"];
            if (show_log != null)
            {
                GameGlobal.Instance()._show_log = _jsonNode["show_log"].Value;
            }

            // Marks the parse complete; CheckUpdate and ApplicationVersionCheck both depend on
            // this flag.
            _waitVersion = true;
            string _strVersion = "Ver";
            if (BuildSetting._isChina)
                _strVersion = "版本";

            if (GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW)
            {
                if (WebDefineURL.IsVersionServerQA)
                    _uiLabelVersion.text = string.Format("[{0}] {5} {1}.{2}.{3}.{4}_QA",
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, GameGlobal.Instance().patch_Version, BuildSetting.RevisionNum, _strVersion);
                else
                    _uiLabelVersion.text = string.Format("[{0}] {5} {1}.{2}.{3}.{4}", 
                        GameGlobal.Instance()._versionServerType, BuildSetting.MajorVersion, BuildSetting.MinorVersion, GameGlobal.Instance().patch_Version, BuildSetting.RevisionNum, _strVersion);
            }
        }
    }

    /// <summary>
    /// Stops the intro movie before switching to the login scene, then reports the end of the
    /// update funnel. Co_UpdateProgressBar calls it when no movie was started, and
    /// ShowChangeSceneBtn registers it for the back button.
    /// </summary>
    public void Btn_ChangeScene(GameObject go)
    {
        StopMovie();

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOGIN, false, false, false);
        // Dradevo-Tracker. Update Funnel Initialize End-Point
        DradevoTracker.TrackerEventFunnelInitializeEnd();
    }

    /// <summary>
    /// Opens the store link saved by SetVersionInfo's outdated-client branch; China builds use the
    /// China Android link.
    /// </summary>
    public void NewClient()
    {
        if (BuildSetting._isChina)
        {
            // 중국 앱스토어 url
            Application.OpenURL(GameGlobal.Instance().patch_download_china_android_url);
        }
        else
        {
            Application.OpenURL(GameGlobal.Instance().patch_download_android_url);
            MLog.Log("New Client Downlaod Click");
        }
    }

    /// <summary>
    /// Shared retry for every network-popup path; _startPatch decides whether the checks or the
    /// download run again.
    /// </summary>
    public void BtnOK_Network()
    {
        NGUITools.SetActive(_goNetwork, false);
        StartCoroutine("CheckUpdate");
    }

    /// <summary>
    /// Handles both uses of _goState, maintenance (patch_State 1) and the urgent notice. A notice
    /// with dradevoCheckFlag 1 quits. Otherwise a parsed version reply means maintenance, which
    /// CheckByPassIP checks, and no reply quits.
    /// </summary>
    public void BtnOK_State()
    {
        NGUITools.SetActive(_goState, false);

        if (Welmeza.DradevoNotice.Instance.urgentNotice != null)
        {
            if (Welmeza.DradevoNotice.Instance.urgentNotice.dradevoCheckFlag == 1)
                Application.Quit();
        }

        if (_waitVersion)
        {
            StartCoroutine(CheckByPassIP());
        }
        else
        {
            Application.Quit();

        }
    }

    /// <summary>
    /// Asks the server whether this client may pass maintenance. A reply that parses to a non-zero
    /// integer clears _waitVersionByPass and lets CheckUpdate continue. Zero, unparsable text, an
    /// error, or a 15-second stall with no progress calls Application.Quit.
    /// </summary>
    IEnumerator CheckByPassIP()
    {
        string CHECK_PATH = "/CheckByPassIP";
        string url = WebDefineURL.URL_VersionServer + CHECK_PATH;
        // The request goes to the game_cdn address from Dradevo's server settings with
        // /CheckByPassIP appended.
        url = Welmeza.DradevoInfoSettings.Instance.Server.game_cdn + CHECK_PATH;

        WWW www = new WWW(url);

        bool bWaitCheckTime = false;
        long StartTime = DateTime.Now.Ticks;
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return new WaitForSeconds(0.2f);
            long timeGap = (DateTime.Now.Ticks - StartTime) / 10000000;
            if (15 <= timeGap && System.Single.Epsilon > www.progress)
            {
                bWaitCheckTime = true;
                break;
            }
        }

        if (www.error == null && false == bWaitCheckTime)
        {
            int iByPass = 0;
            // TryParse leaves iByPass at 0 for text that is not an integer, so such a reply is
            // handled like a refusal.
            int.TryParse(www.text, out iByPass);
            if (iByPass == 0)
            {
                Application.Quit();
            }

            _waitVersionByPass = false;
        }
        else
        {
            Application.Quit();
        }
    }

    public void BtnOK_CheckWifi()
    {
        // With _startPatch false, the restarted CheckUpdate goes straight to the download pass.
        _startPatch = false;
        NGUITools.SetActive(_goWifi, false);
        // CheckUpdate reaches StopAllCoroutines synchronously inside this call, so MovieStart has
        // to start afterwards or it would be stopped at once.
        StartCoroutine("CheckUpdate");
        NGUITools.SetActive(_goPatch, true);
        StartCoroutine(MovieStart());
        SoundManager.instance.Play(new SoundInfo() { isBGM = true, soundName = string.Format("{0}/Sound/BGM_Synopsys", StringManager.Instance().ExcludeAssetBundlePath) });
    }

    /// <summary>
    /// Shows the enter-game button only while the patch panel is visible, re-enables UI input, and
    /// registers Btn_ChangeScene with the back-button controller.
    /// </summary>
    public void ShowChangeSceneBtn()
    {                                                        
        if (_goPatch.activeInHierarchy == true)
        {
            NGUITools.SetActive(_goBtnChangeScene, true);
            UICamera.isEnableInput = true;
            BackButtonController.instance.AddComponentEvent(this, "Btn_ChangeScene", 0.0f, null);
        }
    }

    //재설치 관련 팝업 확인버튼
    public void BtnOK_ReInstall()
    {
        // Opens the Android store link whatever the value of BuildSetting._isChina, unlike
        // NewClient.
        NGUITools.SetActive(_goReInstall, false);

        Application.OpenURL(GameGlobal.Instance().patch_download_android_url);
        MLog.Log("New Client Downlaod Click");
    }
    /// <summary>
    /// Clears the movie's modal flag before ForceStop, and does nothing when no movie texture
    /// exists.
    /// </summary>
    void StopMovie()
    {
        MovieTextureEx mx = MobileMovieManager.Instance.MovieTexture;
        if (mx != null)
        {
            mx._isModal = false;
            mx.ForceStop();
        }
    }

    /// <summary>
    /// After one frame, starts the intro only if a movie texture exists and is not already playing,
    /// sized to the centre sprite. OnFinishMovie calls this again, so the intro loops until
    /// StopMovie. BGM volume is set to 0.2, and UI input is re-enabled one second after playback
    /// starts.
    /// </summary>
    IEnumerator MovieStart()
    {
        yield return null;
        MovieTextureEx mx = MobileMovieManager.Instance.MovieTexture;
        if (mx != null && mx.movieTexture.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            _movieStarted = true;
            List<string> movieList = new List<string>();
            movieList.Add("intro.mp4");
            mx._isModal = false;
            mx.LoadMovieList(movieList.AsEnumerable<string>(), this.OnFinishMovie);
            SoundManager.instance.SetVolume(0.2f, true);
            yield return null;
            UISprite bg = _goCenter.GetComponent<UISprite>();

            // Screens wider than 16:9, such as 2340×1080 (about 2.17 against 1.78), get a frame
            // 90% as wide and 495 high; others use the centre sprite's full size.
            float standardRatio = (16.0f / 9.0f);
            float curRatio = (float)Screen.width / (float)Screen.height;

            if(curRatio > standardRatio)
            {
                UISprite sp = _goPatch.GetComponent<UISprite>();
                // Shrinks the patch panel sprite only once, because this branch repeats each time
                // the movie loops.
                if (!_patchResized)
                {
                    sp.width = (int)(sp.width*0.9);
                    sp.height = 495;
                    _patchResized = true;
                }

                mx.PlayMovieList(bg.width * 0.9f, 495);
            }
            else
            {
                mx.PlayMovieList(bg.width, bg.height);
            }
            
            mx.SetPlanePos(0f, 0.014f);

            SoundManager.instance._MuteBGM = false;

            yield return new WaitForSeconds(1.0f);
            UICamera.isEnableInput = true;
        }
        
    }

    /// <summary>
    /// Playback-end callback given to LoadMovieList; starting MovieStart again replays the intro.
    /// </summary>
    void OnFinishMovie()
    {
        Debug.Log("OnFinishMovie");
        StartCoroutine(MovieStart());
    }
}
