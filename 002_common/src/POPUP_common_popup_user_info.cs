/*
 * Shows a player's profile popup for the account sequence passed as the popup argument.
 * OnInitialized attaches nested panel components to child objects and resets them to empty. It
 * then sends a detail-info request and a separate web request for ladder rank. The detail reply,
 * delivered through OnReceive_GC_USER_DETAIL_INFO, is cached in _p and fanned out to the profile,
 * character, dice, skill and goods panels. The ladder reply is cached in _ladderRankInfo, and the
 * tab handler redraws the three rank panels from these two cached values. The invite buttons write
 * guest state into GameGlobal and replace this popup with a room-setup or settings popup.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using ObveVik;
using ObveVik.Packet;


public class POPUP_common_popup_user_info : POPUP_Base
{
    /// <summary>
    /// Each value keys one entry of _dicTab and is stored on its tab button. OnButton_btn_tab casts
    /// the clicked object's listener parameter back to this type, so the value given to Init must
    /// match the key it is stored under.
    /// </summary>
    public enum BUTTON_TAB
    {
        LADDER,
        INTER_LEAGUE,
        TOURNAMENT
    }

    GUICommonInfo _guiCommonInfo = null;
    GUICharacterInfo _guiCharacterInfo = null;
    GUIDiceInfo _guiDiceInfo = null;
    GUISkillInfo _guiSkillInfo = null;
    GUIGoodsInfo _guiGoodsInfo = null;

    GUILadderRankInfo _guiLadderRankInfo = null;
    GUIInterleagueRankInfo _guiInterleagueRankInfo = null;
    GUITournamentRankInfo _guiTournamentRankInfo = null;

    /// <summary>
    /// Holds one BtnTab per BUTTON_TAB, filled in InitComponent. OnButton_btn_tab walks every entry
    /// and turns on only the entry whose key matches the clicked tab.
    /// </summary>
    private Dictionary<BUTTON_TAB, UIDefine.BtnTab> _dicTab = new Dictionary<BUTTON_TAB, UIDefine.BtnTab>();

    /// <summary>
    /// The two button groups are shown under mutually exclusive conditions in OnInitialized, so at
    /// most one of them is active at a time.
    /// </summary>
    GameObject _goGuildMatch = null;
    GameObject _goMatch = null;

    BUTTON_TAB _tabType;
    /// <summary>
    /// Stays null until the detail reply arrives. The tab handler and the nested panels' click
    /// handlers return early while it is null, because they read fields from it.
    /// </summary>
    P_GC_USER_DETAIL_INFO _p = null;

    /// <summary>
    /// Filled only by the ladder web callback; until then the ladder tab shows nothing.
    /// </summary>
    LadderRankInfo _ladderRankInfo = null;

    /// <summary>
    /// Panels are added at runtime to fixed child paths, so renaming objects in the prefab breaks
    /// the lookups. GUICommonInfo sits on the popup root, so its own paths are relative to the
    /// whole popup.
    /// </summary>
    void InitComponent()
    {
        this._guiCommonInfo = gameObject.AddComponent<GUICommonInfo>();
        this._guiCharacterInfo = util.Find(gameObject, "left/character").AddComponent<GUICharacterInfo>();
        this._guiDiceInfo = util.Find(gameObject, "left/dice").AddComponent<GUIDiceInfo>();
        this._guiSkillInfo = util.Find(gameObject, "right").AddComponent<GUISkillInfo>();
        this._guiGoodsInfo = util.Find(gameObject, "left/goods").AddComponent<GUIGoodsInfo>();
        this._guiLadderRankInfo = util.Find(gameObject, "left/league").AddComponent<GUILadderRankInfo>();
        this._guiInterleagueRankInfo = util.Find(gameObject, "left/inter_league").AddComponent<GUIInterleagueRankInfo>();
        this._guiTournamentRankInfo = util.Find(gameObject, "left/tournament").AddComponent<GUITournamentRankInfo>();

        this._goGuildMatch = util.Find(this.gameObject, "btn_guild_war_on");
        this._goMatch = util.Find(this.gameObject, "btn_guild_war_off");

        // The guild-war group has both a guild invite and a game invite, while the other group has
        // only a game invite; both game invite buttons share one handler.
        UIEventListener.Get(util.Find(_goGuildMatch, "btn_guild_invite/box")).onClick = OnButton_btn_invite_guild;
        UIEventListener.Get(util.Find(_goGuildMatch, "btn_game_invite/box")).onClick = OnButton_btn_invite;
        UIEventListener.Get(util.Find(_goMatch, "btn_game_invite/box")).onClick = OnButton_btn_invite;

        this._dicTab[BUTTON_TAB.LADDER] = new UIDefine.BtnTab();
        // The third argument is the value later read back by OnButton_btn_tab, so it must equal
        // the dictionary key used on this line.
        this._dicTab[BUTTON_TAB.LADDER].Init(util.Find(this.gameObject, "left/tab/tab_league"),
                                                                                     OnButton_btn_tab,
                                                                                     BUTTON_TAB.LADDER);

        this._dicTab[BUTTON_TAB.INTER_LEAGUE] = new UIDefine.BtnTab();
        this._dicTab[BUTTON_TAB.INTER_LEAGUE].Init(util.Find(this.gameObject, "left/tab/tab_inter_league"),
                                                                                     OnButton_btn_tab,
                                                                                     BUTTON_TAB.INTER_LEAGUE);

        this._dicTab[BUTTON_TAB.TOURNAMENT] = new UIDefine.BtnTab();
        this._dicTab[BUTTON_TAB.TOURNAMENT].Init(util.Find(this.gameObject, "left/tab/tab_tournament"),
                                                                                     OnButton_btn_tab,
                                                                                     BUTTON_TAB.TOURNAMENT);

        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;

        // PBEDGE-11741 백보드 이벤트 추가
        _cbClickBackBoard = OnButton_btn_close;
        // The close handler is registered here by its name as a string, so renaming
        // OnButton_btn_close requires changing this string as well.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        this.InitComponent();

        // Unboxing requires the caller to store a boxed long; a boxed int or a null argument
        // throws here, before any check runs.
        long userseq = (long)(this._PopupInfo.arg);

        // A non-positive sequence closes the popup before any panel is initialized or any request
        // is sent, and the return keeps the rest of setup from running.
        if (userseq <= 0)
        {
            MLog.LogCritical("Invalid userseq");
            // PBEDGE-11722 팝업 막기
            PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
            return;
        }
        // Every panel must be initialized before its Show is called, because Initialize is where
        // each panel looks up its labels and textures; GUICommonInfo also blanks them here so
        // nothing appears before the reply.
        this._guiCommonInfo.Initialize();
        this._guiCharacterInfo.Initialize(this);
        this._guiDiceInfo.Intialize(this);
        this._guiSkillInfo.Initialize(this);
        this._guiGoodsInfo.Initialize(this);
        this._guiLadderRankInfo.Initialize();
        this._guiInterleagueRankInfo.Initialize();
        this._guiTournamentRankInfo.Initialize(true);

        // The reply is handled asynchronously by OnReceive_GC_USER_DETAIL_INFO; nothing below
        // waits for it.
        NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(userseq);

        bool bIsGuildAgit = GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT;
        bool bIsGuildMatch = GuildManager.instance.IsGuildMatchTime();
        // Example: someone else viewed in the guild agit during match time shows the guild-war
        // group. The same case outside match time shows the plain invite group. Viewing yourself,
        // or any other scene, shows neither group.
        bool bIsMe = userseq == GameGlobal.Instance()._account_Seq;

        _goGuildMatch.SetActive(bIsMe == false && bIsGuildAgit && bIsGuildMatch);
        _goMatch.SetActive(bIsMe == false && bIsGuildAgit && bIsGuildMatch == false);

        util.SetEmpty(_guiLadderRankInfo);
        WebNetworkMgr.instance.SendGetUserLadderGroupRankInfo((pw) =>
         {
             // The callback can run after the popup has been destroyed. Unity's overloaded
             // equality makes a destroyed component compare equal to null, so this stops the
             // callback from touching destroyed objects.
             if (this == null || this.gameObject == null)
                 return;

             if (!pw._Success)
                 return;

             ReceiveGetUserLadderGroupRankInfoPacket p = pw._ReceivePacket as ReceiveGetUserLadderGroupRankInfoPacket;

             // The result is cached so the ladder tab can redraw it after switching tabs. Show
             // only fills content; visibility of the panel is left to OnButton_btn_tab.
             _ladderRankInfo = p.ladderRankInfo;
             _guiLadderRankInfo.Show(p.ladderRankInfo);
         }, userseq);
    }

    public void OnReceive_GC_USER_DETAIL_INFO(P_GC_USER_DETAIL_INFO p)
    {
        // A null packet leaves _p unchanged, so the panels keep their empty initial state and the
        // data-dependent handlers stay disabled.
        if (p == null)
            return;

        this._p = p;
        SetInfo(p);
    }

    /// <summary>
    /// Only the five always-visible panels are filled here. The interleague and tournament panels
    /// are drawn from _p only when their tab is clicked.
    /// </summary>
    void SetInfo(P_GC_USER_DETAIL_INFO p)
    {
        this._guiCommonInfo.Show(p);
        this._guiCharacterInfo.Show(p.equipInfo.character);
        this._guiDiceInfo.Show(p.equipInfo.dice, p.equipInfo.secondDice);
        this._guiSkillInfo.Show(p.userInfo, p.equipInfo.skillList);
        this._guiGoodsInfo.Show(p);
    }

    void OnButton_btn_close(GameObject go)
    {
        // The high-grade effect object is hidden before the popup is closed.
        _guiCharacterInfo.EffectOff();
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);

    }

    /// <summary>
    /// Both branches record the viewed account as the agit guest and close this popup while opening
    /// the next one. The caller is expected to have set the grade type for the non-guild path
    /// already, as OnButton_btn_invite does.
    /// </summary>
    void Invite(bool isGuild)
    {
        GameGlobal.Instance()._agitData._guestAcountSeq = (long)this._PopupInfo.arg;
        GameGlobal.Instance()._agitData._isGuildMatch = isGuild;

        if (isGuild)
        {
            GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_GUILD_MINOR);

            // Requires the map display table to have an entry at 100 with at least one mapID; the
            // first one becomes the current map.
            int mapID = DataManager.instance._mapDisplayInfoMap[100].mapID[0];
            GameGlobal.Instance().SetCurMapId(mapID);

            // The room is set up from the grade type and map just stored, so SetCurGradeType and
            // SetCurMapId must run before this call.
            GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType, GameGlobal.Instance().curMapID, 1, Define.ROOM_STATE.ROOM_STATE_WAIT);

            // The local owner is registered as the room's account and marked as host before the
            // item popup opens.
            GameGlobal.Instance().UserAccountSetting(0, GameGlobal.Instance().OwnerInfo.accountSeq);
            GameGlobal.Instance().isHost = true;
            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;

            PopupManager.CloseAndShowPopupEx(this._PopupInfo, this.gameObject, popupInfo,
                delegate ()
                {
                    // This runs after the new popup is shown and looks it up by type. The null
                    // check skips initialization if that popup root is not found or is of another
                    // class.
                    POPUP_common_popup_instance p = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM)) as POPUP_common_popup_instance;
                    if (p != null)
                        p.Initialize(GameGlobal.Instance().currentGradeType, false, true);
                });
        }
        else
        {
            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.SETTINGS;
            // _IsGuild is always false here, because this branch only runs when isGuild is false.
            popupInfo.arg = new POPUP_common_popup_setting.ARG()
            {
                _IsGuild = isGuild
            };
            PopupManager.CloseAndShowPopupEx(this._PopupInfo, this.gameObject, popupInfo);
        }
    }

    private void OnButton_btn_invite(GameObject go)
    {
        // The individual grade type is set here rather than inside Invite. The guild path sets its
        // own grade type within Invite instead.
        GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2);
        Invite(false);
    }

    private void OnButton_btn_invite_guild(GameObject go)
    {
        Invite(true);
    }

    /// <summary>
    /// All three rank panels are hidden first, and then only the selected one is shown. If its data
    /// has not arrived yet, the early return leaves all three hidden while the tab still appears
    /// selected.
    /// </summary>
    void OnButton_btn_tab(GameObject go)
    {
        _tabType = (BUTTON_TAB)UIEventListener.Get(go).parameter;
        foreach (var e in _dicTab)
            e.Value.SetOn(e.Key == _tabType);

        _guiLadderRankInfo.gameObject.SetActive(false);
        _guiInterleagueRankInfo.gameObject.SetActive(false);
        _guiTournamentRankInfo.gameObject.SetActive(false);

        switch (_tabType)
        {
            case BUTTON_TAB.LADDER:
                {
                    // This return exits the whole method, not just the switch.
                    if (_ladderRankInfo == null)
                        return;

                    _guiLadderRankInfo.gameObject.SetActive(true);
                    _guiLadderRankInfo.Show(_ladderRankInfo);
                }
                break;
            case BUTTON_TAB.INTER_LEAGUE:
                {
                    if (_p == null)
                        return;

                    _guiInterleagueRankInfo.gameObject.SetActive(true);
                    _guiInterleagueRankInfo.Show(_p.leagueDataWithRank);
                }
                break;
            case BUTTON_TAB.TOURNAMENT:
                {
                    if (_p == null)
                        return;

                    _guiTournamentRankInfo.gameObject.SetActive(true);
                    // The tournament panel reads the same userInfo block that feeds the skill
                    // panel.
                    _guiTournamentRankInfo.Show(_p.userInfo);
                }
                break;
        }

    }

    /// <summary>
    /// Initialize blanks every label and texture so no stale profile is visible. Show then fills
    /// them from the detail packet.
    /// </summary>
    class GUICommonInfo : MonoBehaviour
    {
        private UILabel _lblNick = null;
        private UILabel _lblGuild = null;
        private UILabel _lblLevel = null;
        private UITexture _texNationalFlag = null;
        private UITexture _texUserPic = null;
        private UITexture _texUserSex = null;
        private UITexture _texUserFrame = null;

        public void Initialize()
        {
            this._lblNick = util.GetComponent<UILabel>(this.gameObject, "title/label_name");
            this._lblGuild = util.GetComponent<UILabel>(this.gameObject, "title/label_guild");
            this._lblLevel = util.GetComponent<UILabel>(this.gameObject, "title/Level/label");
            this._texNationalFlag = util.GetComponent<UITexture>(this.gameObject, "title/national_flag/flag");
            this._texUserPic = util.GetComponent<UITexture>(this.gameObject, "left/pic_profile/pic");
            this._texUserSex = util.GetComponent<UITexture>(this.gameObject, "left/pic_profile/frame/sex");
            this._texUserFrame = util.GetComponent<UITexture>(this.gameObject, "left/pic_profile/frame/frame");

            this._lblNick.text = string.Empty;
            this._lblGuild.text = string.Empty;
            this._lblLevel.text = string.Empty;
            this._texNationalFlag.mainTexture = null;
            this._texUserPic.mainTexture = null;
            this._texUserSex.mainTexture = null;
            this._texUserFrame.mainTexture = null;
        }

        public void Show(P_GC_USER_DETAIL_INFO p)
        {
            // The cached picture entry is updated with the packet's reject flag and sex before
            // SetUserPicFromCache below draws from the same cache. If the entry does not exist, it
            // is not created.
            var userInfo = FriendManager.instance.GetUserPic(p.userInfo.accountSeq);
            if (userInfo != null)
            {
                userInfo.picture_reject_flag = p.userInfo.picture_reject_flag;
                userInfo.sex = p.userInfo.sex;
            }
            this._lblNick.text = Utility.ByteToString(p.userInfo.nickName);

            // A hired mercenary shows the guild that hired them instead of their own guild.
            if (p.mersenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
            {
                this._lblGuild.text = Utility.ByteToString(p.mersenaryInfo.guildName);
            }
            else
            {
                this._lblGuild.text = Utility.ByteToString(p.userInfo.guildName);
            }

            // The level is computed from total experience rather than read as a stored field.
            this._lblLevel.text = util.GetUserLevel(p.userInfo.exp).ToString();
            util.SetNationalFlag(this._texNationalFlag, p.userInfo.mcc, false);
            util.SetUserPicFromCache(this._texUserPic, this._texUserSex, this._texUserFrame, p.userInfo.accountSeq);

        }
    }

    /// <summary>
    /// Show rebuilds a Character from the packet item and then runs info, frame, star and grade-box
    /// steps in order. _character must be set before any of those steps, because each one reads it.
    /// </summary>
    class GUICharacterInfo : MonoBehaviour
    {
        POPUP_common_popup_user_info _owner = null;

        Character _character = null;
        UITexture _texImg = null;
        UILabel _lblLevel = null;

        GameObject _goFrameNormal = null;
        ITEM_Star _itemStar = null;
        CharacterHighGradeFrame _highGrade = null;
        GameObject _goHighGradeEffect = null;
        GameObject _goIconHiddenCard = null;
        UISprite _spGradeBox;
        UILabel _lblName;

        public void Initialize(POPUP_common_popup_user_info owner)
        {
            this._owner = owner;
            this._texImg = util.GetComponent<UITexture>(this.gameObject, "img_char/img");
            this._lblLevel = util.GetComponent<UILabel>(this.gameObject, "Lv/level");
            this._goFrameNormal = util.Find(this.gameObject, "frame_normal");
            this._itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(this.gameObject, "star_info/PI_STAR").Instance);
            this._highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(this.gameObject, "frame_high_grade"));
            this._goHighGradeEffect = util.Find(this.gameObject, "frame_high_grade/effect_pivot");
            UIEventListener.Get(util.Find(this.gameObject, "img_char/img")).onClick = OnClickItem;

            this._texImg.mainTexture = null;
            this._lblLevel.text = string.Empty;
            this._goIconHiddenCard = util.Find(this.gameObject, "icon_hiddencard");
            this._spGradeBox = util.GetComponent<UISprite>(this.gameObject, "box_grade");
            // The default background is reused when SetGradeBox finds no special grade.
            this._spGradeBox.spriteName = "bg_char";
            this._lblName = util.GetComponent<UILabel>(this.gameObject, "lb_name");
        }

        public void Show(USER_ITEM_CHARACTER userItemCharacter)
        {
            this._character = Character.Create(userItemCharacter);
            SetInfo();
            SetNormalFrame();
            SetStar();
            SetGradeBox();
        }

        void SetInfo()
        {
            this._lblLevel.text = this._character._level.ToString();
            // The texture name is the portrait name with the "Sprite" prefix; a portrait "abc"
            // loads "Spriteabc".
            string portait_name = "Sprite" + this._character.charaterInfo.portraitName;
            UtilForNGUI.SetTexture2(_texImg, portait_name);
            _lblName.text = StringManager.Instance().GetString(this._character.charaterInfo.nameIndex);
        }

        void SetStar()
        {
            bool hasSkill = this._character._hasSkill;
            this._itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER,
                                          (int)this._character.grade,
                                          hasSkill,
                                          this._character._isPlus);

            if (hasSkill == true)
            {
                // The hidden-card icon shows only when the character has a skill, hidden_card is
                // non-negative and hidden_card differs from _skillID. Examples: hidden_card -1
                // gives no icon; hidden_card 5 with skill 5 gives no icon; hidden_card 5 with
                // skill 3 shows the icon.
                if (_character.userItemCharacter.hidden_card < 0 || _character._skillID == _character.userItemCharacter.hidden_card)
                    this._goIconHiddenCard.SetActive(false);
                else
                    this._goIconHiddenCard.SetActive(true);
            }
            else
            {
                this._goIconHiddenCard.SetActive(false);
            }
        }

        void SetNormalFrame()
        {
            // The normal frame is hidden for high grades. The high-grade frame is always
            // initialized, with showEffect true, whatever the grade.
            bool isHighGrade = Character.IsHighGrade(this._character.grade);
            this._goFrameNormal.SetActive(!isHighGrade);

            CharacterHighGradeFrame.ARG param;
            param = new CharacterHighGradeFrame.ARG();
            param.characterID = this._character.iteminfo_char_ID;
            param.grade = this._character.grade;
            param.level = this._character._level;
            param.showEffect = true;
            param.hiddenCardID = _character.userItemCharacter.hidden_card;

            this._highGrade.Initialize(param);
        }
        /// <summary>
        /// Called from the popup's close handler so the effect object is off when the popup closes.
        /// </summary>
        public void EffectOff()
        {
            _goHighGradeEffect.SetActive(false);
        }
        void SetGradeBox()
        {
            // Grades 9 to 12 each get their own background sprite. Every other grade, or a null
            // character, falls back to "bg_char".
            if (this._character != null)
            {
                if (this._character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9)
                {
                    this._spGradeBox.spriteName = "bg_char_6star";
                }
                else if (this._character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
                {
                    this._spGradeBox.spriteName = "bg_char_6star_gold";
                }
                else if (this._character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
                {
                    this._spGradeBox.spriteName = "bg_char_6star_platinum";

                }
                else if (this._character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
                {
                    this._spGradeBox.spriteName = "bg_char_6star_diamond";

                }
                else
                {
                    this._spGradeBox.spriteName = "bg_char";
                }
            }
            else
            {
                this._spGradeBox.spriteName = "bg_char";
            }
        }
        void OnClickItem(GameObject go)
        {
            // A non-null _p implies Show has already run, since SetInfo is only called after _p is
            // assigned, so _character is set by the time it is used below.
            if (this._owner._p == null)
                return;

            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.COMPLETE_CHARACTER_INFO;
            POPUP_complete_popup_character_alert_info.CharacterArgData character_arg_data = new POPUP_complete_popup_character_alert_info.CharacterArgData();
            character_arg_data._char_item_info_id = this._character.iteminfo_char_ID;
            character_arg_data._grade = this._character.userItemCharacter.grade;
            character_arg_data._level = this._character._level;
            character_arg_data._showCharacterTitle = true;
            character_arg_data._characterTitleID = this._owner._p.equipInfo.titleID;
            // The title buff is ignored whenever the shown account is not the local owner.
            character_arg_data._ignoreCharacterTitleBuff = this._owner._p.userInfo.accountSeq == GameGlobal.Instance().OwnerInfo.accountSeq ? false : true;
            character_arg_data._hiddenCardID = _character.userItemCharacter.hidden_card;
            popupInfo.arg = character_arg_data;

            PopupManager.ShowPopupEx(popupInfo);
        }

    }

    /// <summary>
    /// The main-dice group starts hidden and appears only for a valid main dice. The second-dice
    /// group is always active.
    /// </summary>
    class GUIDiceInfo : MonoBehaviour
    {
        USER_ITEM_DICE _userItemDice = null;
        USER_ITEM_DICE _userItemSecondDice = null;
        UITexture _texDice = null;

        private POPUP_common_popup_user_info _owner = null;

        private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

        GameObject _goMainDice = null;
        GameObject _goSecondDice = null;
        UILabel _uiLabelMainDice = null;
        UILabel _uiLabelSecondDice = null;
        ITEM_dice_small _itemDiceSmall = null;
        ITEM_dice_small _itemSecondDiceSmall = null;

        public void Intialize(POPUP_common_popup_user_info owner)
        {
            this._owner = owner;
            this._goMainDice = util.Find(this.gameObject, "dice_main");
            var item = util.Find(this.gameObject, "dice_main/PI_DICE");

            if (item != null)
            {
                PrefabInstance pi = item.GetComponent<PrefabInstance>();
                // The prefab instance is initialized before its Instance is read, so the dice
                // component is attached to the spawned object.
                pi.Initialize();
                this._itemDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(pi.Instance);
            }

            _uiLabelMainDice = util.GetComponent<UILabel>(this.gameObject, "dice_main/lb_name");
            _goMainDice.SetActive(false);

            this._goSecondDice = util.Find(this.gameObject, "dice_second");
            var secondItem = util.Find(this.gameObject, "dice_second/PI_DICE");

            if (secondItem != null)
            {
                PrefabInstance pi = secondItem.GetComponent<PrefabInstance>();
                pi.Initialize();
                this._itemSecondDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(pi.Instance);
            }

            _uiLabelSecondDice = util.GetComponent<UILabel>(this.gameObject, "dice_second/lb_name");
            this._goSecondDice.SetActive(true);
        }

        public void Show(USER_ITEM_DICE dice, USER_ITEM_DICE secondDice)
        {
            _userItemDice = dice;
            _userItemSecondDice = secondDice;

            // Only a positive id shows the main dice. The second dice is always shown and
            // labelled; with a non-positive id its item gets no click callback, and its last Init
            // argument differs from the valid-id case.
            if (dice.iteminfo_dice_ID > 0)
            {
                this._goMainDice.SetActive(true);
                _itemDiceSmall.Init(dice, false, OnClickItem, false);
                SetInfo(dice, _uiLabelMainDice);
            }
            else
            {
                this._goMainDice.SetActive(false);
            }
            this._goSecondDice.SetActive(true);
            SetInfo(secondDice, _uiLabelSecondDice);

            if (secondDice.iteminfo_dice_ID > 0)
            {
                _itemSecondDiceSmall.Init(secondDice, true, OnClickItem, false);
            }
            else
            {
                _itemSecondDiceSmall.Init(secondDice, true, null, true);
            }
        }

        void SetInfo(USER_ITEM_DICE dice, UILabel uiLabelDice)
        {
            // An id absent from the dice table, such as an unset slot, gets the generic
            // "need_dice" text instead of a name.
            if (DataManager.instance._itemDiceMap.ContainsKey(dice.iteminfo_dice_ID))
            {
                ITEM_DICE itemDice = DataManager.instance._itemDiceMap[dice.iteminfo_dice_ID];
                uiLabelDice.text = StringManager.Instance().GetString(itemDice.nameIndex);
            }
            else
            {
                // 주사위 미지정 경우
                uiLabelDice.text = StringManager.Instance().GetString("need_dice");
            }
        }
        /// <summary>
        /// Opens the dice info popup for the clicked dice, passing whether it is the second slot.
        /// </summary>
        void OnClickItem( USER_ITEM_DICE dice, bool isSecondDice )
        {
            if (this._owner._p == null)
                return;

            POPUP_common_popup_dice_info.ARG arg = new POPUP_common_popup_dice_info.ARG();

            arg._userItemDice = dice;
            arg._isSecondDice = isSecondDice;

            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.DICE_INFO;
            popupInfo.arg = arg;

            PopupManager.ShowPopupEx(popupInfo);
        }
    }

    /// <summary>
    /// Nine skill slots are created at runtime: three in the start deck and six in the add deck.
    /// Show either fills them or covers both decks with hide objects, depending on visibility
    /// rules.
    /// </summary>
    class GUISkillInfo : MonoBehaviour
    {
        GameObject _goPivotLarge = null;

        POPUP_common_popup_user_info _owner = null;

        ITEM_skillcard_small_list[] _arrItemSkillCardSmallListEquip = new ITEM_skillcard_small_list[9];

        UIToggle[] _tgSelectPublic = new UIToggle[2];
        GameObject _goRadioPublic = null;
        GameObject _goRadioPublicToolTip = null;

        // 가리기
        GameObject _goStartDeckHide = null;
        GameObject _goAddDeckHide = null;
        GameObject _goStartDeckGrid = null;
        GameObject _goAddDeckGrid = null;
        

        public void Initialize(POPUP_common_popup_user_info owner)
        {
            this._owner = owner;
            this._goPivotLarge = util.Find(this.gameObject, "pivotLarge");
            // The prefab is loaded once and instantiated once per slot.
            GameObject pSkillSmallList = ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST") as GameObject;

            for (int i = 0; i < 9; i++)
            {
                string strPath = string.Empty;

                // Slot names are 1-based with two digits: i 0 gives "Start_deck/grid/SkillSlot_01"
                // and i 3 gives "Add_deck/grid/SkillSlot_04".
                if (i < 3)
                    strPath = string.Format("Start_deck/grid/SkillSlot_{0:00}" ,i + 1);
                else
                    strPath = string.Format("Add_deck/grid/SkillSlot_{0:00}" , i + 1);

                GameObject goParent = util.Find(this.gameObject, strPath);
                GameObject go = ResourceManager.Instantiate(pSkillSmallList, goParent.transform, goParent.layer);
                this._arrItemSkillCardSmallListEquip[i] = go.AddComponent<ITEM_skillcard_small_list>();
                this._arrItemSkillCardSmallListEquip[i].enabled = false;
            }

            this._goRadioPublic = util.Find(this.gameObject, "title/radio");
            this._goRadioPublicToolTip = util.Find(this._goRadioPublic, "tooltip");

            this._tgSelectPublic[0] = util.GetComponent<UIToggle>(this._goRadioPublic, "on");
            this._tgSelectPublic[1] = util.GetComponent<UIToggle>(this._goRadioPublic, "off");

            UIEventListener.Get(this._tgSelectPublic[0].gameObject).onClick = Onbutton_btn_public_on;
            UIEventListener.Get(this._tgSelectPublic[1].gameObject).onClick = Onbutton_btn_public_off;

            this._goStartDeckHide = util.Find(this.gameObject, "Start_deck/hide");
            this._goAddDeckHide = util.Find(this.gameObject, "Add_deck/hide");
            this._goStartDeckGrid = util.Find(this.gameObject, "Start_deck/grid");
            this._goAddDeckGrid = util.Find(this.gameObject, "Add_deck/grid");
        }

        public void Show(USER_INFO userInfo, USER_EQUIP_ITEM_SKILL_LIST skillList)
        {
            bool isOpen = false;


            // Owners always see their own deck and get the public/private toggle. A
            // detail_info_type of 1 turns on "on" and 0 turns on "off"; any other value leaves
            // both toggles false.
            if (userInfo.accountSeq == GameGlobal.Instance().OwnerInfo.accountSeq)
            {
                this._goRadioPublic.SetActive(true);
                this._goRadioPublicToolTip.SetActive(false);

                isOpen = true;
                _tgSelectPublic[0].value = userInfo.detail_info_type == 1 ? true : false;
                _tgSelectPublic[1].value = userInfo.detail_info_type == 0 ? true : false;
            }
            else
            {
                this._goRadioPublic.SetActive(false);
                // Others' decks are visible when they are public, in the owner's guild (guildSeq
                // above zero and equal), or on the friend list.
                if (userInfo.detail_info_type == 1
                || (0 < userInfo.guildSeq && userInfo.guildSeq == GameGlobal.Instance().OwnerGuildSeq)
                || FriendManager.instance.GetFriend(userInfo.accountSeq) != null)
                {
                    isOpen = true;
                }
            }

            this._goStartDeckHide.SetActive(!isOpen);
            this._goAddDeckHide.SetActive(!isOpen);
            this._goStartDeckGrid.SetActive(isOpen);
            this._goAddDeckGrid.SetActive(isOpen);

            if (isOpen)
            {
                // Requires the packet's skillList to hold at least nine entries. Each entry is
                // unlocked on the packet object itself before the card is built.
                for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
                {
                    ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
                    USER_ITEM_SKILL userItemSkill = skillList.skillList[i];
                    userItemSkill.locked = false;
                    SkillCard skill = SkillCard.Create(userItemSkill);
                    item.Initialize(skill, i);
                    item.enabled = false;
                    item.SetClickCb(OnClickItem);
                }
            }
        }

        void OnClickItem(ITEM_skillcard_small_list item)
        {
            if (this._owner._p == null)
                return;

            // The large skill popup is anchored to this panel's pivot through Set, and only if the
            // shown popup carries that component.
            var goPopup = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SKILL_LARGE });
            var s = goPopup.GetComponent<POPUP_common_popup_skill_large>();
            if (s != null)
                s.Set(this._goPivotLarge, item._SkillCard);
        }

        void Onbutton_btn_public_on(GameObject btn_obj)
        {
            _goRadioPublicToolTip.SetActive(false);
            // Changes the local owner's setting and sends it at once. These toggles are only
            // reachable when viewing your own profile, since the radio group is hidden otherwise.
            GameGlobal.Instance().OwnerInfo.detail_info_type = 1;
            GameGlobal.Instance().SendUpdateUserInfo();

        }
        void Onbutton_btn_public_off(GameObject btn_obj)
        {
            _goRadioPublicToolTip.SetActive(true);
            GameGlobal.Instance().OwnerInfo.detail_info_type = 0;
            GameGlobal.Instance().SendUpdateUserInfo();

        }

    }

    /// <summary>
    /// Four goods slots are bound to item_01 to item_04, each with a hidden description object.
    /// Show fills them from the packet's equipped goods.
    /// </summary>
    class GUIGoodsInfo : MonoBehaviour
    {
        POPUP_common_popup_user_info _owner = null;
        ITEM_goods_small_list[] _arrItemGoodsSmall = new ITEM_goods_small_list[4];
        Desc[] _arrDesc = new Desc[4];
        public void Initialize(POPUP_common_popup_user_info owner)
        {
            this._owner = owner;

            for (int i = 0; i < 4; ++i)
            {
                PrefabInstance pi = util.GetComponent<PrefabInstance>(this.gameObject, string.Format("item/item_0{0}/PI_HEXA", i + 1));
                pi.Initialize();
                this._arrItemGoodsSmall[i] = util.GetOrAddComponent<ITEM_goods_small_list>(pi.Instance);
                this._arrItemGoodsSmall[i]._clickCb = OnClickItem;

                _arrDesc[i] = new Desc();

                _arrDesc[i]._Go = util.Find(this.gameObject, string.Format("item/slot_0{0}_info", i + 1));
                _arrDesc[i]._lblName = util.GetComponent<UILabel>(_arrDesc[i]._Go, "back/name");
                _arrDesc[i]._lblDesc = util.GetComponent<UILabel>(_arrDesc[i]._Go, "back/desc");
                _arrDesc[i]._Go.SetActive(false);
            }
        }

        public void Show(P_GC_USER_DETAIL_INFO p)
        {
            USER_EQUIP_ITEM_GOODS goodsItem = p.equipInfo.goodsList;

            // The loop runs over the packet's array length, so it requires at most four entries to
            // match the four slots.
            for (int i = 0; i < goodsItem.goodsList.Length; ++i)
            {
                USER_ITEM_GOODS userItemGoods = goodsItem.goodsList[i];

                // A missing entry or a non-positive seq shows the empty state and removes the
                // click callback, so an empty slot opens nothing.
                if (userItemGoods == null || userItemGoods.seq <= 0)
                {
                    this._arrItemGoodsSmall[i].OnInitialized_Empty();
                    this._arrItemGoodsSmall[i]._clickCb = null;
                }
                else
                {
                    Goods goodsInfo = Goods.Create(userItemGoods, false, 0);
                    this._arrItemGoodsSmall[i].OnInitialized(goodsInfo);
                    this._arrItemGoodsSmall[i].SetEquip(false);
                }

            }
        }

        void OnClickItem(ITEM_goods_small_list item)
        {
            if (this._owner._p == null)
                return;
            POPUP_goods_popup_info.PopupArg arg = new POPUP_goods_popup_info.PopupArg();
            // The popup receives the goods object held by the clicked item and is limited to an OK
            // button.
            arg._goods = item._goods;
            arg._isOnlyOkBtn = true;
            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO;
            popupInfo.arg = arg;

            PopupManager.ShowPopupEx(popupInfo);
        }

        #region Class Desc
        private class Desc
        {
            public GameObject _Go = null;
            public UILabel _lblName = null;
            public UILabel _lblDesc = null;
        }
        #endregion
    }

    /// <summary>
    /// Shows rank points and rank from a WeekMyInfo. The rank number appears only within the range
    /// covered by grade-1 asset reward rows.
    /// </summary>
    class GUIAssetRankInfo : MonoBehaviour
    {
        UITexture _texIcoRank = null;

        UILabel _lblJoy = null;
        GameObject _goNoScore = null;
        UILabel _lblRank = null;

        public void Initialize()
        {
            this._lblJoy = util.GetComponent<UILabel>(this.gameObject, "num_joy");
            this._goNoScore = util.Find(this.gameObject, "num_joy_noscore");

            this._texIcoRank = util.GetComponent<UITexture>(this.gameObject, "rank/ico_rank");
            this._lblRank = util.GetComponent<UILabel>(this.gameObject, "rank/lb_rank");
        }

        public void Show(WeekMyInfo info)
        {
            this._lblJoy.text = StringManager.Instance().GetStringFromMoney(info.rankpoint);
            // Points are shown only when above zero; zero or negative points show the no-score
            // object instead.
            this._lblJoy.gameObject.SetActive(info.rankpoint > 0);

            this._goNoScore.SetActive(info.rankpoint <= 0);

            util.SetRankIco(this._texIcoRank, info.rank, info.rankpoint);
            this._lblRank.gameObject.SetActive(info.rank != -1 && info.rank <= GetAssetMaxRank());
            this._lblRank.text = info.rank.ToString();
        }

        /// <summary>
        /// Returns the largest rank_max among reward rows with grade 1, or 0 if there are none.
        /// Example: grade-1 rows with rank_max 10 and 50 plus a grade-2 row with 100 give 50.
        /// </summary>
        private int GetAssetMaxRank()
        {
            int max = 0;

            foreach (var e in DataManager.instance._rankRewardAssetInfoMap)
            {
                if (e.Value.grade != 1)
                    continue;

                if (e.Value.rank_max > max)
                    max = e.Value.rank_max;
            }

            return max;
        }
    }

    /// <summary>
    /// Draws ladder grade, points and rank from the web reply. A point value of -1 is treated as no
    /// score.
    /// </summary>
    class GUILadderRankInfo : MonoBehaviour
    {
        UITexture _texIcoRank = null;

        UILabel _lblPoint = null;
        GameObject _goNoScore = null;
        UILabel _lblRank = null;

        public UIDefine.LadderGradeImage _ladderGrade = new UIDefine.LadderGradeImage();

        public void Initialize()
        {
            this._lblPoint = util.GetComponent<UILabel>(this.gameObject, "rank/num_joy");
            this._goNoScore = util.Find(this.gameObject, "rank/num_joy_noscore");

            this._texIcoRank = util.GetComponent<UITexture>(this.gameObject, "rank/rank/ico_rank");
            this._lblRank = util.GetComponent<UILabel>(this.gameObject, "rank/rank/lb_rank");

            _ladderGrade.Initialize(util.Find(this.gameObject, "rank/grade"));
        }

        public void Show(LadderRankInfo info)
        {
            _ladderGrade.Set(info.curWeekLadderGrade);
            long point = info.curWeekLadderPoint;
            int rank = info.curWeekLadderRank;
            this._goNoScore.SetActive(info.curWeekLadderPoint == -1);

            // Points use "N0" grouping with the culture from ResourceManager; 12345 becomes
            // "12,345" under a comma-grouping culture.
            this._lblPoint.text = point.ToString("N0", ResourceManager.GetCultureInfo());
            // The point label is the inverse of the no-score object, so a -1 score still writes
            // "-1" but keeps it hidden.
            this._lblPoint.gameObject.SetActive(!this._goNoScore.activeSelf);

            util.SetRankIco(this._texIcoRank, rank, point, false);
            // The number label appears only for ranks above 3; ranks 1 to 3 and -1 show only what
            // SetRankIco draws.
            this._lblRank.gameObject.SetActive(rank != -1 && rank > 3);
            this._lblRank.text = rank.ToString();
        }
    }


    /// <summary>
    /// Shows the nation's league standing and the user's own league result from the detail packet's
    /// interleague data.
    /// </summary>
    class GUIInterleagueRankInfo : MonoBehaviour
    {
        GameObject _goNationOn = null;
        GameObject _goNationOff = null;

        GameObject _goGradeNation = null;
        UITexture _texFlag = null;
        UILabel _lblWinRate = null;

        GameObject _goGradeMe = null;
        UILabel _lblWin = null;

        public void Initialize()
        {
            this._goNationOff = util.Find(this.gameObject, "rank_country/off");
            this._goNationOn = util.Find(this.gameObject, "rank_country/league");
            this._goGradeNation = util.Find(this.gameObject, "rank_country/league/grade/grade_best");
            this._texFlag = util.GetComponent<UITexture>(this.gameObject, "rank_country/league/flag");
            this._lblWinRate = util.GetComponent<UILabel>(this.gameObject, "rank_country/league/lb_score");

            this._goGradeMe = util.Find(this.gameObject, "rank_my/grade/grade_best");
            this._lblWin = util.GetComponent<UILabel>(this.gameObject, "rank_my/lb_score");
        }

        public void Show(USER_INTER_LEAGUE_DATA_RANK userInfo)
        {
            // The nation section is switched on only while the league state is in progress. The
            // flag and nation rank are still filled either way.
            bool isRank = InterleagueManager.instance._info.state == (int)InterleagueManager.league_state.in_progress;
            this._goNationOn.SetActive(isRank);
            this._goNationOff.SetActive(!isRank);

            var nationInfo = InterleagueManager.instance.GetNationInfo(userInfo.nation);

            util.SetNationalFlag(this._texFlag, userInfo.nation, true);

            // An unknown nation draws rank 0 and an empty rate. Otherwise the rate is shown with
            // two decimals, so 53.456 becomes "53.46 %".
            if (nationInfo == null)
            {
                util.SetRank(this._goGradeNation, 0, true);
                this._lblWinRate.text = string.Empty;
            }
            else
            {
                util.SetRank(this._goGradeNation, nationInfo.rank, true);
                this._lblWinRate.text = string.Format("{0:F2} %", nationInfo.win_rate);
            }

            // A league_id of zero or less means the user has no league entry, so rank 0 and an
            // empty win label are drawn.
            if (userInfo.league_id > 0)
            {
                util.SetRank(this._goGradeMe, userInfo.rank, false);
                this._lblWin.text = StringManager.Instance().GetSpecialString("Tournament_39", userInfo.win);
            }
            else
            {
                util.SetRank(this._goGradeMe, 0, false);
                this._lblWin.text = string.Empty;
            }
        }
    }
}
