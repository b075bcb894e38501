/*
 * Drives a channel-selection screen with a wallet label, four channel buttons, a back button and a
 * row of grade images. Each time the screen is enabled, Initialize looks up components the first
 * time only, clears the global agit data, refreshes the labels and restarts the grade animation.
 * If the global quick-match flag is set, it also opens the instance-item popup. The guild button
 * component is added during that lookup and is initialized after it. Button handlers open popups
 * through PopupManager, and the practice, confirm and test paths first ask for OK/Cancel
 * confirmation when IsTournamentApplicant is true. The last grade shown is kept in PlayerPrefs
 * under "JOY_GRADE" so the next display can tell whether the grade went up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Define;

public class GUIchannel_NEW : UIRootEx
{
    /// <summary>
    /// Created by AddComponent inside InitComponent, so it stays null until the first OnEnable has
    /// run Initialize; OnEnable then calls its Initialize on every enable.
    /// </summary>
    public GUIChannelGuildButton _guiChannelGuildButton;

    /// <summary>
    /// The enum values are used as indexes into _goGrade and are compared as ints with the stored
    /// grade, so the order matters: BRONZE is 0 and CHALLENGER is 6, giving seven image slots.
    /// </summary>
    public enum GRADE
    {
        BRONZE,
        SILVER,
        GOLD,
        PLATINUM,
        DIAMOND,
        MASTER,
        CHALLENGER,
    }

    /// <summary>
    /// Holds a button GameObject plus an optional icon child; the icon is only looked up by Init,
    /// so a button set up through InitPractice has no icon.
    /// </summary>
    class BtnJoy
    {
        public GameObject _Go;

        GameObject _goTenTenIcon;

        public BtnJoy()
        {
        }

        public void Init(GameObject go)
        {
            _Go = go;
            _goTenTenIcon = util.Find(go, "ico_tenten", true);
        }

        public void InitPractice(GameObject go)
        {
            _Go = go;
        }

        /// <summary>
        /// Tolerates a null icon, which is what InitPractice leaves. The icon is shown or hidden by
        /// util.IsTenTenEventTime only when this is called, and InitComponent is the only caller.
        /// </summary>
        public void SetInfo()
        {
            if (_goTenTenIcon != null)
                _goTenTenIcon.SetActive(util.IsTenTenEventTime());
        }
    }

    /// <summary>
    /// 시작하기(입문자체험)버튼
    /// </summary>
    BtnJoy _btnPractice = new BtnJoy();
    /// <summary>
    /// 실전자체험(성공률100%) 버튼정보
    /// </summary>
    BtnJoy _btnGenius = new BtnJoy();

    UILabel _lblMyJoy;

    /// <summary>
    /// Sized CHALLENGER + 1 (7) so every GRADE value is a valid index.
    /// </summary>
    GameObject[] _goGrade = new GameObject[(int)GRADE.CHALLENGER + 1];

    /// <summary>
    /// Becomes true at the end of Initialize, so later enables skip InitComponent and reuse the
    /// components found the first time.
    /// </summary>
    bool _initiazlied = false;

    public bool Initiazlied
    {
        get { return _initiazlied; }
    }

    /// <summary>
    /// Must run before SetInfo, which writes to _lblMyJoy and reads _btnGenius._Go. Button wiring:
    /// btn_01 opens single-mode select, btn_02 goes to the genius handler, btn_03 gets the guild
    /// button component, and btn_04 goes to practice.
    /// </summary>
    void InitComponent()
    {
        _lblMyJoy = util.GetComponent<UILabel>(gameObject, "Anchor/Joy_info/money/num_label");


        _btnPractice.InitPractice(util.Find(gameObject, "Anchor/chnnel_list/btn_01"));
        _btnGenius.Init(util.Find(gameObject, "Anchor/chnnel_list/btn_02"));

        _btnPractice.SetInfo();
        _btnGenius.SetInfo();

        GameObject go = util.Find(gameObject, "Anchor/chnnel_list/btn_03");
        _guiChannelGuildButton = go.AddComponent<GUIChannelGuildButton>();

        UIEventListener.Get(_btnPractice._Go).onClick = this.OnButton_btn_select_singlemode;
        UIEventListener.Get( _btnGenius._Go).onClick = OnButton_btn_genius;
        UIEventListener.Get(util.Find(gameObject, "Anchor/chnnel_list/btn_04")).onClick = this.OnButton_btn_select_practice;

        GameObject topButton = util.Find(gameObject, "AnchorTop/title_title/btn_back");
        UIEventListener.Get(topButton).onClick = OnButton_Btn_back;

        _goGrade[(int)GRADE.BRONZE] = util.Find(gameObject, "Anchor/channel_img/bronze");
        _goGrade[(int)GRADE.SILVER] = util.Find(gameObject, "Anchor/channel_img/silver");
        _goGrade[(int)GRADE.GOLD] = util.Find(gameObject, "Anchor/channel_img/gold");
        _goGrade[(int)GRADE.PLATINUM] = util.Find(gameObject, "Anchor/channel_img/platinum");
        _goGrade[(int)GRADE.DIAMOND] = util.Find(gameObject, "Anchor/channel_img/diamond");
        _goGrade[(int)GRADE.MASTER] = util.Find(gameObject, "Anchor/channel_img/master");
        _goGrade[(int)GRADE.CHALLENGER] = util.Find(gameObject, "Anchor/channel_img/challenger");

        // Starts with every grade image hidden; PlayGradeAnimation later activates at most one of
        // them.
        for (int i = 0; i < _goGrade.Length; ++i)
            _goGrade[i].SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Must come before the guild button call, because on the first enable
        // _guiChannelGuildButton is created inside Initialize.
        Initialize();

        _guiChannelGuildButton.Initialize();
    }

    void Initialize()
    {
        if (!_initiazlied)
        {
            InitComponent();
        }

        // Runs on every enable, not only the first.
        GameGlobal.Instance()._agitData.Clear();

        SetInfo();

        if (GameGlobal.Instance()._QuickMatch._Use)
            AdjustQuickStart();

		// The back handler is registered by method name on every Initialize, not just the first
		// one.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_Btn_back");

        _initiazlied = true;
    }

    // 캐릭터 변경후 갱신
    public void Refresh()
    {
        SetInfo();
    }

    void AdjustQuickStart()
    {
        // The flag is cleared before the popup opens, so a later enable does not reopen it.
        GameGlobal.Instance()._QuickMatch._Use = false;

        {
            PopupInfo popup_info = new PopupInfo();

            popup_info.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;

            GameObject go = PopupManager.ShowPopupEx(popup_info);

            POPUP_common_popup_instance ret = go.GetComponent<POPUP_common_popup_instance>();
            if (ret != null)
            {
                // Grade type and map come from the quick-match data before the popup is
                // initialized with the resulting current grade type. If the popup has no
                // POPUP_common_popup_instance component, none of this is set.
                GameGlobal.Instance().SetCurGradeType(GameGlobal.Instance()._QuickMatch._PlayType);
                GameGlobal.Instance().SetCurMapId(GameGlobal.Instance()._QuickMatch._MapID);
                ret.Initialize(GameGlobal.Instance().currentGradeType);
            }
        }
    }

    void SetInfo()
    {
        _lblMyJoy.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().WalletInfo.joy_value, true);

        // The sub-label on the genius button shows GetMatchingRoomJoy of the current wallet joy
        // value, formatted with the second argument false, unlike the main label.
        MojitoLocalize ret = util.GetComponent<MojitoLocalize>(_btnGenius._Go, "sub/sub_label");

        if (ret != null)
            ret.Set(StringManager.Instance().GetStringFromMoney(DataManager.instance.GetMatchingRoomJoy(GameGlobal.Instance().WalletInfo.joy_value), false));

        StopCoroutine("PlayGradeAnimation");
        StartCoroutine(PlayGradeAnimation());
    }

    IEnumerator PlayGradeAnimation()
    {
        // Falls back to 0 (BRONZE) when nothing has been stored yet.
        int beforeGrade = PlayerPrefs.GetInt("JOY_GRADE", 0);
		int currentGrade = 0;

			currentGrade = DataManager.instance.GetJoyGrade(GameGlobal.Instance().WalletInfo.joy_value);
		
		// Being in last week's ranker list overrides the wallet-based grade with CHALLENGER (6).
		if(FriendManager.instance._lstLastWeekRankerAsset.Exists(x => x.userkey == GameGlobal.Instance()._account_Seq))
		{
			currentGrade = (int)GUIchannel_NEW.GRADE.CHALLENGER;
		}

        // The new grade is stored before the animation plays, so the next display compares against
        // this value, while this run still uses the old value held in beforeGrade.
        PlayerPrefs.SetInt("JOY_GRADE", currentGrade);

        string inAnimationName = "user_grade_in";
        // "user_grade_up_in" plays when the current grade is above the stored one, for example 3
        // stored and 4 current plays the grade-up intro.
        if (beforeGrade < currentGrade)
        {
            inAnimationName = "user_grade_up_in";
        }

        // Hides every grade image first, so only one can be visible after a refresh.
        int nIndex = 0;
        while (nIndex < _goGrade.Length)
        {
            _goGrade[nIndex].SetActive(false);
            ++nIndex;
        }

        Animation aniGrade = null;

        // If the current grade has no image (for example 9 with 7 slots), the stored previous
        // grade's image is shown instead. If neither fits, nothing is shown and no animation
        // plays.
        if (currentGrade < _goGrade.Length)
        {
            _goGrade[currentGrade].SetActive(true);
            aniGrade = _goGrade[currentGrade].GetComponent<Animation>();
        }
        else if (beforeGrade < _goGrade.Length)
        {
            _goGrade[beforeGrade].SetActive(true);
            aniGrade = _goGrade[beforeGrade].GetComponent<Animation>();
        }

        if (aniGrade != null)
        {
            // Waits for the intro clip to finish before switching to the idle clip.
            yield return StartCoroutine(util.WaitAnimation(aniGrade, inAnimationName));
            aniGrade.Play("user_grade_idle");
        }
    }

    // 메인화면으로...
    public void OnButton_Btn_back(GameObject btnobj)
    {
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
    }

	/// <summary>
	/// 지금 토너먼트 준결승 이상 경기중인지 참여자리스트 안에 있는지 체크
	/// </summary>
	bool IsTournamentApplicant()
	{
        TOURNAMENT_INFO info = GameGlobal.Instance().tournamentInfo;

        // With no tournament info this is always false; stage index 0 or below is also always
        // false.
        if (info.info == null) return false;

        int currentNormalStageIndex = info.stageIndex;
        float nowTime = TimeManager.GetCurrntUTCTime();

        if (0 < currentNormalStageIndex)
        {
            // Window 1 is the 600 units (timestamp units) before the current stage begins, for a
            // current-round applicant. For example, with begin 10000 and now 9500, the result is
            // true.
            if (nowTime < info.info.timestampForStageBegin[currentNormalStageIndex])
            {
                // 참가신청기간
                if (info.info.timestampForStageBegin[currentNormalStageIndex] - 600 < nowTime && info.IsCurrentRoundApplicant())
                {
                    return true;
                }
            }
            else if (info.info.timestampForStageEnd[currentNormalStageIndex] < nowTime && info.info.timestampForStageBegin[currentNormalStageIndex - 1] - 600 < nowTime)
            {
                // 참가신청기간에 참여신청했고 90강전(사전편성) 준비시간이 되어서 승급된 경우
                if (-1 < info._tournamentPlayInfo.tindex && info._tournamentPlayInfo.matchResult == (int)Define.TOURNAMENT_MATCH_RESULT.TMR_WIN)
                {
                    return true;
                }
            }
        }

        return false;
	}

    /// <summary>
    /// Free settings popup (_IsFree true); ExecuteConfirm opens the same popup with _IsFree false.
    /// </summary>
    void ExecutePractice()
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.SETTINGS,
            arg = new POPUP_common_popup_setting.ARG()
            {
                _IsFree = true,

            }
        });
    }

    public void OnButton_btn_practice(GameObject btnobj)
    {
		// When the player is a tournament applicant, the popup opens only after OK in the
		// confirmation; Cancel does nothing here.
		if(IsTournamentApplicant())
		{
			PopupManager.ShowPopupEx(new PopupInfo
            {
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () => { ExecutePractice(); }
			});
		}
		else
		{
            ExecutePractice();
		}
    }

    void ExecuteConfirm()
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.SETTINGS,
            arg = new POPUP_common_popup_setting.ARG()
            {
                _IsFree = false,
            }
        });
    }

    public void OnButton_Btn_Confirm(GameObject btnobj)
    {
		if(IsTournamentApplicant())
		{
			PopupManager.ShowPopupEx(new PopupInfo
                        {
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () => { ExecuteConfirm(); }
			});
		}
		else
		{
            ExecuteConfirm();
		}
    }

    public void OnButton_btn_genius(GameObject btnobj)
    {
        {
            SoundInfo info = new SoundInfo()
            {
                soundName = "Sound/Voice_Mode_RookieTouch",
                isBGM = false,
            };

            SoundManager.instance.Play(info);
        }
        // btnobj is not read by the confirm handler, so null is passed.
        OnButton_Btn_Confirm(null);
    }

    public void OnButton_btn_select_practice(GameObject btnobj)
    {
        {
            SoundInfo info = new SoundInfo()
            {
                soundName = "Sound/UI_Main",
                isBGM = false,
            };

            SoundManager.instance.Play(info);
        }

        // The grade type is set before the practice flow, so the settings popup opens with AI_2
        // already selected, even if the tournament prompt is then cancelled.
        GameGlobal.Instance().SetCurGradeType(PLAY_TYPE.PLAY_TYPE_AI_2);
        OnButton_btn_practice(null);
    }

    public void OnButton_btn_select_singlemode(GameObject btnobj)
    {
        PopupManager.ShowPopupEx(new PopupInfo
                        {
            popupType = PopupManager.POPUPTYPE.SINGLE_MODE_SELECT
        });
    }

    void OnButton_btn_test_mode(GameObject go)
    {
        // Same flow as practice except the settings popup also gets _IsTest true, and both
        // branches build that argument separately.
        GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);

		if(IsTournamentApplicant())
		{
			PopupManager.ShowPopupEx(new PopupInfo{

				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				
				message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () =>
                {
                    PopupManager.ShowPopupEx(new PopupInfo()
                    {
                        popupType = PopupManager.POPUPTYPE.SETTINGS,
                        arg = new POPUP_common_popup_setting.ARG()
                        {
                            _IsFree = true,
                            _IsTest = true
                        }
                    });
                }
			});
		}
		else
		{
			PopupManager.ShowPopupEx(new PopupInfo
            {
				popupType = PopupManager.POPUPTYPE.SETTINGS,
				arg = new POPUP_common_popup_setting.ARG()
				{
					_IsFree = true,
					_IsTest = true
				}
			});
		}
    }

    public void OnButton_btn_guild_off(GameObject btnObj)
    {
        // A player who has not joined a guild gets the guide message; a joined player gets a
        // different OK message, and neither path goes further.
        if (!GuildManager.instance.IsGuildJoin())
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OK,
                message = StringManager.Instance().GetString("Guild_Guide_Popup1")
            });
            return;
        }
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OK,
            message = StringManager.Instance().GetString("NONE_GUILD_TIME")
        });
    }
}
