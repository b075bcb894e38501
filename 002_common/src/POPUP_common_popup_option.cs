/*
 * Runs the options popup: InitComponent finds every widget by its hierarchy path and wires click
 * handlers, and Initialize then loads the toggles from PlayerPrefs, SoundManager and GameGlobal's
 * OwnerInfo and picks the starting tab. Most toggle handlers flip a stored flag, move the toggle's
 * knob and write the flag back. The profile, sex, public-info and friend-search settings also call
 * SendUpdateUserInfo. Language picks are staged in KeepLang and applied only by Do_LanguageType,
 * which reloads the scene. The language, account-connect and withdraw sub-popups are child objects
 * that are shown and hidden, and some of them point the back button at their own close handler and
 * later back at OnButton_btn_close.
 */
using UnityEngine;
using System;
using GodLib;
using Welmeza;
using UnityEngine.SceneManagement;

/// <summary>
/// Popup opened as PopupManager.POPUPTYPE.OPTION; Initialize must run before any handler, since
/// every handler uses fields that InitComponent fills.
/// </summary>
public class POPUP_common_popup_option : POPUP_Base
{
    #region definition

    #endregion

    #region variable

    #region component


    UIToggle _tgBGM;
    UIToggle _tgPush;
    UIToggle _tgPushTimeBox;
    UIToggle _tgGuildChatAlram;
    UIToggle _tgSound;
    UIToggle _tgProfilePhoto;
    UIToggle _tgGraphicLow;
    UIToggle _tgGraphicNormal;
    UIToggle _tgGraphicHigh;
    UIToggle _tgVibration;
    UIToggle _tgPermissionSearch;

    /// <summary>
    /// Indexed by OwnerInfo.sex: the handlers store 0 for woman, 1 for man and 2 for noone,
    /// matching the order the toggles are filled in.
    /// </summary>
    UIToggle[] _tgSelectSex = new UIToggle[3];
    /// <summary>
    /// Indexed by casting ResourceManager.VOICE_TYPE, so slots KOR and JAPAN must map to 0 and 1
    /// for this two-element array.
    /// </summary>
    UIToggle[] _tgSelectVoice = new UIToggle[2];
    UIToggle[] _tgSelectPublic = new UIToggle[2];
    /// <summary>
    /// Hint shown under the public/private radio, turned on only by Onbutton_btn_public_off.
    /// </summary>
    GameObject _goTooltip;

    UILabel _lblNick;

    UILabel _lblAccountSeq;

    /// <summary>
    /// Language sub-popup; the five _goSelect objects below are its per-button "selected" markers,
    /// and each marker's parent is the clickable button.
    /// </summary>
    GameObject _goPOPUP_LANGUAGE;
    GameObject _goSelectENG;
    GameObject _goSelectJPN;
    GameObject _goSelectKOR;
    GameObject _goSelectCH1;
    GameObject _goSelectCH2;

	GameObject _goPOPUP_ACCOUNT_CONNECT;
	GameObject _goPOPUP_WITHDRAW;

	GameObject _goOption;
	GameObject _goDetailOption;
	GameObject _goGameInfo;

    UIGrid _optionLeftGrid;
    UIGrid _optionRightGrid;
    UIGrid _gameInfoGrid;

    /// <summary>
    /// Staged language choice, seeded from the active language when the component is created; it
    /// changes ResourceManager.LangType only in Do_LanguageType, and Close_OnLanguage does not
    /// reset it, so the last staged pick is still marked the next time the language popup is
    /// opened.
    /// </summary>
    ResourceManager.LANGUAGE_TYPE KeepLang = ResourceManager.LangType;

    /// <summary>
    /// Screen-record on/off toggle, read and written through the "IOS_RECORD" pref.
    /// </summary>
    UIToggle _tgIOSRecord = null;
    
    
    #region event call back

    #endregion
    #endregion


    #endregion

    #region system method

    #region MonoBehaviour Component

    #endregion

    #region Custom

