/*
 * Runs the login scene. Start either resumes a direct reconnect, or, when an ORDER_ACCOUNT key is
 * saved, runs DradevoLogin and LoginProcessData side by side, or else shows the login button.
 * DradevoLogin waits on the bundle-check flag, the network, the urgent notice, the
 * DradevoController login and the profile, with WaitforTimeOut guarding the long waits; it then
 * starts CheckUrgentNotice, which sets _bjoypleLogin. LoginProcessData waits for that flag and for
 * a promo-code callback, posts tokens to the login server and, on a good reply, stores the
 * connection data in GameGlobal and connects to the game server. Coroutines are started and
 * stopped by string name, so those strings must match the method names.
 */
using GodLib;
using UnityEngine;
using System;
using System.Collections;
using System.Runtime.InteropServices;

public class LoginSceneMessage : SceneMessageEx
{
	// Login State
	public enum Login_State : int
	{
		NONE = 0,
		CONNECT_LOGIN = 1,
		CONNECT_SERVER = 2,
		LOGIN_FAILED = 3,
		LOGIN_SUCCESS = 4,
	}
	/// <summary>
	/// Set to CONNECT_LOGIN when a login-server reply is accepted, CONNECT_SERVER when the game
	/// server connects, and LOGIN_SUCCESS on GC_LOGIN_USER_INFO; LoginFailed and
	/// ProcessWithDrawOrBlock put it back to NONE.
	/// </summary>
	public Login_State _state;

	public override GameGlobal.SCENE _SceneType { 
		get {
			return GameGlobal.SCENE.SCENE_LOGIN;
		}
	}
	
	public override string _ComponentName {
		get {
			return "GUIlogin";
		}
	}
	
	public override string _PrefabName {
		get {
			return "Prefab/LOGIN_UI_ROOT";
		}
	}
    /// <summary>
    /// Seconds that WaitforTimeOut sleeps. Awake loads it from the UI define table, DradevoLogin
    /// raises it to 120 for saved accounts and reloads it after the connect wait, and a value of 0
    /// falls back to 60 on China builds or 15 otherwise.
    /// </summary>
    private int _waitForTimeOutTime = 60; // 네트워크 바뀌는 타이밍에 데드락에 빠졌을 때 타임아웃 체커.
    /// <summary>
    /// Stays true unless CheckAssetBundleVersion runs a server check. DradevoLogin waits on it, so a
    /// check that never sets it back to true holds login forever.
    /// </summary>
    private bool _check_asset_bundle_version = true;
	
	// Method ************************************************************************
	void Awake()
	{
		//Sound전체 On,off설정.
		SoundManager.instance._MuteEffectSound = (PlayerPrefs.GetInt("SoundSet") == 0 ? false : true);

		GameGlobal.Instance().SetFrameRate();

		StartCoroutine(ResourceManager.DownloadAndCache());

		Initialize();
		BackButtonController.instance.Init();
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		
		// Without a UI root the rest of setup is skipped, so _state and the timeout keep their
		// field defaults.
		if(_CurrentRoot == null) 
			return;

		_state = Login_State.NONE;
		_waitForTimeOutTime = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.DRADEVO_LOGIN_WAIT_TIME);

