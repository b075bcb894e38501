/*
 * Runs a channel-selection screen. Each time it is enabled, it wires up its buttons on the first
 * pass only. It then refreshes the joy balance, the match-cost label and the guild-match ticket
 * marker, and replays the ladder grade animation. Button handlers open popups: single-mode select,
 * settings in free or paid form, and guild notices. The practice and confirm paths first check
 * whether the player is inside a tournament window and, if so, ask for confirmation. Shared state
 * is read from and written to GameGlobal: wallet, grade type, map id, quick-match request and
 * tournament info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIchannel : UIRootEx
{
    public GUIChannelGuildButton _guiChannelGuildButton;
    public GUIChannelSiegeButton _guiChannelSiegeButton;

    /// <summary>
    /// Holds one channel button object. Init also looks up its ten-ten icon, while InitPractice
    /// leaves that icon null, so SetInfo does nothing for a button set up that way.
    /// </summary>
    class BtnJoy
    {
        public GameObject _Go;
        GameObject _goTenTenIcon;

        public BtnJoy() { }

        public void Init(GameObject go)
        {
            _Go = go;
            _goTenTenIcon = util.Find(go, "ico_tenten", true);
        }
        public void InitPractice(GameObject go)
        {
            _Go = go;
        }

        public void SetInfo()
        {
            if(_goTenTenIcon != null)
            {
                _goTenTenIcon.SetActive(util.IsTenTenEventTime());
            }
        }
    }
    BtnJoy _btnSingle = new BtnJoy();
    BtnJoy _btnGenius = new BtnJoy();

    UILabel _lblMyJoy;

    /// <summary>
    /// Becomes true at the end of Initialize, so InitComponent runs on the first enable only and
    /// later enables just refresh the displayed values.
    /// </summary>
    bool _initiazlied = false;
    public bool Initiazlied
    {
        get
        {
            return _initiazlied;
        }
    }

    void InitComponent()
    {
        _lblMyJoy = util.GetComponent<UILabel>(gameObject, "Anchor/Joy_info/money/num_label");

        _btnSingle.InitPractice(util.Find(gameObject, "Anchor/chnnel_list/btn_01"));
        _btnGenius.Init(util.Find(gameObject, "Anchor/chnnel_list/btn_03"));

        _btnSingle.SetInfo();
        _btnGenius.SetInfo();

        // These components are added once, on the first initialization, and are re-initialized on
        // every enable in OnEnable.
        _guiChannelGuildButton = util.Find(this.gameObject, "Anchor/chnnel_list/btn_04").AddComponent<GUIChannelGuildButton>();
        _guiChannelSiegeButton = util.Find(this.gameObject, "Anchor/chnnel_list/btn_05").AddComponent<GUIChannelSiegeButton>();

        UIEventListener.Get(_btnSingle._Go).onClick = OnButton_btn_select_singlemode;
        UIEventListener.Get(_btnGenius._Go).onClick = OnButton_btn_genius;
        UIEventListener.Get(util.Find(gameObject, "Anchor/chnnel_list/btn_02")).onClick = OnButton_btn_select_practice;

        GameObject btnBack = util.Find(gameObject, "AnchorTopLeft/title_title/btn_back");
        UIEventListener.Get(btnBack).onClick = OnButton_Btn_back;

        _ladderGradeImage.Initialize(util.Find(gameObject, "Anchor/channel_img"));
        // SetInfo null-checks this marker before toggling it.
        _goLimitGuildMatchJoy = util.Find(gameObject, "Anchor/chnnel_list/btn_04/guild_match_joy_limited");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Initialize();

        // Runs after Initialize, so on the first enable the button components already exist when
        // they are initialized.
        _guiChannelGuildButton.Initialize();
        _guiChannelSiegeButton.Initialize();
    }

    void Initialize()
    {
        if (!_initiazlied)
        {
            InitComponent();
        }
        GameGlobal.Instance()._agitData.Clear();
        SetInfo();

        // A pending quick-match request is handled here, after SetInfo has refreshed the screen.
        if(GameGlobal.Instance()._QuickMatch._Use)
            AdjustQuickStart();

        // The back handler is registered by method name, so this string must stay equal to
        // OnButton_Btn_back.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_Btn_back", 0.0f, null);

        _initiazlied = true;
    }
    public void Refresh()
    {
        SetInfo();
    }

    void AdjustQuickStart()
    {
        // The request flag is cleared before the popup opens, so re-enabling the screen does not
        // open the purchase popup a second time.
        GameGlobal.Instance()._QuickMatch._Use = false;

        var param = new PopupInfo();
        param.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;
        var p = PopupManager.ShowPopupEx(param);
        POPUP_common_popup_instance pop = p.GetComponent<POPUP_common_popup_instance>();
        if (pop != null)
        {
            // The grade type and map id are copied from the quick-match data first, because the
            // popup is initialized with currentGradeType.
            GameGlobal.Instance().SetCurGradeType(GameGlobal.Instance()._QuickMatch._PlayType);
            GameGlobal.Instance().SetCurMapId(GameGlobal.Instance()._QuickMatch._MapID);
            pop.Initialize(GameGlobal.Instance().currentGradeType, false, false);
        }
    }

    void SetInfo()
    {
        _lblMyJoy.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().WalletInfo.joy_value, true);

        var lblSub = util.GetComponent<MojitoLocalize>(_btnGenius._Go, "sub/sub_label");
        if (null != lblSub)
        {
            // The cost shown on the genius button comes from the current balance through
            // GetMatchingRoomJoy, so it changes whenever the balance changes.
            long needJoy = DataManager.instance.GetMatchingRoomJoy(GameGlobal.Instance().WalletInfo.joy_value);
            lblSub.Set(StringManager.Instance().GetStringFromMoney(needJoy, false));
        }

        var ticketObj = util.Find(gameObject, "Anchor/chnnel_list/btn_04/normal/ico_ticket");
        // The UI define value is multiplied by 100,000,000. For example, a define value of 5 gives
        // a threshold of 500,000,000 joy. A balance below it hides the ticket icon and shows the
        // limited marker; otherwise the reverse.
        var guildMatchLimitedJoy = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.GUILDMATCH_LIMIT_JOY) * 100000000L;
        if(GameGlobal.Instance().WalletInfo.joy_value < guildMatchLimitedJoy)
        {
            ticketObj.SetActive(false);
            if(_goLimitGuildMatchJoy != null)
            {
                _goLimitGuildMatchJoy.SetActive(true);
            }
        }
        else
        {
            ticketObj.SetActive(true);
            if (_goLimitGuildMatchJoy != null)
            {
                _goLimitGuildMatchJoy.SetActive(false);
            }
        }

        // Every SetInfo call, including Refresh, restarts the grade animation coroutine.
        util.StartSingleCoroutine(this, Co_PlayGradeAnimation());
    }

    UIDefine.LadderGradeImage _ladderGradeImage = new UIDefine.LadderGradeImage();
    GameObject _goLimitGuildMatchJoy;

    IEnumerator Co_PlayGradeAnimation()
    {
        // Waits one frame, then refreshes the parent panel before the grade image is set and
        // animated.
        yield return null;

        GetComponentInParent<UIPanel>().Refresh();

        int beforeGrade = GameGlobal.Instance().gameRecordInfo.ladder_reward_grade;
        int currentGrade = GameGlobal.Instance().gameRecordInfo.ladder_grade;
        string inAnimationName = "user_grade_in";

        // A reward grade greater than the current grade selects the up animation. For example,
        // before 5 and current 3 plays user_grade_up_in, while equal values play user_grade_in.
        if (beforeGrade > currentGrade)
        {
            inAnimationName = "user_grade_up_in";
        }
        _ladderGradeImage.Set((Define.RANK_LADDER_GROUP_GRADE)currentGrade);

        Animation ani = util.GetComponent<Animation>(_ladderGradeImage._goCurGrade);

        // Waits for the in animation to finish, then switches to the idle loop.
        yield return StartCoroutine(util.WaitAnimation(ani, inAnimationName));

        ani.Play("user_grade_idle");
    }

    public void OnButton_Btn_back(GameObject btnobj)
    {
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
    }

    /// <summary>
    /// Returns true only when stageIndex is above zero and the time falls in one of two windows.
    /// The first is the 600 units just before the current stage begins, and only if the player
    /// applied for the current round. The second is after the current stage ends but later than 600
    /// before the previous stage began, and only if the play info has a non-negative tindex and a
    /// win result. For example, if the stage begins at 10,000 and the time is 9,500, then 9,400
    /// &lt; 9,500, so an applicant gets true.
    /// </summary>
    bool IsTournamentApplicant()
    {
        var tournamentInfo = GameGlobal.Instance().tournamentInfo;
        if (tournamentInfo.info == null)
        {
            return false;
        }

        var stageIndex = tournamentInfo.stageIndex;
        var current = TimeManager.GetCurrntUTCTime();

        if (0 < stageIndex)
        {
            if (current < tournamentInfo.info.timestampForStageBegin[stageIndex]) // 시작전
            {
                if (tournamentInfo.info.timestampForStageBegin[stageIndex] - 600 < current && tournamentInfo.IsCurrentRoundApplicant())
                    return true;
            }
            else if (tournamentInfo.info.timestampForStageEnd[stageIndex] < current // 차단
                && tournamentInfo.info.timestampForStageBegin[stageIndex - 1] - 600 < current)     // 이전차단..
            {
                if (-1 < tournamentInfo._tournamentPlayInfo.tindex && tournamentInfo._tournamentPlayInfo.matchResult == (int)Define.TOURNAMENT_MATCH_RESULT.TMR_WIN)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens settings in free form; ExecuteConfirm below opens the same popup with _IsFree false.
    /// </summary>
    void ExecutePractice()
    {
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SETTINGS, arg = new POPUP_common_popup_setting.ARG() { _IsFree = true } });
    }
    // 연습 시작하기 눌렀을때
    public void OnButton_btn_practice(GameObject btnobj)
    {
        // When the check passes, practice starts only if the player presses OK in the warning;
        // cancel leaves the screen as it is.
        if (IsTournamentApplicant())
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () =>
                {
                    ExecutePractice();
                }
            });
            return;
        }

        ExecutePractice();
    }

    void ExecuteConfirm()
    {
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SETTINGS, arg = new POPUP_common_popup_setting.ARG() { _IsFree = false } });
    }
    // 가입됐으면서 출전하기 눌렀을때
    public void OnButton_Btn_Confirm(GameObject btnobj)
    {
        if (IsTournamentApplicant())
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () =>
                {
                    ExecuteConfirm();
                }
            });
            return;
        }

        ExecuteConfirm();
    }

    public void OnButton_btn_genius(GameObject btnobj)
    {
        SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Mode_RookieTouch" });
        // The genius button reuses the confirm path, including its tournament warning.
        OnButton_Btn_Confirm(null);
    }

    public void OnButton_btn_select_practice(GameObject btnobj)
    {
        SoundManager.instance.Play(new SoundInfo { soundName = "Sound/UI_Main" });
        // The AI_2 grade type is set before the practice path, so the settings popup opens with
        // that type.
        GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);
        OnButton_btn_practice(null);
    }

    public void OnButton_btn_select_singlemode(GameObject btnobj)
    {
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SINGLE_MODE_SELECT });
    }

    void OnButton_btn_test_mode(GameObject go)
    {
        GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);
        if (IsTournamentApplicant())
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("Tournament_40"),
                okAction = () =>
                {
                    PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SETTINGS, arg = new POPUP_common_popup_setting.ARG() { _IsFree = true, _IsTest = true } });
                }
            });
        }
        else
        {
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SETTINGS, arg = new POPUP_common_popup_setting.ARG() { _IsFree = true, _IsTest = true } });
        }
    }

    public void OnButton_btn_guild_off(GameObject btnObj)
    {
        // Players outside a guild get the join guide, while guild members get the off-hours
        // notice.
        if (GuildManager.instance.IsGuildJoin() == false)
        {
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("Guild_Guide_Popup1") });
        }
        else
        {
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("NONE_GUILD_TIME") });
        }
    }
}
