/*
 * Runs the guild lobby panel. It loads a prefab, binds its child widgets and click handlers once,
 * then fills them from the guild manager's cached guild, member, stamp and emblem data and from
 * the data manager's level tables. Initialize clears the widgets through SetEmpty and then calls
 * Refresh, which runs the stamp, shop, emblem, rank and cooperation sections in turn. Button
 * handlers send network requests, and their callbacks call Refresh or RefreshStampBtn again. Three
 * coroutines check the clock once a second for the stamp countdown, emblem expiry and cooperation
 * schedule end, and each refreshes the panel or sends a guild info update when its target time
 * passes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Define;
public class GUIGuildLobby : MonoBehaviour
{
    /// <summary>
    /// Holds every widget reference in one object, so SetEmpty can pass the whole set to
    /// util.SetEmpty in a single call.
    /// </summary>
    private class Comp
    {
        /// <summary>
        /// The tab wrappers are created with the holder, so InitComponent can call Init on them and
        /// Initialize can call SetOn without null checks.
        /// </summary>
        public UIDefine.BtnTab _btnTabNotice = new UIDefine.BtnTab();
        public UIDefine.BtnTab _btnTabAbout = new UIDefine.BtnTab();

        public GameObject _goHelp;

        public UITexture _texGuildFlag;

        public UILabel _lblGuildName;
        public UILabel _lblGuildMasterNick;
        public UILabel _lblGuildMemberCount;
        public UILabel _lblGuildAbout;
        public UILabel _lblGuildNotice;

        public UILabel  _lblStampRewardRemainTime;
        public UILabel  _lblStampRewardBaloon;

        public UITexture _texGuildRankGradeIco;
        public UILabel _lblGuildRank;
        public UILabel _lblGuildRankPoint;

        public GameObject _goBtnTime;
        public GameObject _goBtnAttend;
        public GameObject _goBtnReward;
        
        public GameObject _goBtnSetting;
        public GameObject _goBtnAboutWrite;
        public GameObject _goBtnNoticeWrite;

        /// <summary>
        /// These find the same three paths as _goBtnTime, _goBtnAttend and _goBtnReward.
        /// InitComponent sets the starting state through the earlier three, while RefreshStampBtn
        /// and the click bindings use these.
        /// </summary>
        public GameObject _goBtnStampRemainTime;
        public GameObject _goBtnStampAttend;
        public GameObject _goBtnStampReward;
        public UIProgressBar _prgStampExp;
        /// <summary>
        /// Two-value label filled with the current and required stamp experience, both already
        /// formatted as strings.
        /// </summary>
        public MojitoLocalize _mllStampExp;
        public GameObject _goStampExpMax;

        #region 길드 랭크
        /// <summary>
        /// Refresh shows exactly one of these two: the no-join panel only inside the current week
        /// window when the guild's week rank points are zero or less.
        /// </summary>
        public GameObject _goJoinRankInfo; 
        public GameObject _goNoJoinRankInfo;
        #endregion

        #region 길드 협동
        public GameObject _goCoopStepMax;
        /// <summary>
        /// Shown for 3.5 seconds by CoShowCoopStepMax when a cooperation buff applies for a new
        /// op_rankname value.
        /// </summary>
        public GameObject _goCoopStepMaxAlert;
        public UIProgressBar _uiProgressCoopPoint;
        public UILabel _lblCoopStep;
        public UISprite _spRewardBtnStep;
        public GameObject _goBtnCoopReward;
        public GameObject _goBtnCoopInfo;
        /// <summary>
        /// Popup of current and required cooperation points; opened by tapping the progress bar and
        /// hidden 2 seconds later through CloseCoopPoint_info.
        /// </summary>
        public GameObject _goBtnViewAlert;
        public GameObject _goBtnView;
        public GameObject _goIcoCoopBuff;
        #endregion

        #region 길드 보급
        public GameObject _goBtnShopDonation;
        public GameObject _goBtnShopDonation_Max;
        public UIProgressBar _proShopProgress;
        public MojitoLocalize _mlProShopNum;
        
        public UILabel _lblGuildCoin;
        public UILabel _lblGuildDonation;
        public GameObject _goShopExpMax;
        public UILabel _lblGuildShopLevel;
        #endregion

        #region 길드 엠블렘
        public GameObject _goEmblemOn;
        public GameObject _goEmblemOff;
        public MojitoLocalize _mlEmblemLevel;
        public UILabel _lblEmblemInfo;
        /// <summary>
        /// Component on the emblem prefab instance; SetGuildEmblem initializes it and ProcessLeave
        /// stops its countdown coroutine.
        /// </summary>
        public ITEM_guild_emblem _itemGuildEmblem;
        #endregion
    }

    /// <summary>
    /// Parent guild UI that supplies the write popup and OnReceive_OwnerInfo. It is set in
    /// Initialize, so the write, reward and stamp handlers need Initialize to have run first.
    /// </summary>
    GUIguild _owner;

    Comp _c = new Comp();
    /// <summary>
    /// Makes InitComponent run only on the first Initialize, so later calls skip the child lookups
    /// and listener setup.
    /// </summary>
    bool _initialized = false;

    #region UNITY_BASE
    /// <summary>
    /// Loads and instantiates the lobby prefab under the given parent and attaches this component.
    /// The caller must still call Initialize, because widget binding happens only there.
    /// </summary>
    public static GUIGuildLobby Create(Transform trParent)
    {
        GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_UI_LOBBY") as GameObject;
        GameObject go = ResourceManager.Instantiate(prefab, trParent);
	    return go.AddComponent<GUIGuildLobby>();
    }

    /// <summary>
    /// Resolves child objects by path relative to this object, so the paths must match the prefab
    /// hierarchy. Every later method reads the references stored here.
    /// </summary>
    void InitComponent()
    {
        _c._goHelp = util.Find(gameObject, "btn_info/detail");

        _c._btnTabNotice.Init(util.Find(gameObject, "left/btn_tab_notice"));
        _c._btnTabAbout.Init(util.Find(gameObject, "left/btn_tab_about"));

        _c._texGuildFlag = util.GetComponent<UITexture>(gameObject, "left/guild_title/national_flag/flag");

        _c._lblGuildName = util.GetComponent<UILabel>(gameObject, "left/guild_title/Label");
        // Arial is switched on only for the labels that show the guild name, master nickname,
        // about text and notice text, not for the member count.
        _c._lblGuildName.UseArial = true;

        _c._lblGuildMasterNick = util.GetComponent<UILabel>(gameObject, "left/guild_master/master/name");
        _c._lblGuildMasterNick.UseArial = true;

        _c._lblGuildMemberCount = util.GetComponent<UILabel>(gameObject, "left/guild_master/member/name");

        _c._lblGuildAbout = util.GetComponent<UILabel>(gameObject, "left/btn_tab_about/on/board/Label");
        _c._lblGuildAbout.UseArial = true;

        _c._lblGuildNotice = util.GetComponent<UILabel>(gameObject, "left/btn_tab_notice/on/board/Label");
        _c._lblGuildNotice.UseArial = true;

        _c._texGuildRankGradeIco = util.GetComponent<UITexture>(gameObject, "left/rank/join/medal/Texture");
        _c._lblGuildRank = util.GetComponent<UILabel>(gameObject, "left/rank/join/medal/label_rank");
        _c._lblGuildRankPoint = util.GetComponent<UILabel>(gameObject, "left/rank/join/medal/label_point");

        _c._goBtnTime = util.Find(gameObject, "right/btn_time");
        _c._goBtnAttend = util.Find(gameObject, "right/btn_attend");
        _c._goBtnReward = util.Find(gameObject, "right/btn_reward");
        // Starting state shows only the attend button until RefreshStampBtn picks the real one.
        _c._goBtnTime.SetActive(false);
        _c._goBtnAttend.SetActive(true);
        _c._goBtnReward.SetActive(false);

        _c._lblStampRewardRemainTime = util.GetComponent<UILabel>(gameObject, "right/btn_time/Label");
        _c._lblStampRewardBaloon = util.GetComponent<UILabel>(gameObject, "right/btn_reward/tip_panel/tip/Label");

        _c._goBtnSetting = util.Find(gameObject, "left/guild_title/btn_setting");
        _c._goBtnAboutWrite = util.Find(gameObject, "left/btn_tab_about/btn_modify");
        _c._goBtnNoticeWrite = util.Find(gameObject, "left/btn_tab_notice/btn_modify");

        _c._goBtnStampAttend = util.Find(gameObject, "right/btn_attend");
        _c._goBtnStampRemainTime = util.Find(gameObject, "right/btn_time");
        _c._goBtnStampReward = util.Find(gameObject, "right/btn_reward");
        _c._prgStampExp = util.GetComponent<UIProgressBar>(gameObject, "right/attend_progress");
        _c._mllStampExp = util.GetComponent<MojitoLocalize>(gameObject, "right/attend_progress/num");
        _c._goStampExpMax = util.Find(gameObject, "right/attend_progress/num_max");

        _c._goJoinRankInfo = util.Find(gameObject, "left/rank/join");         
        _c._goNoJoinRankInfo = util.Find(gameObject, "left/rank/no_join");

        _c._goCoopStepMax = util.Find(gameObject, "left/cooperation_reward/reward_icon");
        _c._goCoopStepMaxAlert = util.Find(gameObject, "cooperation_reward_alert");
        _c._uiProgressCoopPoint = util.GetComponent<UIProgressBar>(gameObject, "left/cooperation_reward/progress");
        _c._lblCoopStep = util.GetComponent<UILabel>(gameObject, "left/cooperation_reward/reward_rank");
        _c._spRewardBtnStep = util.GetComponent<UISprite>(gameObject, "left/cooperation_reward/btn_reward/btn_skin/Sprite");
        _c._goBtnCoopReward = util.Find(gameObject, "left/cooperation_reward/btn_reward");
        _c._goBtnCoopInfo = util.Find(gameObject, "left/cooperation_reward/btn_info");
        _c._goBtnViewAlert = util.Find(gameObject, "left/cooperation_reward/btn_view/btn_view_alert");
        _c._goBtnView = util.Find(gameObject, "left/cooperation_reward/btn_view");
        _c._goIcoCoopBuff = util.Find(gameObject, "left/guild_title/Label/cooperation_icon");

        _c._goBtnShopDonation = util.Find(gameObject, "right/guild_shop/progress/btn_donation");
        _c._goBtnShopDonation_Max = util.Find(gameObject, "right/guild_shop/progress/btn_donation_max");
        _c._proShopProgress = util.GetComponent <UIProgressBar>(util.Find(gameObject, "right/guild_shop/progress"));
        _c._mlProShopNum = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "right/guild_shop/num"));
        _c._goShopExpMax = util.Find(gameObject, "right/guild_shop/num_max");
        _c._lblGuildCoin = util.GetComponent<UILabel>(util.Find(gameObject, "right/guild_coin/num"));
        _c._lblGuildDonation = util.GetComponent<UILabel>(util.Find(gameObject, "right/guild_donation/num"));
        _c._lblGuildShopLevel = util.GetComponent<UILabel>(util.Find(gameObject, "right/guild_shop/name"));

        _c._goEmblemOn = util.Find(gameObject, "right/emblem/on");
        _c._goEmblemOff = util.Find(gameObject, "right/emblem/off");
        // Emblem level and info labels sit under the "on" object, so they are visible only when
        // SetGuildEmblem activates that branch.
        _c._mlEmblemLevel = util.GetComponent<MojitoLocalize>(util.Find(_c._goEmblemOn, "emblem/info/lv"));
        _c._lblEmblemInfo = util.GetComponent<UILabel>(util.Find(_c._goEmblemOn, "emblem/info/info_label"));
        // The emblem component is taken from, or added to, the object held by the PrefabInstance,
        // not the placeholder itself.
        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "right/emblem/PI_EMBLEM");
        _c._itemGuildEmblem = util.GetOrAddComponent<ITEM_guild_emblem>(pi.Instance);

        // Assigning onClick replaces any earlier delegate on that listener instead of adding one.
        UIEventListener.Get(_c._btnTabAbout._Go).onClick = OnButton_btn_about;
        UIEventListener.Get(_c._btnTabNotice._Go).onClick = OnButton_btn_notice;

        UIEventListener.Get(_c._goBtnSetting).onClick = OnButton_btn_setting;
        UIEventListener.Get(_c._goBtnAboutWrite).onClick = OnButton_btn_about_write;
        UIEventListener.Get(_c._goBtnNoticeWrite).onClick = OnButton_btn_notice_write;

        UIEventListener.Get(util.Find(gameObject, "right/btn_out")).onClick = OnButton_btn_out;

        UIEventListener.Get(_c._goBtnStampAttend).onClick = OnButton_btn_stamp_attned;
        UIEventListener.Get(_c._goBtnStampRemainTime).onClick = OnButton_btn_stamp_remaintime;
        UIEventListener.Get(_c._goBtnStampReward).onClick = OnButton_btn_stamp_reward;
        // The info button inside each of the three stamp states opens the same stamp reward popup.
        UIEventListener.Get(util.Find(_c._goBtnStampAttend, "btn_info")).onClick = OnButton_btn_stamp_info;
        UIEventListener.Get(util.Find(_c._goBtnStampRemainTime, "btn_info")).onClick = OnButton_btn_stamp_info;
        UIEventListener.Get(util.Find(_c._goBtnStampReward, "btn_info")).onClick = OnButton_btn_stamp_info;

        // The flag handler itself returns early for plain members, so the tap does nothing for
        // them.
        UIEventListener.Get(util.Find(gameObject, "left/guild_title/national_flag")).onClick = OnButton_btn_national_flag;
        UIEventListener.Get(util.Find(gameObject, "left/guild_title/national_flag")).onClick = OnButton_btn_national_flag; 
        UIEventListener.Get(util.Find(gameObject, "left/guild_title/national_flag")).onClick = OnButton_btn_national_flag; 

        UIEventListener.Get(util.Find(gameObject, "left/rank/btn_rank")).onClick = OnButton_btn_rank; 
        UIEventListener.Get(util.Find(gameObject, "left/rank/btn_reward")).onClick = OnButton_btn_reward; 

        // Tapping the cooperation progress bar opens the point popup, not a separate button.
        UIEventListener.Get(util.Find(gameObject, "left/cooperation_reward/progress")).onClick = OnButton_btn_coop_point_info;
        UIEventListener.Get(_c._goBtnCoopReward).onClick = OnButton_btn_coop_reward; 
        UIEventListener.Get(_c._goBtnCoopInfo).onClick = OnButton_btn_coop_info; 

        UIEventListener.Get(_c._goBtnShopDonation).onClick = OnButton_btn_shop_donation;

        // The help button and the close area inside the help detail both toggle the same detail
        // object.
        UIEventListener.Get(util.Find(gameObject, "btn_info")).onClick = OnButton_btn_help;
        UIEventListener.Get(util.Find(gameObject, "btn_info/detail/TouchClose/BC")).onClick = OnButton_btn_help;
    }
    #endregion UNITY_BASE

//-------------------------------------------------------------------
    public void Initialize(GUIguild guiGuild)
    {
        // The owner is replaced on every call, even when the components were already bound.
        _owner = guiGuild;

        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }

        // The object is activated before refreshing, because Refresh starts a coroutine only when
        // the object is active in the hierarchy.
        gameObject.SetActive(true);

        // The notice tab is selected again on every Initialize, whichever tab was open before.
        _c._btnTabNotice.SetOn(true);
        _c._btnTabAbout.SetOn(false);

        // SetEmpty clears stale values first. RefreshStampBtn is called again after Refresh
        // because Refresh returns right after SetEmpty when no guild info is cached, and the stamp
        // buttons would otherwise keep their cleared state.
        SetEmpty();
        Refresh();
        RefreshStampBtn();
    }

    /// <summary>
    /// Chooses one of three stamp buttons by comparing the member's stamp_time with the start of
    /// today, counted in seconds. With today starting at 1,000,000: a stamp at 950,000 falls in
    /// yesterday and shows the reward button; one at 900,000 is older and shows attend; one at
    /// 1,010,000 is from today and shows the countdown. It then updates the stamp experience bar.
    /// </summary>
    void RefreshStampBtn()
    {
        // Default state is set before the null check, so a missing owner record leaves only the
        // attend button visible and the experience bar untouched.
        _c._goBtnStampAttend.SetActive(true);
        _c._goBtnStampRemainTime.SetActive(false);
        _c._goBtnStampReward.SetActive(false);

        GuildUserInfo owner_user_info = GuildManager.instance._ownerInfo;
        if (owner_user_info == null)
            return;

        // One day is taken as 86400, so yesterday's window is [today_start - 86400, today_start).
        long today_start_time = TimeManager.NowDayTime();
        long yesturday_start_time = today_start_time - 86400L;

        // Attend is hidden first, and each branch below turns its own button back on.
        _c._goBtnStampAttend.SetActive(false);
        if (yesturday_start_time <= owner_user_info.stamp_time && owner_user_info.stamp_time < today_start_time)
        {
            _c._goBtnStampReward.SetActive(true);
    
            // The balloon is filled from the cached stamp info right away. When nothing is cached,
            // it is requested and filled again in the callback.
            SetStampBollon();
            if (GuildManager.instance._guildStampInfo == null)
            {
                GuildManager.instance.SendGuildStampInfo((success) => 
                {
                    // The comparison with null uses Unity's overloaded equality, so it also
                    // catches a component destroyed while the request was pending.
                    if(this == null || gameObject == null) return;
                    if (success == false)
                        return;
                    
                    SetStampBollon();
                });
            }
        }
        else if(owner_user_info.stamp_time < today_start_time)
        {
            // A stamp older than yesterday means the member can stamp again today.
            _c._goBtnStampAttend.SetActive(true);
        }
        else
        {
            _c._goBtnStampRemainTime.SetActive(true);

            // Stopping by name first means repeated refreshes keep only one countdown running;
            // stopping by string works only because it is started by string.
            StopCoroutine("CoRemainTime");
            StartCoroutine("CoRemainTime");
        }

        // Experience for the current guild level; a difference of zero is taken as the top level.
        int lobby_stamp_level = GuildManager.instance.GetGuildLevel();
        long lobby_exp_current = GuildManager.instance.GetGuildStampDisplayExp(lobby_stamp_level);
        long lobby_exp_diff = GuildManager.instance.GetGuildStampDiffExp(lobby_stamp_level);

        bool exp_max = (lobby_exp_diff == 0);
        _c._goStampExpMax.SetActive(exp_max);
        _c._mllStampExp.gameObject.SetActive(!exp_max);

        // Both numbers use group separators in the game's culture; for example, 1234 may show as
        // "1,234".
        _c._mllStampExp.Set(lobby_exp_current.ToString("N0", ResourceManager.GetCultureInfo()),
                            lobby_exp_diff.ToString("N0", ResourceManager.GetCultureInfo()));

        // For example, current 300 with difference 1200 gives a bar of 0.25. The max case sets the
        // bar to 0 and avoids dividing by zero.
        if(exp_max == false)
            _c._prgStampExp.value = (float)lobby_exp_current / (float)lobby_exp_diff; 
        else
            _c._prgStampExp.value = 0f;
    }

    /// <summary>
    /// The target is fixed once at the start of the next day. When it passes, RefreshStampBtn runs
    /// with the new day start, so a stamp made earlier today now falls in "yesterday" and the
    /// reward button appears.
    /// </summary>
    IEnumerator CoRemainTime()
    {
        long tomorrowTime = TimeManager.NowDayTime() + 86400L;
        long remainedTime = 0;

        while (true)
        {
            remainedTime = tomorrowTime - TimeManager.GetCurrntUTCTime();
            if (remainedTime <= 0)
            {
                RefreshStampBtn();
                yield break; 
            }

            // This label text is also reused in the toast shown after a successful attend.
            _c._lblStampRewardRemainTime.text = StringManager.Instance().TimeToStrHMS(remainedTime);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Picks the reward tier for the guild's stamp count by scanning the tier list from the end and
    /// taking the first entry whose memberCount the count reaches. With tiers 5, 10 and 20 in that
    /// order and a count of 12, the scan skips 20 and stops at 10.
    /// </summary>
    void SetStampBollon()
    {
        GuildStampInfo guild_stamp = GuildManager.instance._guildStampInfo;
        if (guild_stamp == null)
        {
            // Without cached stamp info, the balloon is blanked rather than left showing old text.
            _c._lblStampRewardBaloon.text = string.Empty;
            return;
        }
        
        GUILD_STAMP_INFO guild_stamp_info = null;
        for (int i = DataManager.instance._guildStampInfoList.Count - 1; i >= 0; --i)
        {
            GUILD_STAMP_INFO info = DataManager.instance._guildStampInfoList[i];
            if (guild_stamp.count >= info.memberCount)
            {
                guild_stamp_info = info;
                break;
            }
        }

        // A count below every tier returns without changing the label.
        if (guild_stamp_info == null)
            return;

        REWARD_ITEM_INFO rewardInfo = guild_stamp_info.rewardItemInfo;
        // Builds the reward text from the tier's item type, amount and item id.
        string rewardItemString 
            = StringManager.Instance().GetItemCountString((ITEM_TYPE)rewardInfo.reward_ItemType, rewardInfo.reward_iteminfo_value, rewardInfo.reward_iteminfoID,false);

        _c._lblStampRewardBaloon.text 
            = StringManager.Instance().GetSpecialString("GUILD_STAMP_REWARD_DESC3", guild_stamp.count, rewardItemString);
    }

    /// <summary>
    /// After util.SetEmpty, it hides the manager-only buttons and puts the cooperation section back
    /// at its step 1 state.
    /// </summary>
    void SetEmpty()
    {
        util.SetEmpty(_c);

        _c._goBtnSetting.SetActive(false);
        _c._goBtnNoticeWrite.SetActive(false);
        _c._goBtnAboutWrite.SetActive(false);

        _c._uiProgressCoopPoint.value = 0f;
        // Step 1 is formatted into the localized step template. The sprite name follows the same
        // "{step}_deco" pattern that SetCoopRewardInfo uses.
        _c._lblCoopStep.text = string.Format(StringManager.Instance().GetString("Guild_cooperation_01"), 1);
        _c._spRewardBtnStep.spriteName = "1_deco";
        _c._goBtnCoopReward.SetActive(false);

        _c._goBtnViewAlert.SetActive(false);

        _c._goIcoCoopBuff.SetActive(false);

        _c._goCoopStepMaxAlert.SetActive(false);
    }

    /// <summary>
    /// Shows guild coins from the inventory, the member's donation points and the shop level
    /// progress. In _guildShopLevel, entry [L-1].limitExp is the start of level L. At level 2 with
    /// limits of 1000 and 2500 and shop_exp 1600, the bar shows 600 of 1500, which is 0.4.
    /// </summary>
    void SetGuildShop()
    {
        _c._lblGuildCoin.text = StringManager.Instance().GetStringThousandMarking(GameGlobal.Instance().Inventory.GetGuildCoinCount());

        if (GuildManager.instance._ownerInfo != null)
        {
            _c._lblGuildDonation.text = StringManager.Instance().GetStringThousandMarking(GuildManager.instance._ownerInfo.donate_point);
        }
        else
        {
            // Without owner info, the donation count falls back to a literal "0".
            _c._lblGuildDonation.text = "0";
        }

        long currentExp = 0;
        long diffExp = 0;

        if (GuildManager.instance._ownerGuildInfo != null)
        {
            util.GetComponent<MojitoLocalize>(_c._lblGuildShopLevel.gameObject).Set(GuildManager.instance.GetGuildShopLevel());

            // The level equals the table count at the top level. There the donation button is
            // replaced by its max variant, and the number gives way to the max marker.
            if (GuildManager.instance.GetGuildShopLevel() == DataManager.instance._guildShopLevel.Count)
            {
                // 만렙
                currentExp = DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel() - 1].limitExp - DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel() - 2].limitExp;
                diffExp = currentExp;
                _c._goBtnShopDonation.SetActive(false);
                _c._goBtnShopDonation_Max.SetActive(true);

                // Zero divided by a nonzero difference leaves the bar empty at the top level.
                _c._proShopProgress.value = 0 / (float)diffExp;
                _c._mlProShopNum.gameObject.SetActive(false);
                _c._goShopExpMax.SetActive(true);
            }
            else
            {
                currentExp = GuildManager.instance._ownerGuildInfo.shop_exp - DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel() - 1].limitExp;
                diffExp = DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel()].limitExp - DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel() - 1].limitExp;
                _c._goBtnShopDonation.SetActive(true);
                _c._goBtnShopDonation_Max.SetActive(false);

                _c._proShopProgress.value = (float)currentExp / (float)diffExp;
                _c._mlProShopNum.Set(currentExp, diffExp);
                _c._goShopExpMax.SetActive(false);
            }
        }
        else
        {
            currentExp = 0;
            // Without a guild, the denominator comes from the table entry at the index returned by
            // GetGuildShopLevel, and progress shows 0.
            diffExp = DataManager.instance._guildShopLevel[GuildManager.instance.GetGuildShopLevel()].limitExp;

            _c._proShopProgress.value = (float)currentExp / (float)diffExp;
            _c._mlProShopNum.Set(currentExp, diffExp);
            _c._goShopExpMax.SetActive(false);
        }
    }

    void SetGuildEmblem()
    {
        // True when there is no active emblem: no emblem info, an active index of 0, or a limit
        // time that has passed. In that case the "off" panel is shown.
        bool useEmblem = GuildManager.instance._guildEmblemInfo == null || GuildManager.instance._guildEmblemInfo.emblem_activeIndex == 0 || GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime <= TimeManager.GetCurrntUTCTime();
        _c._goEmblemOff.SetActive(useEmblem);
        _c._goEmblemOn.SetActive(!useEmblem);

        if (useEmblem)
        {
            // The emblem item is reset to id 0 and turned off when there is no active emblem.
            _c._itemGuildEmblem.Initialize(0, false, false);
            _c._itemGuildEmblem.SetOnOff(false);
        }
        else
        {
            // emblem_activeIndex counts from 1, with 0 meaning none, so index 3 reads
            // _guildEmblemList[2].
            int guildEmblemID = DataManager.instance._guildEmblemList[GuildManager.instance._guildEmblemInfo.emblem_activeIndex - 1].emblemID;
            _c._itemGuildEmblem.Initialize(guildEmblemID, false, false);
            _c._itemGuildEmblem.SetOnOff(true);

            // Watches for the emblem's expiry; ProcessLeave stops this coroutine by name.
            StartCoroutine("CoEmblemRemainTime", guildEmblemID);
            // The level comes from the experience stored for this emblem id, and the same level
            // selects the buff data.
            long exp = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[guildEmblemID].exp;
            _c._mlEmblemLevel.Set(DataManager.instance.GetGuildEmblemLevel(guildEmblemID, exp));
            var buffData = DataManager.instance.GetGuildEmblemBuffInfo(DataManager.instance.GetGuildEmblemLevel(guildEmblemID, exp), guildEmblemID);

            string strEmblemNameIndex = string.Empty;
            string strEmblemBuffIndex = string.Empty;
            
            // An abilityType of -1 fills the buff template with sysbuffValue; any other type uses
            // abilityValue. The emblem name is built the same way in both branches.
            if(buffData.abilityType == -1)
            {
                strEmblemNameIndex = StringManager.GetDisplayString(DataManager.instance._guildEmblemList[GuildManager.instance._guildEmblemInfo.emblem_activeIndex - 1].nameStringIndex);
                strEmblemBuffIndex = string.Format(StringManager.Instance().GetString(buffData.buffNameIndex), buffData.sysbuffValue);
            }
            else
            {
                strEmblemNameIndex = StringManager.GetDisplayString(DataManager.instance._guildEmblemList[GuildManager.instance._guildEmblemInfo.emblem_activeIndex - 1].nameStringIndex);
                strEmblemBuffIndex = string.Format(StringManager.Instance().GetString(buffData.buffNameIndex), buffData.abilityValue);
            }
            
            // The info label shows the emblem name on the first line and the buff text on the
            // second.
            _c._lblEmblemInfo.text = string.Format("{0}\n{1}", strEmblemNameIndex, strEmblemBuffIndex);
        }
    }

    /// <summary>
    /// Each second it compares the emblem's limit time with UTC now. When the limit is reached it
    /// calls Refresh, whose SetGuildEmblem then shows the "off" panel.
    /// </summary>
    IEnumerator CoEmblemRemainTime(int emblemID)
    {
        long remainedTime = 0;
        while (true)
        {
            remainedTime = (GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime) - TimeManager.GetCurrntUTCTime();

            if (remainedTime <= 0)
            {
                Refresh();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Fills the whole panel from the cached guild info. It is also passed as a callback to the
    /// write popup and the flag chain.
    /// </summary>
    public void Refresh()
    {
        // Guards against calls that arrive after the component has been destroyed.
        if (this == null || gameObject == null)
            return;

        GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;
        if (guildInfo == null)
        {
            SetEmpty();
            return;
        }

        // The stamp, shop and emblem sections are set before the grade-dependent buttons and guild
        // text.
        RefreshStampBtn();
        SetGuildShop();
        SetGuildEmblem();

        GUILD_USER_GRADE grade = GuildManager.instance.GetOwnerGrade();

        // Only the plain member grade hides the setting and write buttons; every other grade sees
        // them.
        _c._goBtnSetting.SetActive(grade != GUILD_USER_GRADE.GUILD_USER_USER);
        _c._goBtnAboutWrite.SetActive(grade != GUILD_USER_GRADE.GUILD_USER_USER);
        _c._goBtnNoticeWrite.SetActive(grade != GUILD_USER_GRADE.GUILD_USER_USER);
        
        util.SetNationalFlag(_c._texGuildFlag, guildInfo.mcc);
        _c._lblGuildName.text = guildInfo.guildname;
        _c._lblGuildMasterNick.text = guildInfo.nickname;
        // NGUI color tags show the current count in one color and "/ max" in another.
        _c._lblGuildMemberCount.text = string.Format("[ffde47]{0}[-] [f3edcb]/ {1}[-]", guildInfo.user_count_cur, guildInfo.user_count_max);

        _c._lblGuildAbout.text = guildInfo.about;
        _c._lblGuildNotice.text = guildInfo.notice;

        RANK_REWARD_GUILD_INFO rankInfo = guildInfo.GetRankRewardGuildInfo();
        string str = StringManager.GetOrdinalNumber(guildInfo.rank);
        // Without rank reward info, both rank fields show "-"; otherwise the rank is shown as an
        // ordinal inside the localized template.
        _c._lblGuildRank.text = rankInfo == null ? "-" : StringManager.Instance().GetSpecialString("r_RankStringIndex2", str);
        _c._lblGuildRankPoint.text = rankInfo == null ? "-" : StringManager.Instance().GetStringFromMoney(guildInfo.week_rankpoint);
        util.SetGuildRankIco(_c._texGuildRankGradeIco, rankInfo);


        long now = TimeManager.GetCurrntUTCTime();
        var schedule = GuildManager.instance._guildSchedule;

        // Inside the current week window, zero or negative week points show the no-join panel.
        // Outside the window, the join panel is always shown.
        if (schedule.thisWeekStartTime <= now && now < schedule.thisWeekEndTime)
        {
            //기준시간 내  활동기여도 체크
            if (guildInfo.week_rankpoint <= 0)
            {
                _c._goNoJoinRankInfo.SetActive(true);
                _c._goJoinRankInfo.SetActive(false);
            }
            else
            {
                _c._goNoJoinRankInfo.SetActive(false);
                _c._goJoinRankInfo.SetActive(true);
            }
        }
        else
        {
            _c._goNoJoinRankInfo.SetActive(false);
            _c._goJoinRankInfo.SetActive(true);
        }

        // 길드 협동
        long current_guild_coop_point = GuildManager.instance.GetCurrentCoopPoint();
        // Converts guild points to a step and looks up that step's point threshold.
        long current_guild_coop_step = DataManager.instance.GetGuildCoopStep(current_guild_coop_point);
        long need_guild_coop_point = DataManager.instance.GetGuildCoopPoint(current_guild_coop_step);
        // Above step 1, the bar shows progress inside the band between the previous and current
        // thresholds. With thresholds 100 and 300, and if 180 points give step 2, the bar is
        // (180-100)/200 = 0.4.
        if (current_guild_coop_step > 1)
        {
            long need_guild_coop_point_before = DataManager.instance.GetGuildCoopPoint(current_guild_coop_step - 1);
            need_guild_coop_point -= need_guild_coop_point_before; 
            _c._uiProgressCoopPoint.value = (float)(current_guild_coop_point - need_guild_coop_point_before) / need_guild_coop_point;
        }
        else
        {
            _c._uiProgressCoopPoint.value = (float)current_guild_coop_point / need_guild_coop_point;
        }

        // Reward button, step label and buff icon use both the guild's and the member's own
        // points.
        SetCoopRewardInfo(current_guild_coop_point, current_guild_coop_step);

        // 길드 협동 랭크 이벤트 예외 처리
        if (gameObject.activeInHierarchy == true)
        {
            // StartCoroutine needs an active object, so the schedule watch is restarted only when
            // the panel is active in the hierarchy.
            StopCoroutine("CoCoopRemainTime");
            StartCoroutine("CoCoopRemainTime");
        }
    }

    /// <summary>
    /// Each second it compares the schedule's nextOpRankName value, used as an end time, with UTC
    /// now. Once it has passed, it shows a toast and sends a guild info update, then stops. It also
    /// stops if no schedule is cached.
    /// </summary>
    IEnumerator CoCoopRemainTime()
    {
        while (true)
        {
            if (GuildManager.instance._guildSchedule == null)
                yield break;

            long end_time = GuildManager.instance._guildSchedule.nextOpRankName;
            long remain_time = end_time - TimeManager.GetCurrntUTCTime();

            if (remain_time <= 0)
            {
                PopupManager.ShowToastID("Guild_cooperation_10");
                NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// The step 5 threshold marks the maximum. The label shows the max text if either the member or
    /// the guild has reached it. The reward search starts at the member's own step and runs up to
    /// step 5 when the guild is maxed, otherwise up to the guild's current step, excluding it. With
    /// own step 2, guild step 4 and op_reward [T,T,F,...], step 2 is skipped and step 3 shows
    /// "3_deco".
    /// </summary>
    void SetCoopRewardInfo(long current_guild_coop_point, long current_guild_coop_step)
    {
        _c._goBtnCoopReward.SetActive(false);         // 스텝 보상    
        _c._goBtnCoopInfo.SetActive(true);            // 스텝 정보

        long own_guild_coop_point = GameGlobal.Instance().userGuildInfo.guild_point;
        long own_guild_coop_step = DataManager.instance.GetGuildCoopStep(own_guild_coop_point);
        long max_coop_point = DataManager.instance.GetGuildCoopPoint(5);

        if (own_guild_coop_point >= max_coop_point || current_guild_coop_point >= max_coop_point)        //내가 Max 인 경우
        {
            _c._goBtnView.SetActive(false);               // 현 포인트 확인 버튼
            _c._lblCoopStep.text = StringManager.Instance().GetString("s2729");
            _c._goCoopStepMax.SetActive(true);
        }
        else
        {
            _c._goBtnView.SetActive(true);               // 현 포인트 확인 버튼
            _c._lblCoopStep.text = string.Format(StringManager.Instance().GetString("Guild_cooperation_01"), current_guild_coop_step);
            _c._goCoopStepMax.SetActive(false);
        }

        // The reward button appears only while the member's own points are below the maximum.
        if (own_guild_coop_point < max_coop_point)   // for MAX SETP        
        {
            // 해당단계 보상하기 
            if (current_guild_coop_point >= max_coop_point)
            {
                for (long step = own_guild_coop_step; step <= 5; ++step)
                {
                    // op_reward is zero-based, so step s reads index s-1.
                    if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                    {
                        _c._goBtnCoopReward.SetActive(true);      // 스텝 보상    
                        _c._goBtnCoopInfo.SetActive(false);       // 스텝 정보
                        _c._spRewardBtnStep.spriteName = string.Format("{0}_deco", step);
                        break;
                    }
                }
            } 
            else
            {
                for (long step = own_guild_coop_step; step < current_guild_coop_step; ++step)
                {
                    if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                    {
                        _c._goBtnCoopReward.SetActive(true);      // 스텝 보상    
                        _c._goBtnCoopInfo.SetActive(false);       // 스텝 정보
                        _c._spRewardBtnStep.spriteName = string.Format("{0}_deco", step);
                        break;
                    }
                }
            }
        }

        // 스탭 일지 적용 버프 
        bool isApply = false;

        // Buffs are checked for the steps below the current one, or for all five steps once the
        // guild has reached the maximum.
        long limit_step = current_guild_coop_step;
        if(current_guild_coop_point >= max_coop_point)          // 이번달 MAX STEP 인 경우 -> 버프 5개 모두 있음 
            limit_step = 6;

        for (int step = 1; step < limit_step; ++step)
        {
            var reward_info_set = DataManager.instance.GetGuildCoopReward(step);
            if (reward_info_set == null)
                continue;

            // The first step with a positive abilityType turns on the buff icon, and the loop then
            // stops.
            if (reward_info_set.abilityType > 0)
            {
                isApply = true;
                // 스텝 일지 최초 적용 알림인 경우 
                if (!PlayerPrefs.HasKey("SHOW_GUILD_COOP_BUFF"))
                {
                    // 알림 애니메이션 .. 
                    StopCoroutine("CoShowCoopStepMax");
                    // With no saved key, the alert plays and the current op_rankname is stored, so
                    // it plays once for each op_rankname value.
                    StartCoroutine("CoShowCoopStepMax");

                    PlayerPrefs.SetString("SHOW_GUILD_COOP_BUFF",GameGlobal.Instance().userGuildInfo.op_rankname.ToString());
                }
                else
                {
                    // 이전 저장된 버프 시간과 비교해서 같으면 넘어가고 
                    if ( GameGlobal.Instance().userGuildInfo.op_rankname != Convert.ToInt64( PlayerPrefs.GetString("SHOW_GUILD_COOP_BUFF","0")))
                    {
                        // 알림 애니메이션 .. 
                        StopCoroutine("CoShowCoopStepMax");
                        StartCoroutine("CoShowCoopStepMax");

                        // Saves the new op_rankname so the alert is not replayed until that value
                        // changes again.
                        PlayerPrefs.SetString("SHOW_GUILD_COOP_BUFF", GameGlobal.Instance().userGuildInfo.op_rankname.ToString());
                    }
                }
                break;
            }
        }
        _c._goIcoCoopBuff.SetActive(isApply);
    }

    /// <summary>
    /// Shows the max step alert, filled with the guild name and the step 5 ability value, for 3.5
    /// seconds, then hides it.
    /// </summary>
    IEnumerator CoShowCoopStepMax()
    {
        _c._goCoopStepMaxAlert.SetActive(true);
        UILabel lblCoopStepMax = util.GetComponent<UILabel>(_c._goCoopStepMaxAlert, "text");

        var coop_reward_info_guild = DataManager.instance.GetGuildCoopReward(5);
        if (coop_reward_info_guild != null)
        {
            lblCoopStepMax.text = string.Format(StringManager.Instance().GetString("Guild_cooperation_03"), 
                                                GuildManager.instance._ownerGuildInfo.guildname, 
                                                coop_reward_info_guild.abilityValue);
        }

        yield return new WaitForSeconds(3.5f);

        _c._goCoopStepMaxAlert.SetActive(false);
    }

    /// <summary>
    /// Recomputes only the reward and info buttons, using the same search as SetCoopRewardInfo,
    /// without touching the label or buff icon. With no guild info it keeps the default: info
    /// shown, reward hidden.
    /// </summary>
    public void SetCoopRewardButton()
    {
        _c._goBtnCoopReward.SetActive(false);         // 스텝 보상    
        _c._goBtnCoopInfo.SetActive(true);            // 스텝 정보

        GuildInfo guild_info = GuildManager.instance._ownerGuildInfo;
        if (guild_info == null)
            return;

        long guild_coop_point = GameGlobal.Instance().userGuildInfo.guild_point;
        long max_coop_point = DataManager.instance.GetGuildCoopPoint(5);
        if (guild_coop_point < max_coop_point)   // for MAX SETP
        {
            long guild_coop_step = DataManager.instance.GetGuildCoopStep(guild_coop_point);

            long current_guild_coop_point = GuildManager.instance.GetCurrentCoopPoint();
            long current_guild_coop_step = DataManager.instance.GetGuildCoopStep(current_guild_coop_point);
            if (current_guild_coop_point >= max_coop_point)
            {
                // 해당단계 보상하기 
                for (long step = guild_coop_step; step <= 5; ++step)
                {
                    if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                    {
                        _c._goBtnCoopReward.SetActive(true);      // 스텝 보상    
                        _c._goBtnCoopInfo.SetActive(false);       // 스텝 정보
                        _c._spRewardBtnStep.spriteName = string.Format("{0}_deco", step);
                        break;
                    }
                }
            }
            else
            {
                for (long step = guild_coop_step; step < current_guild_coop_step; ++step)
                {
                    if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                    {
                        _c._goBtnCoopReward.SetActive(true);      // 스텝 보상    
                        _c._goBtnCoopInfo.SetActive(false);       // 스텝 정보
                        _c._spRewardBtnStep.spriteName = string.Format("{0}_deco", step);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only sends the delete request; the panel does not handle the reply here.
    /// </summary>
    void SendDelete()
    {
        NetworkProcess.Instance().Send_CG_DELETE_GUILD();
    }
    
    void SendLeave()
    {
        NetworkProcess.Instance().Send_CG_LEAVE_GUILD();
    }
    
    /// <summary>
    /// A master with other members gets an OK-only notice and nothing else. A master who is alone
    /// gets a delete confirmation, and any other grade gets a leave confirmation. The chosen
    /// request is attached as the popup's okAction.
    /// </summary>
    void ProcessLeave()
    {
        if (GuildManager.instance._ownerGuildInfo == null)
            return;

        string guildName = GuildManager.instance._ownerGuildInfo.guildname;
        string str2 = string.Empty;
        string LeaveStr = string.Empty;
        bool use_two_label = false;
        Action okAction = null;

        // 엠블렘 버프이펙트 체크
        StopCoroutine("CoEmblemRemainTime");
        // The emblem countdowns, both here and on the emblem item, are stopped by name before any
        // dialog appears.
        _c._itemGuildEmblem.StopCoroutine("CoActiveEmblemRemainTime");

        if (GuildManager.instance.GetOwnerGrade() == GUILD_USER_GRADE.GUILD_USER_MASTER)
        {
            if (GuildManager.instance._ownerGuildInfo.user_count_cur > 1)
            {
                /*
                "길드마스터는 길드 탈퇴가 불가능합니다.\n
                 상위 길드원에게 길드마스터를 위임 해주세요."
                 */
                str2 = StringManager.Instance().GetString("GUILD_LEAVE_MASTER_LIMIT");
                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.OK,
                    message = str2,
                });

                return;
            }

            str2 = StringManager.Instance().GetSpecialString("GUILD_MANAGE_DELETE_MSG", guildName);
            LeaveStr = StringManager.Instance().GetString("s2731");
            use_two_label = true;
            okAction = SendDelete;
        }
        else
        {
            str2 = StringManager.Instance().GetSpecialString("GUILD_LEAVE_MSG", guildName);
            LeaveStr = StringManager.Instance().GetString("s2731");
            use_two_label = true;
            okAction = SendLeave;
        }

        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            message = str2,
            message2 = LeaveStr,
            use_two_label = use_two_label,
            okAction = okAction
        });
    }