		if( Application.isEditor ) NetworkManager.Instance.Disconnect_All();
	}

	IEnumerator Start(){
		yield return null;
		SoundManager.instance.Play( new SoundInfo() { isBGM = true, soundName = string.Format("{0}/Sound/BGM_Title", StringManager.Instance().ExcludeAssetBundlePath)});

		// A direct reconnect uses the flag once and goes through SendLoginProcessData, which also
		// runs the bundle-version check.
		if(GameGlobal.Instance().useDirectReconnectGame){
			GameGlobal.Instance().useDirectReconnectGame = false;

			// 티타임에 표시되는 버튼을 숨김.
			SendLoginProcessData();
			GUIlogin loginScene = (GUIlogin)_CurrentRoot;
			loginScene.ShowLoginButton(false);
		}else{
			GUIlogin loginScene = (GUIlogin)_CurrentRoot;
			// On this path CheckAssetBundleVersion is not started, so _check_asset_bundle_version
			// keeps its initial true and DradevoLogin does not wait on it.
			if( PlayerPrefs.HasKey( "ORDER_ACCOUNT" ) ){
				MLog.Log( "ORDER_ACCOUNT" );
				StartCoroutine("DradevoLogin");
				StartCoroutine("LoginProcessData");
			}else{
				loginScene.ShowLoginButton(true);
			}
			
			GameGlobal.Instance().SetActiveUICameraInput(true);
		}
	}

	/// <summary>
	/// Gate between the two login coroutines: DradevoLogin clears it, CheckUrgentNotice or
	/// OnUrgentNoticeOK set it, and LoginProcessData polls it every frame.
	/// </summary>
	private bool _bjoypleLogin = false;

	/// <summary>
	/// Each failure ends this coroutine with the login button shown again, either directly or from
	/// a popup's OK; success hands off to CheckUrgentNotice.
	/// </summary>
	IEnumerator DradevoLogin(){
		_bjoypleLogin = false;

        while (_check_asset_bundle_version == false)
        {
            yield return null;
        }

        MLog.Log("DradevoLogin");
		GUIlogin guiLogin =(GUIlogin)_CurrentRoot;

		guiLogin.ShowLoginButton(false);

		if( Application.internetReachability == NetworkReachability.NotReachable ) {
			// 네트워크 연결 필요
			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_NETWORK_ERROR);
			PopupManager.ShowPopupEx(new PopupInfo() { 
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetErrorString("network_error"),
				okAction = delegate() { 
					guiLogin.gameObject.SetActive(true);
					guiLogin.ShowTitleWaitforSecond();
					guiLogin.ShowLoginButton(true);
				}
			});
			yield break;
		}		

		yield return null;

		DradevoController.instance.GetUrgentNotice();
		while(DradevoController.instance.urgentNotice) yield return null;

		// A notice with dradevoCheckFlag 1 shows a popup with no OK action and stops here, so
		// CheckUrgentNotice never runs, _bjoypleLogin stays false and LoginProcessData keeps
		// waiting.
		if(Welmeza.DradevoNotice.Instance.urgentNotice != null){
			if(Welmeza.DradevoNotice.Instance.urgentNotice.dradevoCheckFlag == 1){
				PopupManager.ShowPopupEx(new PopupInfo() { 
					popupType = PopupManager.POPUPTYPE.URGENT_NOTICE,
					message = Welmeza.DradevoNotice.Instance.urgentNotice.content
				});
				yield break;
			}
		}

		MLog.Log("[Dradevo] Login Connect Start...");

		if( PlayerPrefs.HasKey( "ORDER_ACCOUNT" ) ){
			_waitForTimeOutTime = 120;
		}

		DradevoController.instance.Login();

		MLog.Log ("[Dradevo] dradevoLoginConnecting ...");
		// WaitforTimeOut runs beside the poll. If the flag clears first, it is stopped; otherwise
		// it stops DradevoLogin and shows the network error.
		StartCoroutine("WaitforTimeOut");
		while(DradevoController.instance.dradevoLoginConnecting){
			yield return null;
		}
		_waitForTimeOutTime = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.DRADEVO_LOGIN_WAIT_TIME);
		StopCoroutine("WaitforTimeOut");

		if( !DradevoController.instance.isOpened() ){
			guiLogin.ShowLoginButton(true);
			StopCoroutine("DradevoLogin");
			yield break;
		}

		MLog.Log("[Dradevo] profileWaiting ...");
		// This wait uses the value reloaded from the define table, not the 120 used for the
		// connect wait.
		StartCoroutine("WaitforTimeOut");
		while(DradevoController.instance.profileWaiting){
			yield return null;
		}
		StopCoroutine("WaitforTimeOut");
		MLog.Log("[Dradevo] profile load complete");
		yield return null;

		if(DradevoUser.Instance.LocalUser == null){
			MLog.Log("[Dradevo] Login Connect Failed...");
			yield return new WaitForSeconds(0.5f);
			PopupManager.ShowPopupEx(new PopupInfo() { 
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetErrorString("network_error"),
				okAction = delegate() { 
					guiLogin.gameObject.SetActive(true);
					guiLogin.ShowTitleWaitforSecond();
					guiLogin.ShowLoginButton(true);
				}
			});
			yield break;
		}

		guiLogin.OnSuccessDradevoConnect();

		// Stopped first so that only one CheckUrgentNotice runs.
		StopCoroutine("CheckUrgentNotice");
		StartCoroutine("CheckUrgentNotice");
		
		yield return null;
	}

	/// <summary>
	/// Reads the timeout once, when it starts. For example, a define value of 0 on a non-China
	/// build waits 15 s before DradevoLogin is aborted.
	/// </summary>
	IEnumerator WaitforTimeOut(){
		int waitTime = _waitForTimeOutTime;
		if(waitTime == 0){
			if( BuildSetting._isChina ) waitTime = 60; else waitTime = 15;
		}
		yield return new WaitForSeconds(waitTime);

		util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_WAIT_FOR_TIME_OUT);

		StopCoroutine("DradevoLogin");

		// 티타임 후 로그인창 켬
		GUIlogin guiLogin = (GUIlogin)_CurrentRoot;

		PopupManager.ShowPopupEx(new PopupInfo() { 
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetErrorString("network_error"),
			okAction = delegate() { 
				guiLogin.gameObject.SetActive(true);
				guiLogin.ShowTitleWaitforSecond();
				guiLogin.ShowLoginButton(true);
			}
		});
	}

	/// <summary>
	/// With no notice, or with one whose platform code does not match this device, _bjoypleLogin is
	/// set at once; otherwise the popup's OK sets it.
	/// </summary>
	IEnumerator CheckUrgentNotice(){
		MLog.Log("[LoginSceneMessage]CheckUrgentNotice");
		MLog.Log("dradevo login success && check urgentNotice");
		DradevoController.instance.GetUrgentNotice();
		while(DradevoController.instance.urgentNotice) yield return null;
		
		Welmeza.DradevoNotice dradevoNotice = Welmeza.DradevoNotice.Instance;
		if(dradevoNotice.urgentNotice == null){
			MLog.Log("urgentNotice is null");
			_bjoypleLogin = true;
			yield break;
		}

		bool showPopup = false;
		// Android matches the codes 0, 1, 21, 5, 27 and 25, and iPhone matches 0 or 2; on any
		// other platform no popup is shown.
		if(Application.platform == RuntimePlatform.Android){
			if(dradevoNotice.urgentNotice.platform == 0 || dradevoNotice.urgentNotice.platform  == 1 || dradevoNotice.urgentNotice.platform == 21 || dradevoNotice.urgentNotice.platform == 5 || dradevoNotice.urgentNotice.platform == 27 || dradevoNotice.urgentNotice.platform == 25){
				showPopup = true ;
			}
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			if(dradevoNotice.urgentNotice.platform == 0 || dradevoNotice.urgentNotice.platform  == 2){
				showPopup = true ;
			}
		}

		MLog.Log("get urgentNotice success");

		if(showPopup){
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.URGENT_NOTICE, message = dradevoNotice.urgentNotice.content ,okAction = OnUrgentNoticeOK });
		}else{
			_bjoypleLogin = true;
		}
	}

	private void OnUrgentNoticeOK()
	{
		_bjoypleLogin = true;
	}

	// Delegate
	public void ReceiverObj(int packetType, System.Object packetObj){
		// For GC_LOGIN, only RC_CONTINUE_INGAME acts, by loading friends. GC_LOGIN_USER_INFO marks
		// success and sends the exception log tagged with the account sequence and nickname.
		switch ((Packet_GC.PACKET_GC)packetType) {
		case Packet_GC.PACKET_GC.GC_LOGIN:
			P_GC_LOGIN packetLogin = packetObj as P_GC_LOGIN;
			switch ((P_GC_LOGIN.Result)packetLogin.result) {
			case P_GC_LOGIN.Result.RC_CREATE_USER:
				break;
			// 계정이 있음!
			case P_GC_LOGIN.Result.RC_CONTINUE_INGAME:
				FriendManager.instance.LoadFriend(null, false, true);
				break;
			}
			break;
		case Packet_GC.PACKET_GC.GC_LOGIN_USER_INFO:

			_state = Login_State.LOGIN_SUCCESS;

			ExceptionManager.Instance()._Seq = GameGlobal.Instance()._account_Seq.ToString();
			ExceptionManager.Instance()._Nick = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
			ExceptionManager.Instance()._ClearLogAfterSend = true;
			ExceptionManager.Instance().SendLog(null);
			break;
		}
	}
	
	/// <summary>
	/// Common failure path for connect and login-server errors: it drops all connections, re-shows
	/// the login window if it is hidden, and pops up the s1525 error.
	/// </summary>
	public void LoginFailed()
	{
		NetworkManager.Instance.Disconnect_All();
		_state = Login_State.NONE;
		
		GUIlogin loginScene = (GUIlogin)_CurrentRoot;

		if(loginScene.gameObject.activeInHierarchy == false){
			// 티타임 후 로그인창 켬
			loginScene.gameObject.SetActive(true);
			loginScene.ShowTitleWaitforSecond();
		}
		PopupManager.ShowPopupEx(new PopupInfo() { 
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetErrorString("s1525"),
			okAction = delegate() { 
				loginScene.ShowLoginButton(true);
			}
		});
		
		loginScene.ShowLoginButton(true);
	}

	/// <summary>
	/// s1968 gets a rollback button (ProcessRollBack) and s1967 a customer-center button; any other
	/// key leaves the OK button named "-" with no action. Cancel quits the app.
	/// </summary>
	private void ProcessWithDrawOrBlock(string msgStringKey){
		_state = Login_State.NONE;

		Action okAction = null;
		string okBtn = "-";
		if( msgStringKey.Equals("s1968") ){
			okBtn = "s2175";	// 복구
			okAction = ProcessRollBack;
		}else if( msgStringKey.Equals("s1967") ){
			okBtn = "s2176";	// 고객센터
			okAction = ProcessCustomerCenter;
		}

		PopupManager.ShowPopupEx(new PopupInfo() {
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString(msgStringKey),
			okBtnName = okBtn,
			okAction = okAction,
			cancelBtnName = "s2174",	// 종료
			cancelAction = delegate() {
				Application.Quit();
			}
		});
	}

	private void ProcessCustomerCenter(){
		MLog.Log("ProcessCustomerCenter");
		util.ShowCustomerCenterPopup();
	}

	private void ProcessRollBack(){
		MLog.Log("ProcessRollBack");
		WebNetworkMgr.instance.SendRollbackWithdraw(OnFinishRollbackWithdraw);
	}

	/// <summary>
	/// Brings back the login button before showing a locked s2177 (failure) or s2178 (success)
	/// popup.
	/// </summary>
	private void OnFinishRollbackWithdraw(ObveVik.PacketWrapper packetWrapper){
		MLog.Log("OnFinishRollbackWithdraw");

		GUIlogin guiLogin = (GUIlogin)_CurrentRoot;
		guiLogin.ShowLoginButton(true);

		if( packetWrapper._Success == false ){
			MLog.LogError("RollbackWithdraw failed");
			PopupManager.ShowPopupEx(new PopupInfo() {
				isLock = true,
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("s2177"),
			});
			return;
		}
		PopupManager.ShowPopupEx(new PopupInfo() {
			isLock = true,
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetString("s2178"),
		});
	}
	
	/// <summary>
	/// Success moves _state to CONNECT_SERVER; failure records the error code and goes through
	/// LoginFailed.
	/// </summary>
	public void Result_ConnectGameServer(bool connect)
	{
		if (connect) {
			MLog.Log("Connect Server host:" + NetworkManager.Instance._host + "  Port:" + NetworkManager.Instance._port);
			_state = Login_State.CONNECT_SERVER;
		} else {

			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CONNECT_GAMESERVER_FAIL);

			MLog.Log("Connect Server Failed host:" + NetworkManager.Instance._host + "  Port:" + NetworkManager.Instance._port);
			LoginFailed();
		}		
	}

	/// <summary>
	/// Each coroutine is stopped before it starts, so repeat calls never leave two copies running.
	/// CheckAssetBundleVersion starts first because it sets _check_asset_bundle_version before its
	/// first yield, before DradevoLogin first tests it.
	/// </summary>
	public void SendLoginProcessData() {
		MLog.Log("SendLoginProcessData");
		StopCoroutine("CheckAssetBundleVersion");
		StartCoroutine("CheckAssetBundleVersion");

		StopCoroutine("DradevoLogin");
		StartCoroutine("DradevoLogin");
		StopCoroutine("LoginProcessData");
		StartCoroutine("LoginProcessData");		
	}

	/// <summary>
	/// LoginProcessData clears this before each promo-code request and polls it, so the login post
	/// waits for OnReceivePromoCode.
	/// </summary>
	private bool _isReceivePromoCode = false;
	void OnReceivePromoCode(){
		_isReceivePromoCode = true;

		DradevoBillingController.instance.SetPromotionItems();
	}

	/// <summary>
	/// Sends the current account sequence as dummyTestUserKey, then overwrites that sequence from
	/// the server reply.
	/// </summary>
	public IEnumerator LoginProcessData() {
		while(!_bjoypleLogin) yield return null;

		_isReceivePromoCode = false;
		DradevoBillingController.instance.GetPromoCode(OnReceivePromoCode);
		while(!_isReceivePromoCode) yield return null;

		// dummy test skip tmp
		long dummyTestUserKey = GameGlobal.Instance()._account_Seq;
		
		string url = Welmeza.DradevoInfoSettings.Instance.Server.content;
		string client_secret = Welmeza.DradevoInfoSettings.ClientSecretKey;
		string access_token = DradevoController.instance.getAccessToken();
		string refresh_token = DradevoController.instance.getRefreshToken();

		// Form-encoded body. _DradevoSkipPassWord is appended straight after the user key with no
		// separator.
		string sendBuf = string.Format("url={0}&client_secret={1}&access_token={2}&refresh_token={3}&dummyTestUserKey={4}{5}", url,
			 																																client_secret, 
																																			access_token, 
																																			refresh_token, 
																																			dummyTestUserKey,
																																			GameGlobal.Instance()._DradevoSkipPassWord);
		MLog.Log("LoginProcess SendBuf url:" + url);
		
		// Posting the UTF-8 bytes as the body makes WWW send a POST.
		var postData = System.Text.Encoding.UTF8.GetBytes(sendBuf);
		WWW www = new WWW(WebDefineURL.LoginProcessURL, postData);

		float sendedTime = Time.time;
		bool isTimeOut = false;

		MLog.Log("LoginProcessData - " + www.url);
		while(!www.isDone) {
			// Gives up only when 15 s have passed with no progress reported at all; a slow request
			// that is making progress keeps waiting.
			if(sendedTime + 15f <= Time.time && www.progress < float.Epsilon) {
				MLog.LogWarning("LoginProcessData TimeOut url:" + url);
				isTimeOut = true;
				break;
			}
			yield return null;
		}

		if(isTimeOut) {
			MLog.Log("LoginProcessData - Time Out Break; LoginFailed();");

			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CONNECT_LOGINSERVER_TIME_OUT);

			LoginFailed();

			yield break;
		}
		MLog.Log("LoginProcessData Received");
		if(www.error != null) {
			MLog.LogWarning("LoginProcessData Error:" + www.error);

			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CONNECT_LOGINSERVER_FAIL);

			LoginFailed();

			yield break;
		}

		SimpleJSON.JSONNode resFromDradevo = SimpleJSON.JSONNode.Parse(www.text);

		MLog.Log("Received Data:" + www.text);
		// A result of 0 is success. A missing result, or any code not handled below, ends in the
		// generic result-data failure.
		if(resFromDradevo["result"] == null || resFromDradevo["result"].AsInt != 0) {
			if(resFromDradevo["result"] != null){
				// 탈퇴된 유저
				if(resFromDradevo["result"].AsInt == -2){
					ProcessWithDrawOrBlock("s1967");	// 회원탈퇴 이력이 있습니다.
					yield break;
				}
				// 이용 제한된 유저
				else if(resFromDradevo["result"].AsInt == -3){
					ProcessWithDrawOrBlock("s1968");	// 이용 제한된 회원입니다.
					yield break;
				}
				// 조인트 미성년 계정
				else if(resFromDradevo["result"].AsInt == -4){
					// Ends this attempt. The player may retry from the login button.
					LoginFailed();
					yield break;
				}
				else if(resFromDradevo["result"].AsInt == -1000 || resFromDradevo["result"].AsInt == -1011){
					// 조인트 엑세스 토큰 만료시 재로그인 시도
					SendLoginProcessData();

					yield break;
				}else if(resFromDradevo["result"].AsInt == -1012){
					// Like -1000 and -1011, this restarts the whole chain, including DradevoLogin
					// and the bundle check.
					PopupManager.ShowToastID("DRADEVO_ERROR_CN_BLOCKED_LOGIN_FAILED");
					SendLoginProcessData();
					yield break;
				}
			}
			MLog.LogWarning("LoginProcessData Result Fail.");

			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CONNECT_LOGINSERVER_RESULT_DATA_FAIL);

			LoginFailed();

			yield break;
		}

		// All four keys must be present before any GameGlobal field is written, so a partial reply
		// changes nothing.
		if( resFromDradevo["account_seq"] == null
			|| resFromDradevo["ip"] == null
			|| resFromDradevo["port"] == null 
			|| resFromDradevo["checksum"] == null ) {
			MLog.LogWarning("LoginProcessData Not Enough Args.");

			util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CONNECT_LOGINSERVER_RESULT_DATA_NOT_ENOUGH_ARGS);

			LoginFailed();

			yield break;
		}

		_state = Login_State.CONNECT_LOGIN;
		
		string accountseq = resFromDradevo["account_seq"];
		GameGlobal.Instance()._account_Seq = System.Convert.ToInt64(accountseq);
		GameGlobal.Instance()._ip = resFromDradevo["ip"];
		GameGlobal.Instance()._port = resFromDradevo["port"].AsInt;

		GameGlobal.Instance()._checkSum = resFromDradevo["checksum"].AsInt;
		NetworkManager.Instance.ConnectGameServer();
	}
	
	private void ResponseLogin(string result) {
	}

	/// <summary>
	/// Does a server check only when the CHECK_BUNDLE_VERSION pref is non-zero; otherwise it
	/// deletes the key and leaves the flag true. The flag returns to true only when the server
	/// version equals patch_Version.
	/// </summary>
	IEnumerator CheckAssetBundleVersion() {
		MLog.Log("[LoginSceneMessage]CheckAssetBundleVersion");
		int network_disconnected = PlayerPrefs.GetInt("CHECK_BUNDLE_VERSION",0);

        if (network_disconnected == 0)
        {
            MLog.Log("[LoginSceneMessage]CheckAssetBundleVersion is not network disconnect");
            PlayerPrefs.DeleteKey("CHECK_BUNDLE_VERSION");
            _check_asset_bundle_version = true;
            yield break;
        }
        else
        {
            _check_asset_bundle_version = false;
            MLog.Log("[LoginSceneMessage]CheckAssetBundleVersion Try");
        }

        WWW www = new WWW(WebDefineURL.VersionServerURL);
		bool bWaitCheckTime = false;
		long StartTime = DateTime.Now.Ticks;
		while (!www.isDone && string.IsNullOrEmpty(www.error)) {
			yield return new WaitForSeconds(0.2f);

			// Ticks divided by 10,000,000 gives whole seconds. For example, 163,000,000 ticks
			// gives 16, which times out if no progress has been reported.
			long timeGap = (DateTime.Now.Ticks - StartTime) / 10000000;

			if( timeGap >= 15 && www.progress < float.Epsilon ) {
				util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_CHECK_BUNDLE_VERSION_TIME_OUT);
				bWaitCheckTime = true;
				break;
			}
		}

		if (www.error == null && !bWaitCheckTime) {
			string versionString = www.text;

			if(!versionString.Contains("client_version"))
				versionString = GameGlobal.Instance().decode_data(versionString);

			int iCurrentVersion = GameGlobal.Instance().GetCurrentBundleVersion(versionString);

			// On a mismatch the OK of the locked popup quits the app, and the flag stays false.
			if (GameGlobal.Instance().patch_Version != iCurrentVersion) {
				ShowWrongResourcePopup();
				yield break;
			} 

			_check_asset_bundle_version = true;
		} else {
			// 네트워크 연결 필요
			GUIlogin guiLogin = (GUIlogin)_CurrentRoot;
			// On an error or timeout the flag stays false, so a running DradevoLogin keeps
			// waiting.
			guiLogin.ShowLoginButton(false);

			PopupManager.ShowPopupEx(new PopupInfo() { 
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetErrorString("network_error"),
				okAction = delegate() { 
					guiLogin.gameObject.SetActive(true);
					guiLogin.ShowTitleWaitforSecond();
					guiLogin.ShowLoginButton(true);
				}
			});
		}
		yield return null;
	}

	private void ShowWrongResourcePopup() {
		PopupManager.ShowPopupEx(new PopupInfo() { 
			isLock = true,
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetString("Login_VersionUp"),
			okAction = OnCheckAssetBundleVersion
		});
	}
	
	private void OnCheckAssetBundleVersion() {
		Application.Quit();
	}
}