    /// <summary>
    /// Resolves every widget by path under this popup and binds handlers; a renamed or moved child
    /// in the prefab makes util.Find or util.GetComponent return nothing here, so paths must be
    /// kept in step with the prefab.
    /// </summary>
    void InitComponent()
	{
        _goOption = util.Find(gameObject, "option");
        _goDetailOption = util.Find(gameObject, "detailoption");
		_goGameInfo = util.Find (gameObject, "gameinfo");

        _tgBGM = util.GetComponent<UIToggle>(_goOption, "leftgrid/option_BGM/on_off_bt");
        _tgSound = util.GetComponent<UIToggle>(_goOption, "leftgrid/option_SoundEffect/on_off_bt");
        _tgProfilePhoto = util.GetComponent<UIToggle>(_goOption, "leftgrid/option_Picture/on_off_bt");
        _tgPermissionSearch = util.GetComponent<UIToggle>(_goOption, "leftgrid/option_Permission/on_off_bt");
        _tgPush = util.GetComponent<UIToggle>(_goOption, "rightgrid/option_Push_1/on_off_bt");
        _tgPushTimeBox = util.GetComponent<UIToggle>(_goOption, "rightgrid/option_Push_2/on_off_bt");
        _tgGuildChatAlram = util.GetComponent<UIToggle>(_goOption, "rightgrid/option_Push_3/on_off_bt");
        _tgVibration = util.GetComponent<UIToggle>(_goOption, "rightgrid/option_Autoplay/on_off_bt");

        _tgGraphicLow = util.GetComponent<UIToggle>(_goDetailOption, "option_07/radio/low");
        _tgGraphicNormal = util.GetComponent<UIToggle>(_goDetailOption, "option_07/radio/normal");
        _tgGraphicHigh = util.GetComponent<UIToggle>(_goDetailOption, "option_07/radio/high");
        _tgSelectSex[0] = util.GetComponent<UIToggle>(_goDetailOption, "option_09/radio/woman");
        _tgSelectSex[1] = util.GetComponent<UIToggle>(_goDetailOption, "option_09/radio/man");
        _tgSelectSex[2] = util.GetComponent<UIToggle>(_goDetailOption, "option_09/radio/noone");
        _tgSelectVoice[0] = util.GetComponent<UIToggle>(_goDetailOption, "option_12/radio/origin/radio");
        _tgSelectVoice[1] = util.GetComponent<UIToggle>(_goDetailOption, "option_12/radio/jp/radio");
        _tgSelectPublic[0] = util.GetComponent<UIToggle>(_goDetailOption, "option_13/radio/open");
        _tgSelectPublic[1] = util.GetComponent<UIToggle>(_goDetailOption, "option_13/radio/close");


        _goTooltip = util.Find(_goDetailOption, "option_13/radio/tooltip");
        _goTooltip.SetActive(false);

        _lblNick = util.GetComponent<UILabel>(gameObject, "commu/num");
        _lblAccountSeq = util.GetComponent<UILabel>(gameObject, "commu/nick");

        _goPOPUP_LANGUAGE = util.Find(gameObject, "POPUP_LANGUAGE");

        _optionLeftGrid = util.GetComponent<UIGrid>(gameObject, "option/leftgrid");
        _optionRightGrid = util.GetComponent<UIGrid>(gameObject, "option/rightgrid");
        _gameInfoGrid = util.GetComponent<UIGrid>(_goGameInfo, "Grid");

		GameObject goObj = null;

		// The language markers are looked up with null checks, and click handlers are bound below
		// only for markers that were found.
		goObj = util.Find(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_eng/select");
		if (null != goObj)
		{
			_goSelectENG = goObj;
		}
		goObj = util.Find(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_jp/select");
		if (null != goObj)
		{
            _goSelectJPN = goObj;
		}
		goObj = util.Find(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_kor/select");
		if (null != goObj)
		{
            _goSelectKOR = goObj;
		}

		
		goObj = util.Find(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch1/select");
		if (null != goObj)
		{
            _goSelectCH1 = goObj;
		}

		
		goObj = util.Find(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch2/select");
		if (null != goObj)
		{
            _goSelectCH2 = goObj;
		}


        // Forces Arial on every language button label, both normal and selected state, so each
        // language name is drawn with the same font.
        util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_eng/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_jp/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_kor/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch1/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch2/Label").UseArial = true;

        util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_eng/select/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_jp/select/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_kor/select/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch1/select/Label").UseArial = true;
		util.GetComponent<UILabel>(gameObject, "POPUP_LANGUAGE/panel/Grid/btn_ch2/select/Label").UseArial = true;
        
		_goPOPUP_ACCOUNT_CONNECT = util.Find(gameObject, "POPUP_ACCOUNT_CONNECT");
		_goPOPUP_WITHDRAW = util.Find(gameObject, "POPUP_WITHDRAW");


        // Clicking the dim background behind the popup closes it the same way as the close button.
        _cbClickBackBoard = OnButton_btn_close;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        UIEventListener.Get(_tgBGM.gameObject).onClick = OnButton_btn_bgm;
        UIEventListener.Get(_tgPush.gameObject).onClick = OnButton_btn_push;
        UIEventListener.Get(_tgPushTimeBox.gameObject).onClick = OnButton_btn_push_timebox;
        UIEventListener.Get(_tgGuildChatAlram.gameObject).onClick = OnButton_btn_guild_chat_alram;
        UIEventListener.Get(_tgSound.gameObject).onClick = OnButton_btn_sound_effect;
        UIEventListener.Get(_tgProfilePhoto.gameObject).onClick = OnButton_btn_profile_photo;
        UIEventListener.Get(_tgGraphicLow.gameObject).onClick = OnButton_btn_graphic_low;
        UIEventListener.Get(_tgGraphicNormal.gameObject).onClick = OnButton_btn_graphic_normal;
        UIEventListener.Get(_tgGraphicHigh.gameObject).onClick = OnButton_btn_graphic_high;
        UIEventListener.Get(_tgVibration.gameObject).onClick = Onbutton_btn_vibration;
        UIEventListener.Get(_tgPermissionSearch.gameObject).onClick = OnButton_btn_permission_search;
		UIEventListener.Get(_tgSelectSex[0].gameObject).onClick = Onbutton_btn_woman;
		UIEventListener.Get(_tgSelectSex[1].gameObject).onClick = Onbutton_btn_man;

		UIEventListener.Get(_tgSelectSex[2].gameObject).onClick = Onbutton_btn_noone;

		// Voice toggles are addressed by enum cast instead of literal indices so these bindings
		// follow the VOICE_TYPE order.
		UIEventListener.Get(_tgSelectVoice[(int)ResourceManager.VOICE_TYPE.KOR].gameObject).onClick = Onbutton_btn_origin;
		UIEventListener.Get(_tgSelectVoice[(int)ResourceManager.VOICE_TYPE.JAPAN].gameObject).onClick = Onbutton_btn_japan;

		UIEventListener.Get(_tgSelectPublic[0].gameObject).onClick = Onbutton_btn_public_on;
		UIEventListener.Get(_tgSelectPublic[1].gameObject).onClick = Onbutton_btn_public_off;

        // detail_info_type 1 means public and 0 means private; any other value leaves both radio
        // toggles unchecked.
        _tgSelectPublic[0].value = GameGlobal.Instance().OwnerInfo.detail_info_type == 1 ? true : false;
        _tgSelectPublic[1].value = GameGlobal.Instance().OwnerInfo.detail_info_type == 0 ? true : false;




		// Opens the language popup; the OK and close buttons bound below are the only ways to
		// commit or cancel a pick.
		UIEventListener.Get(util.Find(gameObject, "option/leftgrid/option_language/Button"))
            .onClick = OnButton_btn_language;

		if (null != _goSelectENG)
		{
			// Every language button shares OnLanguageSelect, which tells them apart by the button
			// object's name.
			UIEventListener.Get(_goSelectENG.transform.parent.gameObject).onClick = OnLanguageSelect;
		}
		if(null != _goSelectJPN)
		{
			UIEventListener.Get(_goSelectJPN.transform.parent.gameObject).onClick = OnLanguageSelect;
		}
		if(null != _goSelectKOR)
		{
			UIEventListener.Get(_goSelectKOR.transform.parent.gameObject).onClick = OnLanguageSelect;
		}
		if(null != _goSelectCH1)
		{
			UIEventListener.Get(_goSelectCH1.transform.parent.gameObject).onClick = OnLanguageSelect;
		}
		if(null != _goSelectCH2)
		{
			UIEventListener.Get(_goSelectCH2.transform.parent.gameObject).onClick = OnLanguageSelect;
		}

		// The opening-movie button is shown unless the UI define value for skipping the intro
		// movie is exactly 1.
		int iSv = DataManager.instance.GetUiDefineValue (UIDefine.TYPE.SKIP_INTRO_MOVIE);
		util.Find(_goGameInfo, "btn_opening").SetActive(1 != iSv);

        UIEventListener.Get(util.Find(gameObject, "POPUP_LANGUAGE/btn_ok"))
            .onClick = Do_LanguageType;

        UIEventListener.Get(util.Find(gameObject, "POPUP_LANGUAGE/btn_close"))
			.onClick = Close_OnLanguage;

        UIEventListener.Get(util.Find(gameObject, "POPUP_ACCOUNT_CONNECT/btn_ok"))
            .onClick = Do_account_connect;
        UIEventListener.Get(util.Find(gameObject, "POPUP_ACCOUNT_CONNECT/btn_close"))
                .onClick = Close_account_connect;

		UIEventListener.Get(util.Find(gameObject, "commu/btn_account_break"))
            .onClick = OnButton_btn_account_break;

		UIEventListener.Get(util.Find(gameObject, "POPUP_WITHDRAW/btn_ok"))
            .onClick = Do_account_break;
		UIEventListener.Get(util.Find(gameObject, "POPUP_WITHDRAW/btn_cancel"))
			.onClick = Close_account_break;
		UIEventListener.Get(util.Find(gameObject, "POPUP_WITHDRAW/btn_close"))
			.onClick = Close_account_break;

		// 탭.
		UIEventListener.Get(util.Find(gameObject, "tab/optionBtn"))
			.onClick = Onbutton_btn_option;
			// Marks the first tab as checked so the tab bar matches the option page that is active
			// by default.
			util.GetComponent<UIToggle> (gameObject, "tab/optionBtn").value = true;
		UIEventListener.Get(util.Find(gameObject, "tab/detailoptionBtn"))
			.onClick = Onbutton_btn_detailoption;
		UIEventListener.Get(util.Find(gameObject, "tab/gameInfoBtn"))
			.onClick = Onbutton_btn_gameInfo;

		// 게임 정보.
		UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_cscenter")).onClick = OnButton_btn_customer_center;
		UIEventListener.Get(util.Find(_goGameInfo, "btn_opening")).onClick = OnButton_btn_opening;
		UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_logout")).onClick = OnButton_btn_logout;
		UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_account_connect")).onClick = OnButton_btn_account_connect;
		UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_provision")).onClick = OnButton_btn_provision;
		UIEventListener.Get(util.Find(_goGameInfo, "btn_tutorial")).onClick = OnButton_btn_tutorial;
        UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_profile")).onClick = OnButton_btn_profile;
        UIEventListener.Get(util.Find(_goGameInfo, "btn_rulebook")).onClick = OnButton_btn_rulebook;
        UIEventListener.Get(util.Find(_goGameInfo, "Grid/btn_coupon")).onClick = OnButton_btn_Coupon;
        UIEventListener.Get(util.Find(gameObject, "commu/ico_fb")).onClick = OnButton_btn_facebook;

		// 심의 상황 등에 따라서 버튼 활성화를 다시 시킨다.
		if(GameGlobal.Instance ()._versionServerType == GameGlobal.VersionServerType.REVIEW
			&& GameGlobal.Instance ().patch_review_hide == true)
		{
			// On a review server with the review-hide flag set, the coupon and community buttons
			// are hidden; the rulebook button keeps whatever state the prefab gives it.
			NGUITools.SetActive(util.Find(_goGameInfo, "Grid/btn_coupon"), false);
			NGUITools.SetActive(util.Find(gameObject, "commu/ico_fb"), false);
		}
		else
		{
			// Otherwise the rulebook and community buttons are shown only when DataManager reports
			// their URL type as in use.
			NGUITools.SetActive(util.Find(_goGameInfo, "btn_rulebook"), DataManager.instance.GetUseURL (Define.eURL_TYPE.RULEBOOK));
			NGUITools.SetActive(util.Find(gameObject, "commu/ico_fb"), DataManager.instance.GetUseURL (Define.eURL_TYPE.COMMUNITY));
		}
		 

        // Version text is Major.Minor.patch.Revision, with the server patch version in the third
        // place; only the prefix differs for China builds.
        if (BuildSetting._isChina)
        {
            util.GetComponent<UILabel>(gameObject, "title/LabelVersion").text = $"版本 {BuildSetting.MajorVersion}.{BuildSetting.MinorVersion}.{GameGlobal.Instance().patch_Version}.{BuildSetting.RevisionNum}";
        }
        else
        {
            util.GetComponent<UILabel>(gameObject, "title/LabelVersion").text = $"Ver {BuildSetting.MajorVersion}.{BuildSetting.MinorVersion}.{GameGlobal.Instance().patch_Version}.{BuildSetting.RevisionNum}";
        }

		// 커뮤니티 바로가기 버튼.
		UISprite comto = util.GetComponent<UISprite> (gameObject, "commu/ico_fb");
		// Sets the community button's sprite.
		util.SetCommunityIco (comto);
        
		// The detail and game-info pages start hidden; Initialize chooses which page actually
		// shows.
		_goDetailOption.SetActive(false);
		_goGameInfo.SetActive (false);

        //화면 녹화 
        var trVideo = util.Find(gameObject, "option/rightgrid/option_video");
        // The recording row is hidden by default and shown below only for non-China builds.
        trVideo.SetActive(false);

        //안드로이드
		var trVideoBtnAndroidTr = util.Find(gameObject, "option/rightgrid/option_video/Button");

        // Marks the lookup as used.
        util.Unused(trVideoBtnAndroidTr);
		// The toggle is looked up in every build because Initialize reads its value
		// unconditionally.
		_tgIOSRecord = util.GetComponent<UIToggle>(gameObject, "option/rightgrid/option_video/on_off_bt");

        // Non-China builds show the row with the Android record button and hide the on/off toggle,
        // so that toggle is never visible here.
        if (!BuildSetting._isChina)
        {
            trVideo.SetActive(true);
            trVideoBtnAndroidTr.SetActive(true);
            _tgIOSRecord.gameObject.SetActive(false);

            UIEventListener.Get(trVideoBtnAndroidTr).onClick = OnButton_btn_video_android;
        }
    }
    #region popup override
    /// <summary>
    /// Order matters: base setup, then InitComponent to fill the fields, then page choice and value
    /// loading, which read those fields.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        InitComponent();


        // If a logout popup is already open under the GUI root, the popup opens on the game-info
        // tab; passing null works because Onbutton_btn_gameInfo ignores its argument.
        if (util.FindChildRecursive(GUIManager.Instance.transform, "COMMON_POPUP_LOGOUT") != null)
        {
            Onbutton_btn_gameInfo(null);
        }
        else
        {
            _goOption.SetActive(true);
            _goDetailOption.SetActive(false);
            _goGameInfo.SetActive(false);
        }

        //option
        _tgBGM.value = !SoundManager.instance._MuteBGM;
        _tgSound.value = !SoundManager.instance._MuteEffectSound;
        _tgPush.value = (PlayerPrefs.GetInt("PushSet", 1) == 1);
        _tgPushTimeBox.value = (PlayerPrefs.GetInt("PushSetTimeBox", 1) == 1);
        _tgGuildChatAlram.value = (PlayerPrefs.GetInt("GuildChatAlram", 1) == 1);
        _tgProfilePhoto.value = (PlayerPrefs.GetInt("ShowProfilePhoto", 1) == 1);
		// GRAPHIC_HIGH stores -1 low, 0 normal and 1 high, with normal as the default; a stored
		// value outside these three leaves every graphic radio unchecked.
		_tgGraphicLow.value = (PlayerPrefs.GetInt("GRAPHIC_HIGH", 0) == -1);
		_tgGraphicNormal.value = (PlayerPrefs.GetInt("GRAPHIC_HIGH", 0) == 0);
		_tgGraphicHigh.value = (PlayerPrefs.GetInt("GRAPHIC_HIGH", 0) == 1);
        _tgVibration.value = (PlayerPrefs.GetInt("Vibration", 1) == 1);
		_tgIOSRecord.value = (PlayerPrefs.GetInt("IOS_RECORD", 0) == 1);
        _tgPermissionSearch.value = GameGlobal.Instance().OwnerInfo.friend_search_flag;

        // Moves each knob to match the value just loaded, since setting .value does not move the
        // knob sprite.
        SettingToggleBtn(_tgBGM);
        SettingToggleBtn(_tgSound);
        SettingToggleBtn(_tgPush);
        SettingToggleBtn(_tgPushTimeBox);
        SettingToggleBtn(_tgGuildChatAlram);
        SettingToggleBtn(_tgProfilePhoto);
        SettingToggleBtn(_tgVibration);
        SettingToggleBtn(_tgPermissionSearch);
        SettingToggleBtn(_tgIOSRecord);


		// Checks only the toggle whose index equals OwnerInfo.sex; a sex outside 0 to 2 leaves all
		// three unchecked.
		int iSex = GameGlobal.Instance ().OwnerInfo.sex;
		for (int i = 0; i < _tgSelectSex.Length; i++)
		{
            if (i == iSex)
            {
                _tgSelectSex[i].value = true;
            }
            else
            {
                _tgSelectSex[i].value = false;
            }					
		}
		// KOR is checked only when the stored type equals KOR; any other stored value, including
		// an unknown one, checks JAPAN.
		_tgSelectVoice[(int)ResourceManager.VOICE_TYPE.KOR].value = PlayerPrefs.GetInt("SELECT_VOICE_TYPE", 0) == (int)ResourceManager.VOICE_TYPE.KOR ? true : false;
        _tgSelectVoice[(int)ResourceManager.VOICE_TYPE.JAPAN].value = PlayerPrefs.GetInt("SELECT_VOICE_TYPE", 0) == (int)ResourceManager.VOICE_TYPE.KOR ? false : true;

        SetUI_LanguageSelect();


        //account
        _lblAccountSeq.text = StringManager.Instance().GetString("s_membernumber_1", GameGlobal.Instance().OwnerInfo.accountSeq.ToString());
        // Labels are filled from localized format strings with the account number and the
        // byte-encoded nickname.
        _lblNick.text = StringManager.Instance().GetString("s_nickname_1", Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName));
        // The sub-popups start closed so that only the main page is visible.
        _goPOPUP_ACCOUNT_CONNECT.SetActive (false);
        _goPOPUP_WITHDRAW.SetActive(false);
        _goPOPUP_LANGUAGE.SetActive(false);

        // 옵션 left, right Grid
        _optionLeftGrid.Reposition();
        _optionRightGrid.Reposition();

        // Registers the back button to call OnButton_btn_close by name; the sub-popups later
        // retarget it by name with SetComponentEvent.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
    }
    #endregion



    /// <summary>
    /// Hides all five markers and then shows the one for KeepLang; a language outside these five
    /// leaves no marker shown.
    /// </summary>
    void SetUI_LanguageSelect()
    {
		_goSelectENG.SetActive(false);
		_goSelectJPN.SetActive(false);
		_goSelectKOR.SetActive(false);
		_goSelectCH1.SetActive(false);
		_goSelectCH2.SetActive(false);
            
        if (KeepLang == ResourceManager.LANGUAGE_TYPE.LT_ENGLISH)
        {
            _goSelectENG.SetActive(true);
        }
        else if (KeepLang == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
        {
            _goSelectJPN.SetActive(true);
        }
        else if (KeepLang == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
        {
            _goSelectKOR.SetActive(true);
        }
        else if (KeepLang == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
        {
            _goSelectCH1.SetActive(true);
        }
        else if (KeepLang == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
        {
            _goSelectCH2.SetActive(true);
        }
    }

    #region custom delegate function
    /// <summary>
    /// Calls SendPromoReward before closing the OPTION popup.
    /// </summary>
    void OnButton_btn_close(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_close");
		GameGlobal.Instance ().SendPromoReward();
		PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OPTION }, gameObject);
    }

	void OnButton_btn_opening(GameObject btnobj)
	{
		MLog.Log("OnButton_btn_opening");
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO });
	}

	void OnButton_btn_profile(GameObject btnobj)
	{
		// Sends a delayed ping before opening the platform main screen.
		NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG ();
		DradevoController.instance.OpenDradevoMain ();
	}

	void OnButton_btn_account_connect(GameObject btnobj)
	{
		MLog.Log("OnButton_btn_account_connect");
		_goPOPUP_ACCOUNT_CONNECT.SetActive (true);
	}

	/// <summary>
	/// Confirming account connection opens the platform main screen and leaves the connect
	/// sub-popup as it is.
	/// </summary>
	void Do_account_connect(GameObject btnobj)
	{
		NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG ();
		DradevoController.instance.OpenDradevoMain ();
	}

	void Close_account_connect(GameObject btnObj)
	{
		_goPOPUP_ACCOUNT_CONNECT.SetActive(false);
	}

    void OnButton_btn_customer_center(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_customer_center");

		util.ShowCustomerCenterPopup ();
    }

	/// <summary>
	/// China builds show the stipulation text in a popup; other builds open the policy URL in the
	/// external browser.
	/// </summary>
	void OnButton_btn_provision(GameObject btnobj)
	{
		MLog.Log("OnButton_btn_provision");
		if (BuildSetting._isChina == true)
		{
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.STIPULATION_CHINA, message = StringManager.Instance().GetChinaStipullation() });
		}
		else{
            Application.OpenURL (DataManager.instance.GetUrl (Define.eURL_TYPE.POLICY));		
		}
	}

    void OnButton_btn_language(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_language");

        _goPOPUP_LANGUAGE.SetActive(true);
        // Back now closes only the language sub-popup; Close_OnLanguage restores the popup-level
        // close.
        BackButtonController.instance.SetComponentEvent(this, "Close_OnLanguage", 0f);
    }

    /// <summary>
    /// Only stages the choice: KeepLang and the marker change, but the active language stays the
    /// same until Do_LanguageType; an unmatched button name leaves KeepLang unchanged.
    /// </summary>
    void OnLanguageSelect(GameObject btnObj)
    {
		GodLib.MLog.Log("OnLanguageSelect:" + btnObj.name);
		if (btnObj.name.Equals("btn_eng") == true)
		{
			KeepLang = ResourceManager.LANGUAGE_TYPE.LT_ENGLISH;
		}
		else if(btnObj.name.Equals("btn_jp") == true)
		{
			KeepLang = ResourceManager.LANGUAGE_TYPE.LT_JAPANESE;
		}
		else if(btnObj.name.Equals("btn_kor") == true)
		{
			KeepLang = ResourceManager.LANGUAGE_TYPE.LT_KOREAN;
		}
		else if(btnObj.name.Equals("btn_ch1") == true)
		{
			KeepLang = ResourceManager.LANGUAGE_TYPE.LT_CHINESE;
		}
		else if(btnObj.name.Equals("btn_ch2") == true)
		{
			KeepLang = ResourceManager.LANGUAGE_TYPE.LT_TAIWAN;
		}
		SetUI_LanguageSelect();
    }

    /// <summary>
    /// Choosing the language already active just hides the sub-popup; a different choice is
    /// committed and the game reloads through the "scene_clear" scene.
    /// </summary>
    void Do_LanguageType(GameObject btnObj)
    {
        if (KeepLang == ResourceManager.LangType)
        {
			_goPOPUP_LANGUAGE.SetActive(false);
            return;
        }


        ResourceManager.LangType = KeepLang;
        // Sets the language-change flag in GameGlobal and the CHANGE_LOCAL pref before the scene
        // reload.
        GameGlobal.Instance().change_Language = true;
        PlayerPrefs.SetInt("CHANGE_LOCAL", 1);
        // 언어 변경시 Push가 오면 팝업이 이상한 경우가 생기므로 변경과 동시에 푸쉬 off.
        PlayerPrefs.SetInt("LOCAL_PUSH", 0);
        // LOCAL_PUSH is set to 0 and LOCAL_PUSH_CLEAR to 1 alongside the language change.
        PlayerPrefs.SetInt("LOCAL_PUSH_CLEAR", 1);
        SceneManager.LoadScene("scene_clear");
    }

	void Close_OnLanguage(GameObject btnObj)
	{
		_goPOPUP_LANGUAGE.SetActive(false);
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_close", 0f);
	}

	/// <summary>
	/// Builds the coupon page URL as {server}/coupon/event with the game code, AES-encrypted
	/// account sequence, mcc and language, and opens it in the browser.
	/// </summary>
	void OnButton_btn_Coupon(GameObject btnobj)
	{
        MLog.Log("OnButton_btn_Coupon");
        string server = "http://203.0.113.10/gsys";
        string mcc = "450";
        string lan = "KO";
        // The literal defaults above are overwritten here by the platform settings before the URL
        // is built.
        server = DradevoInfoSettings.Instance.Server.sys;
        mcc = DradevoInfoSettings.Instance.Account.mcc;
        lan = DradevoHelper.DradevoLanguage;
        
        string encUid = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
        Application.OpenURL(string.Format("{0}/coupon/event?gcode={1}&uid={2}&mcc={3}&lan={4}",
          new object[] { 
            server, // 0
            DradevoInfoSettings.GameCode,            // 1
            encUid,                                 // 2
            mcc,                                    // 3
            lan                                     // 4
          }));
	}

	void OnButton_btn_logout(GameObject btnobj)
	{
		MLog.Log("OnButton_btn_logout");

        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.LOGOUT});
        // Shows the logout popup first, then closes this one using the base class's own
        // _PopupInfo.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_account_break(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_account_break");