//-------------------------------------------------------------------
    void OnButton_btn_about(GameObject go)
    {
        // The two tabs are exclusive, so selecting one turns the other off.
        _c._btnTabAbout.SetOn(true);
        _c._btnTabNotice.SetOn(false);
    }
    void OnButton_btn_notice(GameObject go)
    {
        _c._btnTabAbout.SetOn(false);
        _c._btnTabNotice.SetOn(true);
    }
    void OnButton_btn_setting(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_POPUP_MANAGE
        });
    }
    void OnButton_btn_about_write(GameObject go)
    {
        // Refresh is handed to the write popup as its callback.
        _owner._guiPopupWrite.Initialize(GUIguild_popup_write.TYPE.ABOUT, Refresh);
    }
    void OnButton_btn_notice_write(GameObject go)
    {
        _owner._guiPopupWrite.Initialize(GUIguild_popup_write.TYPE.NOTICE, Refresh);
    }
    void OnButton_btn_national_flag(GameObject go)
    {
        // Plain members cannot open the flag setting popup.
        if(GuildManager.instance.GetOwnerGrade() == GUILD_USER_GRADE.GUILD_USER_USER)
            return;

        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.NATIONAL_FLAG_SETTING;
        GameObject popup = PopupManager.ShowPopupEx(info);
        POPUP_lobby_popup_national_flag_setting flagSettingPopup = popup.GetComponent<POPUP_lobby_popup_national_flag_setting>();
        if (flagSettingPopup != null)
        {
            // Chain: flag chosen, SendGuildChangeFlag, then on success SendOwnerGuildInfo, then
            // Refresh. Each step that touches this component first checks util.Disconnected.
            flagSettingPopup.SetGuildType(delegate(int mcc)
            {
                if (util.Disconnected(this))
                    return;

                GuildManager.instance.SendGuildChangeFlag((success) =>
                {
                    if (!success) return;

                    GuildManager.instance.SendOwnerGuildInfo(() =>
                    {
                        if (util.Disconnected(this))
                            return;
                        
                        Refresh();

                    }, true);
                }, mcc);
            });
        }
    }
    void OnButton_btn_rank(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_RANKING
        });
    }
    void OnButton_btn_reward(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_RANKING_REWARD
        });
    }

    /// <summary>
    /// Ignored while the popup is already showing. Both labels format their current prefab text as
    /// a template, so that text must contain a {0} placeholder.
    /// </summary>
    void OnButton_btn_coop_point_info(GameObject go)
    {
        if (_c._goBtnViewAlert.activeInHierarchy == true)
            return;

        _c._goBtnViewAlert.SetActive(true);

        UILabel lblMileage = util.FindChildRecursive(_c._goBtnViewAlert.transform, "lblMileage").GetComponent<UILabel>();
        if (lblMileage != null)
        {
            lblMileage.text = string.Format(lblMileage.text, GuildManager.instance.GetCurrentCoopPoint());
        }

        UILabel lblMileageMAX = util.FindChildRecursive(_c._goBtnViewAlert.transform, "lblMileageMAX").GetComponent<UILabel>();
        if (lblMileageMAX != null)
        {
            long current_guild_coop_step = DataManager.instance.GetGuildCoopStep(GuildManager.instance.GetCurrentCoopPoint());
            long need_guild_coop_point = DataManager.instance.GetGuildCoopPoint(current_guild_coop_step);
            lblMileageMAX.text = string.Format(lblMileageMAX.text, need_guild_coop_point);
        }

        // Invoke by method name hides the popup after 2 seconds.
        Invoke("CloseCoopPoint_info", 2f);
    }

    void CloseCoopPoint_info()
    {
        _c._goBtnViewAlert.SetActive(false);
    }

    void OnButton_btn_coop_info(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_COOPERATION
        });
    }

    /// <summary>
    /// Refreshes the member info first. In the callback it stops with a notice if either the
    /// guild's current points or the member's op_rankpoint is zero. Otherwise it repeats the reward
    /// search and claims the first unclaimed step, sending a zero-based index: step 3 is sent as 2.
    /// </summary>
    void OnButton_btn_coop_reward(GameObject go)
    {
        GuildInfo guild_info = GuildManager.instance._ownerGuildInfo;
        if (guild_info == null)
            return;

        GuildManager.instance.SendOwnerInfo((success) =>
        {
            // The parent processes the new owner info before the zero-point check.
            _owner.OnReceive_OwnerInfo();           //개인정보보내는코드에 공통으로 적용.

            if (GuildManager.instance.GetCurrentCoopPoint() == 0 || GuildManager.instance._ownerInfo.op_rankpoint == 0)
            {
                PopupManager.Instance.ShowPopup(new PopupInfo
                {
                    message = StringManager.Instance().GetString("s2734"),
                    popupType = PopupManager.POPUPTYPE.OK
                });
                return;
            }

            long guild_coop_point = GameGlobal.Instance().userGuildInfo.guild_point;
            long max_coop_point = DataManager.instance.GetGuildCoopPoint(5);
            if (guild_coop_point < max_coop_point)   // for MAX SETP
            {
                long guild_coop_step = DataManager.instance.GetGuildCoopStep(guild_coop_point);

                long current_guild_coop_point = GuildManager.instance.GetCurrentCoopPoint();
                long current_guild_coop_step = DataManager.instance.GetGuildCoopStep(current_guild_coop_point);
                if (current_guild_coop_point >= max_coop_point)
                {
                    for (long step = guild_coop_step; step <= 5; ++step)
                    {
                        if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                        {
                            NetworkProcess.Instance().Send_CG_REWARD_GUILD_COOP(GuildManager.instance._ownerGuildInfo.guild_seq, (int)step - 1);
                            break;
                        }
                    }
                }
                else
                {
                    // 해당단계 보상하기 
                    for (long step = guild_coop_step; step < current_guild_coop_step; ++step)
                    {
                        if (GameGlobal.Instance().userGuildInfo.op_reward[step - 1] == false)
                        {
                            NetworkProcess.Instance().Send_CG_REWARD_GUILD_COOP(GuildManager.instance._ownerGuildInfo.guild_seq, (int)step - 1);
                            break;
                        }
                    }
                }
            }

        }, false);
    }

    void OnButton_btn_out(GameObject go)
    {
        ProcessLeave();
    }

    /// <summary>
    /// Runs only if guild activity is allowed. Chain: stamp, then guild info, then owner info, then
    /// the parent's owner update and a completion toast; each stage stops if this component is gone
    /// or, for the first, if the stamp failed.
    /// </summary>
    void OnButton_btn_stamp_attned(GameObject go)
    {
        if (GuildManager.instance.ProcessIsGuildActivityPossible() == false)
            return;
        
        GuildManager.instance.SendGuildStamp((success) => 
        {
            if (util.Disconnected(this))
                return;

            if (success == false)
                return;

            GuildManager.instance.SendOwnerGuildInfo(() => 
            {
                if (util.Disconnected(this))
                    return;

                GuildManager.instance.SendOwnerInfo((s) => 
                {
                    if (util.Disconnected(this))
                        return;

                    _owner.OnReceive_OwnerInfo();           //개인정보보내는코드에 공통으로 적용.
                    // The toast reuses whatever text the countdown label holds at that moment.
                    string message = StringManager.Instance().GetSpecialString("GUILD_STAMP_COMPLETE", _c._lblStampRewardRemainTime.text);
                    PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);                    
                }, true);
            }, true);
        });
    }

    void OnButton_btn_stamp_remaintime(GameObject go)
    {
        //"보상을 수령하실 수 없습니다."
        PopupManager.ShowToastID("GUILD_STAMP_REWARD_IMPOSSIBLE");
    }

    /// <summary>
    /// On success it shows a toast, requests owner info and calls RefreshStampBtn right away,
    /// without waiting for the owner info reply.
    /// </summary>
    void OnButton_btn_stamp_reward(GameObject go)
    {
        GuildManager.instance.SendGuildStampReward((success) => 
        {
            if (this == null || gameObject == null)
                return;

            if (success == false)
                return;


            //"보상을 수령했습니다. 보상함을 확인해 주세요."
            PopupManager.ShowToastID("GUILD_STAMP_REWARD_SUCCESS");

            GuildManager.instance.SendOwnerInfo((s) => 
            {
                if (this == null || gameObject == null)
                    return;
                
                _owner.OnReceive_OwnerInfo();
            }, true);

            RefreshStampBtn();
        });
    }

    void OnButton_btn_stamp_info(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_STAMP_REWARD
        });
    }

    /// <summary>
    /// Runs only if guild activity is allowed; the donation popup receives this panel as its
    /// argument.
    /// </summary>
    void OnButton_btn_shop_donation(GameObject go)
    {
        if (GuildManager.instance.ProcessIsGuildActivityPossible() == false)
            return;

        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.GUILD_POPUP_DONATE,
            arg = this
        });
    }

    /// <summary>
    /// Toggles the help detail from its own active state, so any of its bound buttons opens or
    /// closes it.
    /// </summary>
    void OnButton_btn_help(GameObject go)
    {
        bool active = _c._goHelp.activeSelf;
        _c._goHelp.SetActive(!active);
    }
}
