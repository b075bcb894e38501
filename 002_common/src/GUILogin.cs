/*
 * Drives the login screen. Initialize loads the last saved connection values from PlayerPrefs into
 * fields and input labels, sets up the version text and tip, wires every button and starts the
 * title sound and animation. A normal login goes from the login or other-login button through
 * OnLoginProcessData to the scene message. The Anchor_Fake panel's press handler instead calls
 * ProcessFakeLogin, which writes account, ip and port into GameGlobal, connects, and saves the
 * values back. The tab buttons set _webConnType, which ProcessFakeLogin later reads.
 * ShowLoginButton switches between the login button and a progress bar that the ShowPrograss
 * coroutine keeps cycling until LOGIN_SUCCESS.
 */
using System.Collections;
using GodLib;
using System;
using UnityEngine;
using System.Collections.Generic;

public class GUIlogin : UIRootEx
{
    private string _userKey = "1";
    private string _ip = string.Empty;
    private string _port = string.Empty;
    private bool _isChina = false;
    /// <summary>
    /// Set by the tab buttons and read by ProcessFakeLogin, which applies it to BuildSetting and
    /// saves it.
    /// </summary>
    private WebDefineURL.ConnectType _webConnType = WebDefineURL.ConnectType.AWS_TEST;
    private GameObject _goLoginButton = null;
    private GameObject _goOtherLoginButton = null;
    private UISlider _uiSlider;
    private UILabel _uiLabel;

    private UILabel _uiLabelId;
    private UILabel _uiLabelIp;
    private UILabel _uiLabelPort;
    private UIToggle _tgIsChina;
    private UITexture _uiTextureBG;

    private BIControl _biControl;

    public GUIlogin()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        _biControl = util.GetComponent<BIControl>(this.gameObject);
        _uiTextureBG = util.GetComponent<UITexture>(this.gameObject, "Anchor/Login/Background");
        ResourceManager.SetSeasonalTexture(_uiTextureBG);
        // These "mojito_" keys are written by ProcessFakeLogin, so the previous connection
        // prefills the inputs. A missing ip or port key yields an empty string.
        _userKey = PlayerPrefs.GetString("mojito_userkey", "1234");


        _ip = PlayerPrefs.GetString("mojito_ip");
        _port = PlayerPrefs.GetString("mojito_port");
        var str = PlayerPrefs.GetString("mojito_webConnType", WebDefineURL.ConnectType.AWS_TEST.ToString());
        try
        {
            // Enum.Parse is case-sensitive and throws for any name that ConnectType does not
            // define.
            _webConnType = (WebDefineURL.ConnectType)Enum.Parse(typeof(WebDefineURL.ConnectType), str);
        }
        catch (Exception e)
        {
            util.Unused(e);
            // 설정 Load중 Exception 발생 시, AWS_TEST로 로그인한다.
            _webConnType = WebDefineURL.ConnectType.AWS_TEST;
        }


        // fake login info
        _uiLabelId = util.GetComponent<UILabel>(this.gameObject, "Anchor_Fake/FakeLogin/input_id/lbl_id");
        _uiLabelIp = util.GetComponent<UILabel>(this.gameObject, "Anchor_Fake/FakeLogin/input_ip/lbl_ip");
        _uiLabelPort = util.GetComponent<UILabel>(this.gameObject, "Anchor_Fake/FakeLogin/input_port/lbl_port");
        _tgIsChina = util.GetComponent<UIToggle>(this.gameObject, "Anchor_Fake/FakeLogin/input_ischina/btn_ischina");
        // Must run after the labels above are looked up, because it writes into them.
        CheckPlayerPrefs();


        _goLoginButton = util.Find(this.gameObject, "Anchor_bottom/panel/Button");
        _goLoginButton.SetActive(false);

        GameObject goFakeLoginButton = util.Find(this.gameObject, "Anchor_Fake");
        goFakeLoginButton.SetActive(false);

        _webConnType = BuildSetting.WebConnectType;

        MLog.Log(GameGlobal.Instance()._versionServerType); 