		// A user who belongs to a guild (guild seq above 0) gets a failure message instead of the
		// withdraw confirmation.
		if(GameGlobal.Instance().OwnerGuildSeq > 0)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("ACCOUNT_BREAK_FAIL_BY_GUILD") });
		}
		else
		{
			_goPOPUP_WITHDRAW.SetActive(true);
			BackButtonController.instance.SetComponentEvent(this, "Close_account_break", 0f);
		}
    }

    void Do_account_break(GameObject btnObj)
    {
		// Sends the withdrawal request and closes the whole options popup without waiting for a
		// reply.
		NetworkProcess.Instance ().Send_CG_ACCOUNT_WITHDRAWAL ();
		PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OPTION }, gameObject);
    }

	void Close_account_break(GameObject btnObj)
	{
		_goPOPUP_WITHDRAW.SetActive(false);
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_close", 0f);
	}

	void OnButton_btn_facebook(GameObject btnObj)
	{
		MLog.Log("OnButton_btn_facebook");

		NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG ();
		Application.OpenURL (DataManager.instance.GetUrl (Define.eURL_TYPE.COMMUNITY));
	}

	void OnButton_btn_rulebook(GameObject btnobj)
	{
		MLog.Log ("OnButton_btn_rulebook");

		NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG ();
		Application.OpenURL (DataManager.instance.GetUrl (Define.eURL_TYPE.RULEBOOK));
	}

	void OnButton_btn_tutorial(GameObject btnobj)
	{
		MLog.Log ("OnButton_btn_tutorial");

		// Moves to the lobby first if the player is elsewhere, then closes this popup and starts
		// the story tutorial.
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, true);
		PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OPTION }, gameObject); 
		StorymodeManager.Instance.Start(0, 1);
	}



	/// <summary>
	/// "BGMSet" flips on each click: a stored 0 (the default when unset) mutes the BGM and saves 1,
	/// and a stored 1 unmutes it and saves 0.
	/// </summary>
	void OnButton_btn_bgm(GameObject btnobj)
    {
        bool bIsMute = PlayerPrefs.GetInt("BGMSet") == 0 ? true : false;
        _tgBGM.value = !bIsMute;
        PlayerPrefs.SetInt("BGMSet", bIsMute ? 1 : 0);
        SoundManager.instance._MuteBGM = bIsMute;
        
        // Knob x is -16 + 35 * value, so off sits at -16 and on at 19, the same formula used by
        // SettingToggleBtn.
        util.Find(_tgBGM.gameObject, "btn").transform.localPosition = new Vector2(-16 + 35 * (Convert.ToInt32(_tgBGM.value)), 0);
    }

    /// <summary>
    /// Despite the variable name, bIsMute ends up true when photos are shown: a stored 1 (default)
    /// flips to 0 and hides photos.
    /// </summary>
    void OnButton_btn_profile_photo(GameObject btnobj)
    {
		bool bIsMute = PlayerPrefs.GetInt("ShowProfilePhoto", 1) == 1 ? true : false;
		bIsMute = !bIsMute;
		_tgProfilePhoto.value = bIsMute;
		SettingToggleBtn(_tgProfilePhoto);
		PlayerPrefs.SetInt("ShowProfilePhoto", bIsMute ? 1 : 0);

		// Sends the updated user info after the pref is saved.
		GameGlobal.Instance ().SendUpdateUserInfo ();
    }

	/// <summary>
	/// Only in the guild agit scene, clears and reloads the agit characters so a new graphic level
	/// is applied to them.
	/// </summary>
	void AdjustAgitGraphic()
	{
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_AGIT)
			return;

		GUIAgit agit = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
		if(agit != null)
		{
			agit.ClearCharacterAndReload();
		}
	}

	void OnButton_btn_graphic_low(GameObject btnobj)
	{
		// Each graphic button writes its level, reapplies the frame rate from it and refreshes the
		// agit scene if it is open.
		PlayerPrefs.SetInt ("GRAPHIC_HIGH", -1);
		GameGlobal.Instance ().SetFrameRate ();
		AdjustAgitGraphic();
	}

	void OnButton_btn_graphic_normal(GameObject btnobj)
	{
		PlayerPrefs.SetInt ("GRAPHIC_HIGH", 0);
		GameGlobal.Instance ().SetFrameRate ();
		AdjustAgitGraphic();
	}

	void OnButton_btn_graphic_high(GameObject btnobj)
	{
		PlayerPrefs.SetInt ("GRAPHIC_HIGH", 1);
		GameGlobal.Instance ().SetFrameRate ();
		AdjustAgitGraphic();
	}

    void OnButton_btn_sound_effect(GameObject btnobj)
    {
        // Same flip as BGM on "SoundSet": a stored 0 or unset value mutes effects and saves 1.
        bool bIsMute = PlayerPrefs.GetInt("SoundSet") == 0 ? true : false;
        _tgSound.value = !bIsMute;
        PlayerPrefs.SetInt("SoundSet", bIsMute ? 1 : 0);
        SoundManager.instance._MuteEffectSound = bIsMute;
        
        util.Find(_tgSound.gameObject, "btn").transform.localPosition = new Vector2(-16 + 35 * (Convert.ToInt32(_tgSound.value)), 0);
    }

    void OnButton_btn_push(GameObject btnobj)
    {
        // PushSet defaults to 1; after the flip, true means push is enabled.
        bool bIsMute = PlayerPrefs.GetInt("PushSet", 1) == 1 ? true : false;
        bIsMute = !bIsMute;
        _tgPush.value = bIsMute;
        SettingToggleBtn(_tgPush);
        PlayerPrefs.SetInt("PushSet", bIsMute ? 1 : 0);

        DateTime dtCurrentTime = System.DateTime.Now;
        // Today's date as yyyy-MM-dd is passed into the consent or refusal toast.
        string strtime = dtCurrentTime.ToString("yyyy-MM-dd");
		if (bIsMute)
		{
			// Turning on re-arms platform push and the common, tournament and siege local pushes,
			// but turning off cancels only the COMMON local push type.
			DradevoController.instance.PushAlarmOn();

            
            LocalPushController.SetPushOnCommon();
            LocalPushController.SetPushOnTournament();
            LocalPushController.SetPushOnSiege();

            PopupManager.ShowToastID("advertise_push_agree", strtime);
        } else {
            DradevoController.instance.PushAlarmOff();
			LocalPushController.SetPushOff(LocalPushController.TYPE.COMMON);
            PopupManager.ShowToastID("advertise_push_reject", strtime);
        }
    }


	void OnButton_btn_push_timebox(GameObject btnobj)
	{
        // Same flip pattern on PushSetTimeBox, arming or cancelling only the time-box local push.
        bool bIsMute = PlayerPrefs.GetInt("PushSetTimeBox", 1) == 1 ? true : false;
        bIsMute = !bIsMute;
        _tgPushTimeBox.value = bIsMute;
        SettingToggleBtn(_tgPushTimeBox);
        PlayerPrefs.SetInt("PushSetTimeBox", bIsMute ? 1 : 0);
        if (bIsMute)
        {
            LocalPushController.SetPushOnTimeBox();
            PopupManager.ShowToastID("s2340_2");
        } else {
            LocalPushController.SetPushOff(LocalPushController.TYPE.TIMEBOX);
            PopupManager.ShowToastID("s2341_2");
        }
	}

    /// <summary>
    /// Only stores the flag; nothing else is called here.
    /// </summary>
    void OnButton_btn_guild_chat_alram(GameObject btnobj)
    {
        bool bIsMute = PlayerPrefs.GetInt("GuildChatAlram", 1) == 1 ? true : false;
        bIsMute = !bIsMute;
        _tgGuildChatAlram.value = bIsMute;
        SettingToggleBtn(_tgGuildChatAlram);
        PlayerPrefs.SetInt("GuildChatAlram", bIsMute ? 1 : 0);
    }

	/// <summary>
	/// Vibration defaults to 1 (on); this handler only saves the flipped flag.
	/// </summary>
	void Onbutton_btn_vibration(GameObject btnobj)
	{
		bool bIsMute = PlayerPrefs.GetInt("Vibration", 1) == 1 ? true : false;
		bIsMute = !bIsMute;
		_tgVibration.value = bIsMute;
		SettingToggleBtn(_tgVibration);
		PlayerPrefs.SetInt("Vibration", bIsMute ? 1 : 0);
	}

	/// <summary>
	/// Each sex button writes its array index into OwnerInfo.sex and sends the user info to the
	/// server.
	/// </summary>
	void Onbutton_btn_woman(GameObject btn_obj)
	{
		GameGlobal.Instance ().OwnerInfo.sex = 0;

		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	void Onbutton_btn_man(GameObject btn_obj)
	{
		GameGlobal.Instance ().OwnerInfo.sex = 1;

		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	void Onbutton_btn_noone(GameObject btn_obj)
	{
		GameGlobal.Instance ().OwnerInfo.sex = 2;

		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	void OnButton_btn_permission_search(GameObject btnobj)
	{
		// Flips the friend-search permission on OwnerInfo and sends it to the server.
		GameGlobal.Instance ().OwnerInfo.friend_search_flag = GameGlobal.Instance ().OwnerInfo.friend_search_flag == false ? true : false;

        _tgPermissionSearch.value = GameGlobal.Instance().OwnerInfo.friend_search_flag;
        SettingToggleBtn(_tgPermissionSearch);

		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	/// <summary>
	/// Saves the voice choice and switches ResourceManager.UseJapaneseVoice to match.
	/// </summary>
	void Onbutton_btn_origin(GameObject btn_obj)
	{
		PlayerPrefs.SetInt("SELECT_VOICE_TYPE", (int)ResourceManager.VOICE_TYPE.KOR);
		ResourceManager.UseJapaneseVoice = false;
	}

	void Onbutton_btn_japan(GameObject btn_obj)
	{
		PlayerPrefs.SetInt("SELECT_VOICE_TYPE", (int)ResourceManager.VOICE_TYPE.JAPAN);
		ResourceManager.UseJapaneseVoice = true;
	}

	void Onbutton_btn_public_on(GameObject btn_obj)
	{
		// Public (1) hides the hint, private (0) shows it; both send the new value to the server.
		_goTooltip.SetActive (false);
		GameGlobal.Instance ().OwnerInfo.detail_info_type = 1;
		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	void Onbutton_btn_public_off(GameObject btn_obj)
	{
		
		_goTooltip.SetActive (true);
		GameGlobal.Instance ().OwnerInfo.detail_info_type = 0;
		GameGlobal.Instance ().SendUpdateUserInfo ();
	}

	/// <summary>
	/// Tab pages are mutually exclusive: each tab handler activates one page and deactivates the
	/// other two.
	/// </summary>
	void Onbutton_btn_option(GameObject btn_obj)
	{
		_goOption.SetActive (true);
		_goDetailOption.SetActive (false);
		_goGameInfo.SetActive (false);
	}

	void Onbutton_btn_detailoption(GameObject btn_obj)
	{
        _goOption.SetActive (false);
		_goDetailOption.SetActive (true);
		_goGameInfo.SetActive (false);
	}

	void Onbutton_btn_gameInfo(GameObject btn_obj)
	{
        _goOption.SetActive (false);
		_goDetailOption.SetActive (false);
		_goGameInfo.SetActive (true);

        // Sets the tab toggles by hand because this is also called from Initialize, not only by a
        // tab click.
        util.GetComponent<UIToggle>(gameObject, "tab/optionBtn").value = false;
        util.GetComponent<UIToggle>(gameObject, "tab/detailoptionBtn").value = false;
        util.GetComponent<UIToggle>(gameObject, "tab/gameInfoBtn").value = true;

        // Re-lays out the game-info grid after the page becomes active.
        _gameInfoGrid.Reposition();
	}




	/// <summary>
	/// Moves the toggle's "btn" child to x = -16 when off or 19 when on.
	/// </summary>
	void SettingToggleBtn(UIToggle toggle)
	{
		util.Find(toggle.gameObject, "btn").transform.localPosition = new Vector2(-16 + 35 * (Convert.ToInt32(toggle.value)), 0);
	}

	#endregion

    #region 녹화

    /// <summary>
    /// Opens the Google Play Games video recording UI and reports the record-button mission; China
    /// builds get a toast instead.
    /// </summary>
    void OnButton_btn_video_android(GameObject go)
    {
        if (BuildSetting._isChina == false)
        {
            GPGSController.instance.LaunchVideoRecordUI();
            GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_RECORD_BUTTON);
        }
        else
        {
            PopupManager.ShowToastID("DO_NOT_SUPPORT_RECORD");
        }
    }
    

    void OnButton_btn_video_ios(GameObject go)
    {
        // If ReplayKit is unavailable the flag is forced off with a toast; otherwise the stored
        // IOS_RECORD value is flipped.
        bool bIsActiveRecord = PlayerPrefs.GetInt("IOS_RECORD", 0) == 1 ? true : false;

        if (Rarebyte.REK.UnityReplayKit.Instance.IsReplayKitAvailable == false)
        {
            bIsActiveRecord = false;
            PopupManager.ShowToastID("DO_NOT_SUPPORT_RECORD");
        }
        else
        {
            bIsActiveRecord = !bIsActiveRecord;
        }

        _tgIOSRecord.value = bIsActiveRecord;
        SettingToggleBtn(_tgIOSRecord);
        PlayerPrefs.SetInt("IOS_RECORD", bIsActiveRecord ? 1 : 0);

        // Shows or hides the record UI to match, then reports the record-button mission whether or
        // not recording is available.
        GUIManager.Instance.ShowRecordUI(bIsActiveRecord);

        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_RECORD_BUTTON);

    }
    #endregion

    #endregion

    #endregion
}