        UILabel versionLabel = util.GetComponent<UILabel>(this.gameObject, "Anchor/Login/Anchor_TopRight/Panel/Label");
        // Turned off so bracketed text such as the server-type prefix is shown literally instead
        // of being parsed as NGUI markup.
        versionLabel.supportEncoding = false;

        string strLanguage = "Ver";

        if (BuildSetting._isChina)
            strLanguage = "版本";

        string strVersionView = GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW
            ? string.Format("{4} {0}.{1}.{2}.{3}", BuildSetting.MajorVersion, BuildSetting.MinorVersion, GameGlobal.Instance().patch_Version, BuildSetting.RevisionNum, strLanguage)
            : string.Format("[{0}] {5} {1}.{2}.{3}.{4}", GameGlobal.Instance()._versionServerType.ToString(), BuildSetting.MajorVersion, BuildSetting.MinorVersion, GameGlobal.Instance().patch_Version, BuildSetting.RevisionNum, strLanguage);

        versionLabel.text = strVersionView;

        _goOtherLoginButton = util.Find(this.gameObject, "Anchor/Login/Anchor_TopLeft/Panel/OtherLogin");
        UIEventListener.Get(_goOtherLoginButton).onClick = OnButton_OtherLogin;
        bool bhasAccount = DradevoController.instance.hasAccount();

        // The other-login button is shown only when DradevoController reports no account.
        if (bhasAccount == false)
            _goOtherLoginButton.SetActive(true);
        else
            _goOtherLoginButton.SetActive(false);

        _uiSlider = util.GetComponent<UISlider>(this.gameObject, "Anchor_bottom/panel/Progress Bar");
        _uiLabel = _uiSlider.transform.Find("Label").GetComponent<UILabel>();
        // Shows the first tip at start. An empty tip list throws here.
        _uiLabel.text = StringManager.Instance().GetString(DataManager.instance._titleTipInfoList[0].tip_stringIndex);
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_bottom/panel/Button")).onClick = OnButton_Button;
        // Uses onPress rather than onClick so the handler can tell how long the button is held.
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/btn_inputLogin")).onPress = this.OnButton_btn_inputLogin_press;

        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_custom")).onClick = OnButton_btn_custom;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_test_61")).onClick = OnButton_btn_test_61;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_qa_trunk")).onClick = OnButton_btn_qa_trunk;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_qa_branch")).onClick = OnButton_btn_qa_branch;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_review")).onClick = OnButton_btn_review;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/Tab/btn_ai")).onClick = OnButton_btn_AI;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor_Fake/FakeLogin/input_create/btn_create")).onClick = OnButton_btn_create;
        UIEventListener.Get(_tgIsChina.gameObject).onClick = OnButton_btn_ischina;


        // Started by string name, which is what lets StopCoroutine with the same name work and
        // lets ShowTitleWaitforSecond replay it.
        StartCoroutine("TitleWaitforSecond");
    }

    
    public void ShowTitleWaitforSecond()
    {
        StartCoroutine("TitleWaitforSecond");
    }

    IEnumerator TitleWaitforSecond()
    {
        string strLang = ResourceManager.GetLanguage(ResourceManager.LangType).ToString();



        // Only "kr" picks the Korean title sound; every other language, for example "en", plays
        // "Sound/FX_Title_En".
        strLang = string.Format("FX_Title_{0}", (strLang == "kr" ? "Kr" : "En"));

        SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("Sound/{0}", strLang) });

        yield return null;
        _biControl.ShowBI();
        var titleAnimation = GetComponent<Animation>();
        if (titleAnimation != null)
        {
            titleAnimation.Play("login_title_in");
            // PlayQueued starts the idle loop only after the intro clip finishes.
            titleAnimation.PlayQueued("login_title_idle");
        }
    }

    void CheckPlayerPrefs()
    {
        // Empty stored values leave the label text as it is in the scene.
        if (!string.IsNullOrEmpty(_userKey)) _uiLabelId.text = _userKey;
        if (!string.IsNullOrEmpty(_ip)) _uiLabelIp.text = _ip;
        if (!string.IsNullOrEmpty(_port)) _uiLabelPort.text = _port;
        _tgIsChina.value = _isChina;
    }

    public void OnButton_Button(GameObject btnobj)
    {
        LoginSceneMessage scene_msg = _sceneMsg as LoginSceneMessage;
        if (scene_msg == null) return;
        // Any state other than NONE logs an error and ignores the click, so one click cannot send
        // a second login request.
        if (scene_msg._state != LoginSceneMessage.Login_State.NONE)
        {
            MLog.LogError("_state != Login_State.NONE");
            return;
        }

        OnLoginProcessData();
    }

    public void OnButton_OtherLogin(GameObject btnobj)
    {
        LoginSceneMessage scene_msg = _sceneMsg as LoginSceneMessage;
        if (scene_msg == null) return;
        if (scene_msg._state != LoginSceneMessage.Login_State.NONE)
        {
            MLog.LogError("_state != Login_State.NONE");
            return;
        }

        // Setting ORDER_ACCOUNT to 1 is the only difference from the plain login button.
        PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);

        OnLoginProcessData();
    }

    public void OnLoginProcessData()
    {
        // This cast is not checked here, so the method relies on the caller having checked it, as
        // both button handlers do.
        LoginSceneMessage scene_msg = _sceneMsg as LoginSceneMessage;

        PlayerPrefs.SetString("mojito_userkey", _uiLabelId.text);

        scene_msg.SendLoginProcessData();
        // The button stays disabled until SetEnableLoginButton(true) or ShowLoginButton(true) is
        // called.
        SetEnableLoginButton(false);
    }


    public void OnButton_btn_inputLogin(GameObject btnobj)
    {
    }

    /// <summary>
    /// Set to true by CoWaitAndLogin after a long press, so that releasing the button does not log
    /// in a second time.
    /// </summary>
    bool _fakeConnectStarted = false;
    int _random = 0;

    public void ProcessFakeLogin()
    {
        LoginSceneMessage scene_msg = _sceneMsg as LoginSceneMessage;


        // 서버 타입 
        BuildSetting.WebConnectType = _webConnType;


        // 중국이면 중국어로 
        if (BuildSetting._isChina)
        {
            ResourceManager.LangType = ResourceManager.LANGUAGE_TYPE.LT_CHINESE;
            string str = ResourceManager.GetLanguage(ResourceManager.LANGUAGE_TYPE.LT_CHINESE);
            StringManager.Instance().LoadData(str, true);
        }

        if (scene_msg == null)
        {
            _fakeConnectStarted = false;
            return;
        }


        // TryParse writes straight into GameGlobal and leaves 0 there on failure. The flag is
        // reset so the next press can try again.
        if (!long.TryParse(_uiLabelId.text, out GameGlobal.Instance()._account_Seq))
        {
            MLog.LogError("false == long.TryParse(GetObject(LOGIN_UI_ROOT/Anchor_Fake/FakeLogin/input_id/lbl_id).GetComponent<UILabel>().text, out GameGlobal.Instance()._account_Seq)");
            _fakeConnectStarted = false;
            return;
        }

        #region Request Server Info From Web Server
        if (_webConnType == WebDefineURL.ConnectType.LOCAL)
        {
            GameGlobal.Instance()._ip = _uiLabelIp.text;
        }
        else
        {
            GameGlobal.Instance()._ip = WebDefineURL.GameServerList(_webConnType);
        }

        GameGlobal.Instance()._ip = _uiLabelIp.text;
        #endregion

        // For example, "2505" gives port 2505, while an empty label fails, leaves 0, logs the
        // error and returns.
        if (!int.TryParse(_uiLabelPort.text, out GameGlobal.Instance()._port))
        {
            MLog.LogError("false == int.TryParse(GetObject(LOGIN_UI_ROOT/Anchor_Fake/Anchor/FakeLogin/input_port/lbl_port).GetComponent<UILabel>().text, out GameGlobal.Instance()._port)");
            _fakeConnectStarted = false;
            return;
        }

        // The login buttons are disabled before connecting, and the values are saved only after
        // ConnectGameServer is called.
        SetEnableLoginButton(false);
        NetworkManager.Instance.ConnectGameServer();

        PlayerPrefs.SetString("mojito_userkey", _uiLabelId.text);
        PlayerPrefs.SetString("mojito_ip", GameGlobal.Instance()._ip);
        PlayerPrefs.SetString("mojito_port", _uiLabelPort.text);
        PlayerPrefs.SetString("mojito_webConnType", _webConnType.ToString());
        PlayerPrefs.SetInt("mojito_ischina", _isChina ? 1 : 0);
        PopupManager.ShowToast("Connect WebServer to " + _webConnType);

        // For RELEASE, a locked OK popup appears after the connection has already started.
        if (_webConnType == WebDefineURL.ConnectType.RELEASE)
        {
            PopupManager.Instance.ShowPopup(new PopupInfo()
            {
                isLock = true,
                popupType = PopupManager.POPUPTYPE.OK,
                message = "[FF0000]WEB쪽은 LIVE 서버로 접속하려고 하는데 맞습니까?[-]\n[FFFF00]실제서버에 영향을 줄수 있슴돠.[-]\n원하던게 아니면 BuildSetting.cs의 WebConnectType이 RELEASE가 아닌 걸로 세팅하세염"
            });
        }
    }

    void OnButton_btn_inputLogin_press(GameObject go, bool pressed)
    {
        // press가 시작될 때  true,  끝날 때 false
        // 0.3초 동안 누르고 있으면 튜토리얼, 팝업 off
        StopCoroutine("CoWaitAndLogin");

        // Copied on both press and release so that ProcessFakeLogin sees the toggle's current
        // value.
        BuildSetting._isChina = _isChina;

        // A press clears the skip flags and starts a 0.3 s timer. Releasing sooner leaves the flag
        // false, so the release runs ProcessFakeLogin with the skip flags off. Holding longer lets
        // the timer turn the skip flags on, set the flag and log in, so the release does nothing.
        if (pressed == true)
        {
            GameGlobal.Instance()._SkipTutorial = false;
            GameGlobal.Instance()._SkipLobbyPopup = false;

            _fakeConnectStarted = false;
            StartCoroutine("CoWaitAndLogin");
        }
        else
        {
            if (_fakeConnectStarted == false)
                ProcessFakeLogin();
        }
    }

    IEnumerator CoWaitAndLogin()
    {
        yield return new WaitForSeconds(0.3f);
        GameGlobal.Instance()._SkipTutorial = true;
        GameGlobal.Instance()._SkipLobbyPopup = true;
        _fakeConnectStarted = true;

        ProcessFakeLogin();
    }


    public void OnButton_btn_create(GameObject btnobj)
    {
        GameGlobal.Instance()._dbgAutoCreateUser = !GameGlobal.Instance()._dbgAutoCreateUser;
        // Mirrors the flipped flag back into the toggle so the checkbox matches GameGlobal.
        util.GetComponent<UIToggle>(this.gameObject, "Anchor_Fake/FakeLogin/input_create/btn_create").value = GameGlobal.Instance()._dbgAutoCreateUser;
    }

    void OnButton_btn_ischina(GameObject go)
    {
        _isChina = _tgIsChina.value;
        BuildSetting._isChina = _isChina;
        // Refills the ip label with the server for the current _webConnType whenever China is
        // toggled.
        _uiLabelIp.text = WebDefineURL.GameServerList(_webConnType);
    }



    public void OnButton_btn_custom(GameObject btnobj)
    {
        // Unlike the other tabs, this one takes the type from BuildSetting but the ip from the
        // LOCAL list. All tabs use port 2505 except TEST_61, which uses 2506.
        _webConnType = BuildSetting.WebConnectType;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.LOCAL);
        _uiLabelPort.text = "2505";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }

    public void OnButton_btn_test_61(GameObject btnobj)
    {
        _webConnType = WebDefineURL.ConnectType.TEST_61;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.TEST_61);
        _uiLabelPort.text = "2506";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }

    public void OnButton_btn_qa_trunk(GameObject btnobj)
    {
        _webConnType = WebDefineURL.ConnectType.EDITOR_DIRECT_QA_TRUNK;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.EDITOR_DIRECT_QA_TRUNK);
        _uiLabelPort.text = "2505";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }

    public void OnButton_btn_qa_branch(GameObject btnobj)
    {
        _webConnType = WebDefineURL.ConnectType.EDITOR_DIRECT_QA_BRANCH;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.EDITOR_DIRECT_QA_BRANCH);
        _uiLabelPort.text = "2505";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }

    public void OnButton_btn_review(GameObject btnobj)
    {
        _webConnType = WebDefineURL.ConnectType.REVIEW;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.REVIEW);
        _uiLabelPort.text = "2505";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }

    public void OnButton_btn_AI(GameObject btnObj)
    {
        _webConnType = WebDefineURL.ConnectType.AI;
        _uiLabelIp.text = WebDefineURL.GameServerList(WebDefineURL.ConnectType.AI);
        _uiLabelPort.text = "2505";
        PopupManager.ShowToast("WebServer:" + _webConnType);
    }


    public void OnSuccessDradevoConnect() //connect
    {
        MLog.Log("OnConnectedDradevo");

        // A null local user is only logged and leaves GameGlobal unchanged.
        if (DradevoUser.Instance.LocalUser == null)
        {
            MLog.Log("LocalUser is Null....");
        }

        else
        {
            MLog.Log("[DradevoUser] UserKey : " + DradevoUser.Instance.LocalUser.userKey);
            MLog.Log("[DradevoUser] profileImage : " + DradevoUser.Instance.LocalUser.profileImage);

            GameGlobal.Instance()._account_Seq = DradevoUser.Instance.LocalUser.userKey;
            GameGlobal.Instance()._profileImage = DradevoUser.Instance.LocalUser.profileImage;
            GameGlobal.Instance().SetShowLog(); //해당 계정에 로그가 저장됨
        }
    }

    public void SetEnableLoginButton(bool enabled)
    {
        _goLoginButton.GetComponent<UIButton>().isEnabled = enabled;
        // The normal login button and the input-login button are enabled and disabled together.
        util.GetComponent<UIButton>(this.gameObject, "Anchor_Fake/FakeLogin/btn_inputLogin").isEnabled = enabled;
    }

    public void ShowLoginButton(bool use = true)
    {
        _goLoginButton.SetActive(use);
        SetEnableLoginButton(use);
        // The progress bar is visible exactly when the login button is hidden.
        NGUITools.SetActive(_uiSlider.gameObject, !use);

        if (use == true)
            StopCoroutine("ShowPrograss");
        else
            StartCoroutine("ShowPrograss");
    }

    IEnumerator ShowPrograss()
    {
        LoginSceneMessage loginSceneMsg = _sceneMsg as LoginSceneMessage;

        // If login has already succeeded, the bar is filled and no cycle starts.
        if (loginSceneMsg._state == LoginSceneMessage.Login_State.LOGIN_SUCCESS)
        {
            _uiSlider.value = 1f;

            yield break;
        }

        float checkTime = Time.fixedTime;
        float gage = 0;

        _uiSlider.value = gage;

        // gage counts the seconds since the start. The bar shows gage × 0.3, which NGUI clamps to
        // 0–1, so it is full at about 3.3 s and the cycle ends after 4.5 s.
        while (gage <= 4.5f)
        {
            if (loginSceneMsg._state == LoginSceneMessage.Login_State.LOGIN_SUCCESS)
            {
                _uiSlider.value = 1;
                yield break;
            }

            gage = Time.fixedTime - checkTime;

            yield return null;
            _uiSlider.value = gage * 0.3f;
        }

        // If the new index repeats the last tip, it is rolled once more and can still repeat. For
        // example, with 3 tips and a last index of 1, rolling 1 triggers a re-roll. An empty list
        // makes the index 0, and reading the tip then throws.
        var index = UnityEngine.Random.Range(0, DataManager.instance._titleTipInfoList.Count);

        if (_random == index)
        {
            _random = UnityEngine.Random.Range(0, DataManager.instance._titleTipInfoList.Count);
        }
        else
        {
            _random = index;
        }

        _uiLabel.text = StringManager.Instance().GetString(DataManager.instance._titleTipInfoList[_random].tip_stringIndex);
        // Restarts by name with the bar back at 0, so ShowLoginButton(true) can stop the chain.
        // LOGIN_SUCCESS also ends it.
        StartCoroutine("ShowPrograss");
    }
}
