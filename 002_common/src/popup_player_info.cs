/*
 * Fills an in-game popup with one player's profile and equipment. It shows the name bar coloured
 * by slot, flag, guild, character portrait with level, stars and skill card, up to six ability
 * bars plus a map-letter bar, the guild coop buff, two dice with their ability percentages, four
 * goods slots, the title and one context button. Awake caches the child objects and wires click
 * handlers once, and Show(GamePlayer) must run before any handler, because each one reads the
 * player it stores in _curGamePlayer. The dice widgets call SetDiceStatus back to switch which
 * die's abilities are listed. Close hides the sub-popups, waits for the out animation and runs the
 * callback, then restores the base in-game UI only if the popup was not shown again meanwhile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

//========================================================================================
public class popup_player_info : popup_base
{
    /// <summary>
    /// Player passed to the latest Show; the button handlers, the coop/title/skill handlers and
    /// SetDiceStatus all read it, so none of them can run before Show.
    /// </summary>
    GamePlayer _curGamePlayer;

    /// <summary>
    /// Each value indexes _goBtn, and Show activates exactly one of these buttons; BT_TYPE_END is
    /// the count that sizes the array, so it must stay last.
    /// </summary>
    public enum BTN_TYPE
    {
        BT_ADD_FRIEND = 0,
        BT_ADD_ING_FRIEND,
        BT_MY_FRIEND,
        BT_NPC,
        BT_AUTO_GAME,
        BT_AUTO_GAME_ING,
        BT_AUTO_GAME_OFF,

        BT_TYPE_END
    }

    GameObject _goFrameEffect;

    GameObject _go_buff_stat_object;

    GameObject _go_dice_stat_info;
    GameObject _goSecondDiceStatInfo;

    GameObject _goBlockEmoticon;
    UIToggle   _tgBlockEmoticon;

    /// <summary>
    /// Coop buff alert bubble, kept hidden until the coop icon is clicked and hidden again two
    /// seconds later.
    /// </summary>
    GameObject _go_coop_buff_info  = null;

    GameObject _goTitle;
    GameObject _goTitleTip;

    GameObject _goAutoPlaySetting;
    /// <summary>
    /// Auto-play settings popup, instantiated on the first settings click and reused afterwards;
    /// Close only deactivates it.
    /// </summary>
    GameObject _goAutoPlaySettingPopup;

    /// <summary>
    /// Root of the time-limited special ability panel that SetCharSpecialAbilityInfo fills or
    /// hides; every use is guarded against it being null.
    /// </summary>
    GameObject _goCharSpecialAbilityRoot = null;

    /// <summary>
    /// Small marker shown only when the character carries a hidden card, while _goHiddenCard also
    /// shows for a plain grade skill.
    /// </summary>
    GameObject _goHiddenCardIcon;
    GameObject _goHiddenCard;

    /// <summary>
    /// Fade tween on the special ability root, rewound and re-enabled on every Show.
    /// </summary>
    TweenAlpha _tweenAlpha = null;

    /// <summary>
    /// One object per BTN_TYPE value; the selection loop at the end of Show walks the whole array,
    /// so every entry must be found in Awake.
    /// </summary>
    GameObject[] _goBtn = new GameObject[(int)BTN_TYPE.BT_TYPE_END];

    /// <summary>
    /// Player IDs a friend request was sent to; nothing here ever clears it, so reopening the popup
    /// for the same player keeps the pending button instead of offering the request again.
    /// </summary>
    HashSet<long> _requestFriendList = new HashSet<long>();

    /// <summary>
    /// Parallel arrays where index i is goods slot i (0..3), matching
    /// EquipInfo.goodsList.goodsList[i] in Show.
    /// </summary>
    GameObject[] _goGoodsSlot       = new GameObject[4];
    GameObject[] _goGoodsInfo       = new GameObject[4];
    GameObject[] _goGoodsActiveCount= new GameObject[4];

    /// <summary>
    /// Main and second dice widgets; SetDiceStatus marks one selected and the other not, depending
    /// on which die is listed.
    /// </summary>
    ITEM_dice_small _itemDiceSmall;
    ITEM_dice_small _itemSecondDiceSmall;

    /// <summary>
    /// Runs once per instance: caches child objects by path and wires clicks. Only the add-friend
    /// and start-auto-play buttons get click triggers; the other button states are display-only.
    /// </summary>
    void Awake()
    {
        _goBtn[(int)BTN_TYPE.BT_ADD_FRIEND] = util.Find(gameObject, "btn_add_friends", false);
        _goBtn[(int)BTN_TYPE.BT_ADD_ING_FRIEND] = util.Find(gameObject, "btn_add_ing_friends", false);
        _goBtn[(int)BTN_TYPE.BT_MY_FRIEND] = util.Find(gameObject, "btn_my_friends", false);
        _goBtn[(int)BTN_TYPE.BT_NPC] = util.Find(gameObject, "btn_npc", false);
        _goBtn[(int)BTN_TYPE.BT_AUTO_GAME] = util.Find(gameObject, "btn_auto_game", false);
        _goBtn[(int)BTN_TYPE.BT_AUTO_GAME_ING] = util.Find(gameObject, "btn_auto_game_ing", false);
        _goBtn[(int)BTN_TYPE.BT_AUTO_GAME_OFF] = util.Find(gameObject, "btn_auto_game_off", false);

        // The UIEventTrigger is added at runtime, so each button ends up with one trigger per
        // Awake call.
        var trigger = _goBtn[(int)BTN_TYPE.BT_ADD_FRIEND].AddComponent<UIEventTrigger>();
        var newOnClick = new EventDelegate();
        newOnClick.Set(this, nameof(OnButton_RequestFriend));
        trigger.onClick.Add(newOnClick);

        trigger = _goBtn[(int)BTN_TYPE.BT_AUTO_GAME].AddComponent<UIEventTrigger>();
        var onClickStartAutoPlay = new EventDelegate();
        onClickStartAutoPlay.Set(this, nameof(OnButton_RequestAutoPlay));
        trigger.onClick.Add(onClickStartAutoPlay);

        _go_buff_stat_object = util.Find(gameObject, "character_slot/stat_info", false);

        _go_dice_stat_info = util.Find(gameObject, "dice_slot/stat_info_main", false);
        _goSecondDiceStatInfo = util.Find(gameObject, "dice_slot/stat_info_second", false);

        _goBlockEmoticon = util.Find(gameObject, "character_slot/emoticon_off", false);
        _tgBlockEmoticon = _goBlockEmoticon.GetComponent<UIToggle>();
        UIEventListener.Get(_goBlockEmoticon).onClick = Onbutton_btn_blockEmoticon;

        // Slot paths are built 1-based, so i = 0 gives "PI_GOODS_01" and "slot_01_info".
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = util.Find(this.gameObject, string.Format("goods_slot/goods_slot/PI_GOODS_0{0}", i + 1), false);
            // The slot is a PrefabInstance placeholder; Initialize must run before Instance is
            // read, and the instance, not the placeholder, receives the click trigger.
            PrefabInstance prefabInstance = slot.GetComponent<PrefabInstance>();
            prefabInstance.Initialize();
            _goGoodsSlot[i] = prefabInstance.Instance;

            //이벤트
            trigger = _goGoodsSlot[i].AddComponent<UIEventTrigger>();
            EventDelegate ed = new EventDelegate();
            // Bound by method name, with the slot object itself as the parameter, so
            // ToggleGoodsSlot can tell which of the four slots was clicked.
            ed.Set(this, "ToggleGoodsSlot");
            ed.parameters[0] = util.MakeParameter((UnityEngine.Object)_goGoodsSlot[i], typeof(GameObject));
            trigger.onClick.Add(ed);

            _goGoodsInfo[i] = util.Find(this.gameObject, string.Format("goods_slot/goods_slot/slot_0{0}_info", i + 1), false);
            _goGoodsActiveCount[i] = util.Find(this.gameObject, string.Format("goods_slot/goods_slot/PI_GOODS_0{0}/number", i + 1), false);
        }

        _go_coop_buff_info = util.Find(this.gameObject, "character_name/cooperation_ico/guild_cooperation_alert", false);
        // Starts hidden; only Onbutton_btn_coop_buff_info shows it.
        _go_coop_buff_info.SetActive(false);
        UIEventListener.Get(util.Find(this.gameObject, "character_name/cooperation_ico", false)).onClick = Onbutton_btn_coop_buff_info;

        _goTitle = util.Find(this.gameObject, "character_name/charcter_title", false);
        UIEventListener.Get(_goTitle).onClick = Onbutton_btn_char_title;
        // The tip is a child of the title object and is toggled by clicking the title.
        _goTitleTip = util.Find(_goTitle, "tip_box", false);

        _goAutoPlaySetting = util.Find(this.gameObject, "btn_auto_game_setting", false);
        UIEventListener.Get(_goAutoPlaySetting).onClick = Onbutton_btn_auto_game_setting;

        _goCharSpecialAbilityRoot = util.Find(this.gameObject, "character_slot/star_info/new_char_event_skill", false);
        _goHiddenCardIcon = util.Find(this.gameObject, "character_slot/ico_change_hidden", false);
        _goHiddenCard = util.Find(this.gameObject, "character_slot/hidden_card", false);
        _tweenAlpha = util.GetComponent<TweenAlpha>(_goCharSpecialAbilityRoot);
    }

    /// <summary>
    /// Accordion behaviour: the clicked slot's info panel flips and every other panel closes, so at
    /// most one is open. Example: slot 2 open, click slot 3 closes 2 and opens 3; clicking slot 3
    /// again closes it too.
    /// </summary>
    public void ToggleGoodsSlot(GameObject obj)
    {
        for (int i = 0; i < 4; ++i)
        {
            if (_goGoodsSlot[i] == obj)
            {
                _goGoodsInfo[i].SetActive(!_goGoodsInfo[i].activeSelf);
            }
            else
            {
                _goGoodsInfo[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// In AI play types no network request is sent, yet the ID is still recorded and the buttons
    /// switch to pending, so the screen looks the same as for a real request.
    /// </summary>
    public void OnButton_RequestFriend()
    {
        if (!PlayTypeHelper.Instance().IsPlayTypeAI((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            WebNetworkMgr.instance.SendRequestFriend(null, _curGamePlayer.PlayerID);

        // A HashSet, so clicking for the same player twice stores the ID once.
        _requestFriendList.Add(_curGamePlayer.PlayerID);

        _goBtn[(int)BTN_TYPE.BT_ADD_FRIEND].SetActive(false);
        _goBtn[(int)BTN_TYPE.BT_ADD_ING_FRIEND].SetActive(true);
    }

    /// <summary>
    /// Turns on auto play for the viewer's own player; it does nothing for observers, for a missing
    /// player or for a bankrupt one, and then the buttons keep their state.
    /// </summary>
    public void OnButton_RequestAutoPlay()
    {
        if (GameGlobal.Instance().isObserverMode)
            return;

        // Looks up the viewer's own player by CurrentMyPlayerID, not the player whose info is
        // shown.
        ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);
        if (player != null && player.Bankruptcy == false)
        {
            _main.OnAutoPlay(true);

            _goBtn[(int)BTN_TYPE.BT_AUTO_GAME].SetActive(false);
            _goBtn[(int)BTN_TYPE.BT_AUTO_GAME_ING].SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds every section for gPlayer; call order is base Show, back-button registration,
    /// storing the player, then filling the UI top to bottom.
    /// </summary>
    public void Show(GamePlayer gPlayer)
    {     
        base.Show();
        // Registers this popup with the back-button controller under the "Ok" event name, with
        // zero delay.
        BackButtonController.instance.AddComponentEvent(this, "Ok", 0.0f);

        _curGamePlayer = gPlayer;

        // Team play types take the bar colour from TeamColorName and the others from
        // NormalColorName, both indexed by SlotIndex, so the slot index must be within the chosen
        // table.
        if (!PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.Find(this.gameObject, "character_name/bar/img_title_L", false).GetComponent<UISprite>().spriteName = string.Format("character_info_bar_{0}", util.NormalColorName[gPlayer.SlotIndex]);
            util.Find(this.gameObject, "character_name/bar/img_title_R", false).GetComponent<UISprite>().spriteName = string.Format("character_info_bar_{0}", util.NormalColorName[gPlayer.SlotIndex]);
        }
        else
        {
            util.Find(this.gameObject, "character_name/bar/img_title_L", false).GetComponent<UISprite>().spriteName = string.Format("character_info_bar_{0}", util.TeamColorName[gPlayer.SlotIndex]);
            util.Find(this.gameObject, "character_name/bar/img_title_R", false).GetComponent<UISprite>().spriteName = string.Format("character_info_bar_{0}", util.TeamColorName[gPlayer.SlotIndex]);
        }

        UILabel text_name_label = util.Find(this.gameObject, "character_name/text_name", false).GetComponent<UILabel>();
        text_name_label.text = gPlayer.NickName();
        // When StringManager reports the nickname contains mismatched-language text, the label
        // switches to Arial.
        text_name_label.UseArial = StringManager.Instance().IsExistMismatchedLanguage(gPlayer.NickName());

        // The flag is always shown and the grade object always hidden in this popup.
        util.Find(this.gameObject, "character_name/national_flag", false).SetActive(true);
        util.Find(this.gameObject, "character_name/grade", false).SetActive(false);
        // 국가 아이콘
        var texColor = util.GetComponent<UITexture>(this.gameObject, "character_name/national_flag/flag", false);
        util.SetNationalFlag(texColor, gPlayer.UserInfo.mcc);

        GameObject goColorBG = util.Find(this.gameObject, "character_name/guild_name", false);
        string guild_name = Utility.ByteToString(gPlayer.GuildName);
        
        // The guild label appears only with both a positive guild sequence and a non-empty decoded
        // name; a name "Abc" is shown as "(Abc)".
        if (gPlayer.GuildSeq > 0 && !string.IsNullOrEmpty(guild_name))
        {
            goColorBG.SetActive(true);

            UILabel guildName = goColorBG.GetComponent<UILabel>();
            guildName.text = string.Format("({0})", guild_name);
            guildName.UseArial = StringManager.Instance().IsExistMismatchedLanguage(guild_name);
        }
        else
        {
            goColorBG.SetActive(false);
        }

        // The block-emoticon toggle is hidden for observers and when the shown player is the
        // viewer; otherwise it mirrors the flag stored on the player.
        if (GameGlobal.Instance().isObserverMode)
        {
            _goBlockEmoticon.SetActive(false);
        }
        else
        {
            _goBlockEmoticon.SetActive(_main.CurrentMyPlayerID != _curGamePlayer.PlayerID);
            _tgBlockEmoticon.value = _curGamePlayer.IsBlockEmoticon;
        }

        GameObject _go_char_icon = util.Find(this.gameObject, "character_slot/img_character/size", false);
        GUICharacterLargePrefab.Create(gPlayer.EquipInfo.character.iteminfo_char_ID, _go_char_icon.transform);

        // Level is derived from exp for this character and grade; it drives the level label and
        // the ability list below.
        int nLevel = Character.ExpToLevel(gPlayer.EquipInfo.character.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)gPlayer.EquipInfo.character.grade, gPlayer.EquipInfo.character.exp);

        UILabel _lb_lv = util.Find(this.gameObject, "character_slot/character_lv", false).GetComponent<UILabel>();
        _lb_lv.text = StringManager.Instance().GetSpecialString("LEVEL_LOCK", nLevel);

        // The star PrefabInstance is initialized before its Instance is read; GetOrAddComponent
        // reuses the ITEM_Star already added by an earlier Show.
        util.GetComponent<PrefabInstance>(this.gameObject, "character_slot/star_info/PI_STAR", false).Initialize();
        ITEM_Star _item_star_small = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(this.gameObject, "character_slot/star_info/PI_STAR", false).Instance);

        // 각성 상태 확인
        CharacterHighGradeFrame _item_high_grade_symbol = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(this.gameObject, "character_slot/star_info/frame_high_grade", false));

        // 플러스 상태 확인
        bool isOpenSkill = Character.GetCharacterSkillID(gPlayer.EquipInfo.character.iteminfo_char_ID, gPlayer.EquipInfo.character.grade) > 0;

        // Dictionary indexer, so the character ID is expected to be present in _itemCharacterMap;
        // a missing key throws.
        var item_char = DataManager.instance._itemCharacterMap[gPlayer.EquipInfo.character.iteminfo_char_ID];

        // Plus characters are those with plus_flag above zero; this only changes how the stars are
        // drawn.
        bool isPlusCharacter = (item_char.plus_flag > 0);
        _item_star_small.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, gPlayer.EquipInfo.character.grade, isOpenSkill, isPlusCharacter);

        // The high-grade frame gets the same level derived from exp, with the hidden card ID so it
        // can reflect it.
        _item_high_grade_symbol.Initialize(new CharacterHighGradeFrame.ARG
        {
            characterID = gPlayer.EquipInfo.character.iteminfo_char_ID,
            grade = (Define.CHARACTER_GRADE_TYPE)gPlayer.EquipInfo.character.grade,
            level = Character.ExpToLevel(gPlayer.EquipInfo.character.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)gPlayer.EquipInfo.character.grade, gPlayer.EquipInfo.character.exp),
            showEffect = true,
            goBgSkill = util.Find(this.gameObject, "character_slot/bg_img/bg_character_skill", false),
            hiddenCardID = gPlayer.EquipInfo.character.hidden_card,
        });

        UITexture texHiddenCard = util.GetComponent<UITexture>(util.Find(_goHiddenCard, "skillcard_BG", false));
        // The hidden card takes priority: with one, card and marker show; without one but with an
        // open grade skill, only the card shows using that skill's sprite; otherwise both are
        // hidden.
        if(gPlayer.EquipInfo.character.hidden_card > 0)
        {
            _goHiddenCard.SetActive(true);
            _goHiddenCardIcon.SetActive(true);

            // A throwaway skill item with seq and limittime of -1 is built only to resolve the
            // card's sprite name.
            SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL { iteminfo_skill_ID = gPlayer.EquipInfo.character.hidden_card, seq = -1, limittime = -1 });
            var textureFullName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillCard.skillCardInfo.spriteName);
            UtilForNGUI.SetTexture2(texHiddenCard, textureFullName);
        }
        else if (isOpenSkill)
        {
            _goHiddenCard.SetActive(true);
            _goHiddenCardIcon.SetActive(false);

            SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL { iteminfo_skill_ID = Character.GetCharacterSkillID(gPlayer.EquipInfo.character.iteminfo_char_ID, gPlayer.EquipInfo.character.grade), seq = -1, limittime = -1 });
            var textureFullName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillCard.skillCardInfo.spriteName);
            UtilForNGUI.SetTexture2(texHiddenCard, textureFullName);
        }
        else
        {
            _goHiddenCard.SetActive(false);
            _goHiddenCardIcon.SetActive(false);
        }

        // nCount counts regular ability rows filled so far (staut01 to staut06), capped at six.
        int nCount = 0;
        var lstCA = DataManager.instance.GetCharacterAbilityList(gPlayer.EquipInfo.character.iteminfo_char_ID, gPlayer.EquipInfo.character.grade, nLevel);

        // Set when the map-letter ability is shown in its own row, which then hides the sixth
        // regular row.
        bool raltLetter = false;

        GameObject staut_map_objA = util.Find(this.gameObject, "character_staut/staut/staut_map", false);
        // The map row starts hidden and is shown again only when the letter ability has a positive
        // value.
        staut_map_objA.SetActive(false);
        for (int i = 0; i < lstCA.Count; ++i)
        {
            // 지도 능력(알파벳)수치를 체크함
            int value = _main.GetCharAbilityValue(gPlayer.PlayerID, (Define.ABILITY_TYPE)lstCA[i].abilityType);
            // Abilities with a value of zero or less are skipped and do not use up a row.
            if (value <= 0)
                continue;

            // Checked before the ability type, so once six regular rows are filled, a letter
            // ability later in the list is no longer shown either.
            if (nCount >= 6)
                break;

            if (lstCA[i].abilityType == (int)Define.ABILITY_TYPE.MOVE_ALPHABET_VALUE)
            {
                GameObject staut_red_objA = util.Find(staut_map_objA, "staut_red", false);

                staut_map_objA.SetActive(true);
                staut_red_objA.SetActive(false);

                var temp = StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)lstCA[i].abilityType);
                // The ability name string is a format template; the map string for
                // abilityTypeValue is inserted into it.
                temp = string.Format(temp, StringManager.Instance().GetStringMap(lstCA[i].abilityTypeValue));
                util.Find(staut_map_objA, "label", false).GetComponent<UILabel>().text = temp;
                UILabel lb2 = util.Find(staut_map_objA, "staut/label", false).GetComponent<UILabel>();
                lb2.text = value.ToString();

                // 수치변경에 따른 슬라이더 
                if (value > 200)
                {
                    lb2.color = UIDefine.CharacterStatLabelColorMaxOver;
                    staut_red_objA.SetActive(true);
                    UtilForNGUI.SetSliderValue(staut_red_objA.GetComponent<UIProgressBar>(), value - 200, 200);
                }
                else if (value > 100)
                {
                    lb2.color = UIDefine.CharacterStatLabelColorOver;
                }
                else
                {
                    lb2.color = UIDefine.CharacterStatLabelColorDefault;
                }
                // The main bar always receives the raw value against 200, so values above 200 go
                // through SetSliderValue unchanged.
                UtilForNGUI.SetSliderValue(util.Find(staut_map_objA, "staut", false).GetComponent<UIProgressBar>(), value, 200);

                raltLetter = true;
            }
            else
            {
                // Row paths use two digits: nCount 0 gives "staut01", nCount 5 gives "staut06".
                GameObject staut_objA = util.Find(this.gameObject, string.Format("character_staut/staut/staut{0:D2}", nCount + 1), false);
                GameObject staut_red_objA = util.Find(staut_objA, "staut_red", false);

                staut_objA.SetActive(true);
                staut_red_objA.SetActive(false);

                util.Find(staut_objA, "label", false).GetComponent<UILabel>().text = StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)lstCA[i].abilityType);
                UILabel lb2 = util.Find(staut_objA, "staut/label", false).GetComponent<UILabel>();
                lb2.text = value.ToString();

                // 수치변경에 따른 슬라이더 
                if (value > 200)
                {
                    lb2.color = UIDefine.CharacterStatLabelColorMaxOver;
                    staut_red_objA.SetActive(true);
                    UtilForNGUI.SetSliderValue(staut_red_objA.GetComponent<UIProgressBar>(), value - 200, 200);
                }
                else if (value > 100)
                {
                    lb2.color = UIDefine.CharacterStatLabelColorOver;
                }
                else
                {
                    lb2.color = UIDefine.CharacterStatLabelColorDefault;
                }
                UtilForNGUI.SetSliderValue(util.Find(staut_objA, "staut", false).GetComponent<UIProgressBar>(), value, 200);

                nCount++;
            }
        }

        // With the map row in use, staut06 is hidden even when the loop filled it.
        if (raltLetter)
        {
            util.Find(this.gameObject, "character_staut/staut/staut06", false).SetActive(false);
        }

        // Hides the rows not filled this time, including any left active by an earlier Show for
        // another player.
        for (int i = nCount; i < 6; ++i)
        {
            GameObject staut_objA = util.Find(this.gameObject, string.Format("character_staut/staut/staut{0:D2}", i + 1), false);
            staut_objA.SetActive(false);
        }


        // 쿱버프 마크
        GameObject goCoopBuffIcon = util.Find(this.gameObject, "character_name/cooperation_ico", false);
        // The icon's active state is changed only in guild matches; in other play types it is left
        // as it was.
        if (goCoopBuffIcon != null)
        {
            if (PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            {
                goCoopBuffIcon.SetActive(false);
                // The icon shows only for an account player (accountSeq above -1) in a guild whose
                // coop reward for grade + 1 has an ability type other than -1; the same grade + 1
                // key is used in SetDiceStatus.
                if (gPlayer.UserInfo.accountSeq > -1 && gPlayer.GuildSeq > 0)
                {
                    COOP_REWARD_INFO_GUILD rewardInfoGuild = DataManager.instance.GetGuildCoopReward(gPlayer.UserInfo.guildCoopGrade + 1);
                    if (rewardInfoGuild != null && rewardInfoGuild.abilityType != -1)
                    {
                        goCoopBuffIcon.SetActive(true);
                        UILabel lblBuff = util.GetComponent<UILabel>(this.gameObject, "character_name/cooperation_ico/guild_cooperation_alert/desc", false);
                        lblBuff.text = string.Format(StringManager.Instance().GetString("Guild_cooperation_09"), rewardInfoGuild.abilityValue);
                    }
                }
            }
        }

        // Both dice widgets are re-initialized every Show and get SetDiceStatus as their callback,
        // with false for the main die and true for the second.
        PrefabInstance pIns = util.GetComponent<PrefabInstance>(this.gameObject, "dice_slot/PI_DICE_01", false);
        pIns.Initialize();
        _itemDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(pIns.Instance);
        _itemDiceSmall.Init(gPlayer.EquipInfo.dice, false, SetDiceStatus);

        PrefabInstance pIns2 = util.GetComponent<PrefabInstance>(this.gameObject, "dice_slot/PI_DICE_02", false);
        pIns2.Initialize();
        _itemSecondDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(pIns2.Instance);
        _itemSecondDiceSmall.Init(gPlayer.EquipInfo.secondDice, true, SetDiceStatus);

        // 설정된 주사위 능력
        SetDiceStatus(gPlayer.EquipInfo.dice, false);

        // For each goods slot: its info panel is closed, and the slot and counter are hidden when
        // the entry is null, has an item ID of zero or less, or has no item info.
        for (int i = 0; i < 4; ++i)
        {
            _goGoodsInfo[i].SetActive(false);

            USER_ITEM_GOODS tmpGoods = gPlayer.EquipInfo.goodsList.goodsList[i];
            if (tmpGoods == null)
            {
                _goGoodsSlot[i].SetActive(false);
                _goGoodsActiveCount[i].SetActive(false);
                continue;
            }

            if (0 < tmpGoods.iteminfo_ID)
            {
                ITEM_GOODS goodsInfo;
                if (DataManager.instance.GetItemInfo(tmpGoods.iteminfo_ID, out goodsInfo))
                {
                    _goGoodsSlot[i].SetActive(true);
                    _goGoodsActiveCount[i].SetActive(true);

                    ITEM_goods_small_list cslot = util.GetOrAddComponent<ITEM_goods_small_list>(_goGoodsSlot[i]);
                    Goods goods = Goods.Create(tmpGoods);
                    cslot.OnInitialized(goods);
                    cslot.SetEquip(false);

                    // An activeCount of zero or more means activations are limited; the label then
                    // shows the current count from the in-game player's PlayInfo at the same slot
                    // index, otherwise it shows the no-limit string.
                    if (0 <= goodsInfo.activeCount)
                    {
                        // Indexed by the shown player's ID, so that player must exist in
                        // GetPlayers().
                        ingame_main.Player player = _main.GetPlayers()[_curGamePlayer.PlayerID];
                        util.Find(_goGoodsActiveCount[i], "lb_num", false).GetComponent<UILabel>().text = StringManager.Instance().Format("s_goods_ingame_ac_limit", player.PlayInfo._curGoodsActiveCount[i].ToString());
                    }
                    else
                    {
                        util.Find(_goGoodsActiveCount[i], "lb_num", false).GetComponent<UILabel>().text = StringManager.Instance().GetString("s_goods_ingame_ac_nolimit");
                    }

                    util.Find(_goGoodsInfo[i], "back/name", false).GetComponent<UILabel>().text = StringManager.Instance().GetString(goodsInfo.name);

                    // 굿즈 이벤트는 자신의 레벨 기준으로 (액티브 굿즈도 레벨은 자신의 레벨임)
                    int nValue = 0;
                    // 지금은 MapID에 계산을 안쓰임.
                    var result = DataManager.instance.GetGoodsEventStatBuff(goodsInfo.itemInfoID, goodsInfo.grade + (int)Define.DBCOL.GRADE_PASSIVE, TimeManager.GetCurrntUTCTime());
                    if (result != null)
                    {
                        nValue = result.stat_value;
                    }

                    int nLv = Goods.ExpToLevel(tmpGoods.iteminfo_ID, tmpGoods.exp);

                    // Bonus from the transcend grade table, zero when the grade has no entry.
                    int nGoodsTranscendIncrease = 0;
                    if (DataManager.instance._goodsTranscendMap.ContainsKey(tmpGoods.transcend_grade))
                    {
                        nGoodsTranscendIncrease = DataManager.instance._goodsTranscendMap[tmpGoods.transcend_grade].increase_probability;
                    }

                    int nGoodsTransValue = 0;
                    int nGoodsTranscendValue = 0;
                    UILabel lblTransName =  util.GetComponent<UILabel>(_goGoodsInfo[i], "back/transcendName", false);
                    UILabel lblTransValue =  util.GetComponent<UILabel>(_goGoodsInfo[i], "back/transcendDesc", false);
                   
                    // With a transcend ability, type 1 adds ability_value1 to the first
                    // description value and type 2 adds it to the second; other types change no
                    // value, but the name and description labels still show.
                    if (DataManager.instance._goodsTranscendAbilityMap.ContainsKey(tmpGoods.transcend_ability))
                    {
                        GOODS_TRANSCEND_ABILITY info = DataManager.instance._goodsTranscendAbilityMap[tmpGoods.transcend_ability];

                        if (info.ability_type == 1)
                        {
                            nGoodsTransValue = info.ability_value1;
                        }
                        else if(info.ability_type == 2)
                        {
                            nGoodsTranscendValue = info.ability_value1;
                        }
                        // The transcend description sits at y -54 when shown and at -100
                        // otherwise, and in that case the label icon attachers are re-applied to
                        // both labels.
                        lblTransValue.transform.localPosition = new Vector3(0, -54, 0);
                        lblTransValue.gameObject.SetActive(true);
                        lblTransName.gameObject.SetActive(true);
                        lblTransName.text = StringManager.Instance().GetString(info.ability_Name);
                        
                        lblTransValue.text = StringManager.Instance().GetGoodsTranscendAbilityDesc(info.ability_id);
                    }
                    else
                    {
                        lblTransValue.transform.localPosition = new Vector3(0, -100, 0);
                        util.GetComponent<GUILabelIconAttacher>(lblTransValue.gameObject)._labelIconAttacherInfo[0].Apply(lblTransValue);
                        util.GetComponent<GUILabelIconAttacher>(lblTransName.gameObject)._labelIconAttacherInfo[0].Apply(lblTransName);

                        util.Find(_goGoodsInfo[i], "back/transcendDesc", false).SetActive(false);
                        util.Find(_goGoodsInfo[i], "back/transcendName", false).SetActive(false);

                    }

                    // Total bonus for the first value: event buff + transcend grade increase +
                    // type-1 transcend ability.
                    nGoodsTranscendIncrease += nGoodsTransValue;
                    nValue += nGoodsTranscendIncrease;

                    // 지금은 MapID에 계산을 안쓰이므로 index 0 = 1개
                    string[] nRateArray = goodsInfo.rate[nLv - 1].Split(',');
                    if (nRateArray.Length == 1)
                        util.Find(_goGoodsInfo[i], "back/desc", false).GetComponent<UILabel>().text = StringManager.Instance().GetSpecialString(goodsInfo.desc, (int.Parse(nRateArray[0]) + nValue));
                    else if (nRateArray.Length == 2)
                        util.Find(_goGoodsInfo[i], "back/desc", false).GetComponent<UILabel>().text =
                            StringManager.Instance().GetSpecialString(goodsInfo.desc, (int.Parse(nRateArray[0]) + nValue), ((Convert.ToInt32(nRateArray[1]) + nGoodsTranscendValue)));
                }
                else
                {
                    _goGoodsSlot[i].SetActive(false);
                    _goGoodsActiveCount[i].SetActive(false);
                }
            }
            else
            {
                _goGoodsSlot[i].SetActive(false);
                _goGoodsActiveCount[i].SetActive(false);
            }
        }

        // 칭호
        _goTitle.SetActive(true);
        _goTitleTip.SetActive(false);
        if (0 < _curGamePlayer.EquipInfo.titleID)
        {
            CHARACTER_TITLE_DETAIL_INFO titleInfo = DataManager.instance.GetCharacterTitleInfo(_curGamePlayer.EquipInfo.titleID);

            util.Find(_goTitle, "Label", false).GetComponent<UILabel>().text = StringManager.Instance().GetString(titleInfo.nameStrID);
            string fullName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.TITLE_BACKGROUND, titleInfo.backgroundResource);
            util.Find(_goTitle, "title", false).GetComponent<UITexture>().mainTexture = ResourceManager.Load(fullName) as Texture;

            util.Find(_goTitleTip, "Label", false).GetComponent<UILabel>().text = StringManager.Instance().GetCharacterTitleDesc(titleInfo.index);
        }
        else
        {
            util.Find(_goTitle, "Label", false).GetComponent<UILabel>().text = StringManager.Instance().GetString("s2791");
            string fullName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.TITLE_BACKGROUND, "/icon_group/img_title/title_img_none");
            util.Find(_goTitle, "title", false).GetComponent<UITexture>().mainTexture = ResourceManager.Load(fullName) as Texture;
        }

        // The settings button shows only for the viewer's own player outside observer mode; for
        // that player the button is OFF when bankrupt, ING while auto play runs, or the start
        // button.
        _goAutoPlaySetting.SetActive(false);
        BTN_TYPE eBtnType = BTN_TYPE.BT_ADD_FRIEND;
        if (GameGlobal.Instance().isObserverMode == false && _main.CurrentMyPlayerID == _curGamePlayer.PlayerID)
        {
            _goAutoPlaySetting.SetActive(true);

            if (_main.GetPlayers()[_curGamePlayer.PlayerID].Bankruptcy)
                eBtnType = BTN_TYPE.BT_AUTO_GAME_OFF;
            else if (_main.IsAutoPlay)
                eBtnType = BTN_TYPE.BT_AUTO_GAME_ING;
            else
                eBtnType = BTN_TYPE.BT_AUTO_GAME;
        }
        // 이나이 && 맘마가 아니면 친구버튼 표시
        else if (PlayTypeHelper.Instance().IsPlayTypeAI((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) || gPlayer.UserInfo.accountSeq > -1)
        {
            // 매칭 전 저장해놓았던 친구셋에 포함되면 my로 변경
            var friend = FriendManager.instance.GetFriend(_curGamePlayer.PlayerID);

            if (friend != null)
                eBtnType = BTN_TYPE.BT_MY_FRIEND;
            else if (_requestFriendList.Contains(_curGamePlayer.PlayerID))
                eBtnType = BTN_TYPE.BT_ADD_ING_FRIEND;
            else
                eBtnType = BTN_TYPE.BT_ADD_FRIEND;
        }
        else
        {
            eBtnType = BTN_TYPE.BT_NPC;
        }

        // Exactly one button in _goBtn is active after this loop.
        for (int i = 0; i < _goBtn.Length; ++i)
        {
            _goBtn[i].SetActive(i == (int)eBtnType);
        }

        // The panel alpha is set back to 1 and the fade tween restarted before the panel content
        // is refreshed.
        if (_goCharSpecialAbilityRoot != null)
        {
            var uiPanel = util.GetComponent<UIPanel>(_goCharSpecialAbilityRoot);
            if (uiPanel != null)
            {
                uiPanel.alpha = 1.0f;
            }
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.enabled = true;
        }
        SetCharSpecialAbilityInfo(gPlayer.EquipInfo.character);

        // Buff stat widgets for the character and both dice, each drawn at its own panel's depth.
        util.ShowBuffStat(_go_buff_stat_object, gPlayer.EquipInfo.character.iteminfo_char_ID, _go_buff_stat_object.GetComponent<UIPanel>().depth);

        util.ShowBuffStatDice(_go_dice_stat_info, gPlayer.EquipInfo.dice.iteminfo_dice_ID, _go_dice_stat_info.GetComponent<UIPanel>().depth);
        util.ShowBuffStatDice(_goSecondDiceStatInfo, gPlayer.EquipInfo.secondDice.iteminfo_dice_ID, _goSecondDiceStatInfo.GetComponent<UIPanel>().depth);
    }

    /// <summary>
    /// IsShow is cleared first. Sub-popups are hidden, the skill info popup is closed, the out
    /// animation is awaited if present, and the callback runs before the final teardown.
    /// </summary>
    protected override IEnumerator Close(bool bOk)
    {
        IsShow = false;
        
        if (_goAutoPlaySettingPopup != null)
            _goAutoPlaySettingPopup.SetActive(false);

        if (_goFrameEffect != null)
            _goFrameEffect.SetActive(false);

        // 스킬 인포가 떠있으면 같이 닫에줍니다
        Transform skillInfo = util.FindChildRecursive(transform, "skill_info_popup");
        if (skillInfo != null)
        {
            skillInfo.GetComponent<POPUP_character_skill_info>().OnButton_btn_close();
        }

        // GetClip returns null when the clip is absent, which converts to false and skips the
        // wait.
        if (gameObject.GetComponent<Animation>().GetClip("common_popup_out"))
        {
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_out"));
        }

        if (_callBackFunc != null)
            _callBackFunc(bOk);

        // If IsShow became true again during the wait or the callback, the popup stays active and
        // the base UI is not restored.
        if (!IsShow)
        {
            // 기본으로 나와야할 인게임 UI 활성화
            _main.ActiveBaseUI(true);
            _main.InGamePopupManager.ResetCurPopup();

            gameObject.SetActive(false);
        }
    }

    /* 버튼 */
    void Onbutton_btn_blockEmoticon(GameObject btnobj)
    {
        this._curGamePlayer.IsBlockEmoticon = !this._curGamePlayer.IsBlockEmoticon;
        _tgBlockEmoticon.value = this._curGamePlayer.IsBlockEmoticon;
    }

    void Onbutton_btn_coop_buff_info(GameObject btn_obj)
    {
        // Ignored while the bubble is already visible, so only one scheduled hide is pending at a
        // time.
        if (_go_coop_buff_info.activeInHierarchy)
            return;

        _go_coop_buff_info.SetActive(true);

        // Invoked by method name after two seconds.
        Invoke("CloseCoopBuffInfo", 2.0f);
    }

    // 칭호 도움말
    void Onbutton_btn_char_title(GameObject btn_obj)
    {
        // With no title there is no tip text, so the click does nothing.
        if (0 < _curGamePlayer.EquipInfo.titleID)
            _goTitleTip.SetActive(!_goTitleTip.activeSelf);
    }

    /// <summary>
    /// Picks the skill info from the hidden card when there is one, otherwise from character ID and
    /// grade, and opens nothing if none is found.
    /// </summary>
    void Onbutton_btn_skill_info(GameObject btn_obj)
    {
        CHARACTER_SKILL_INFO info = null;

        if (_curGamePlayer.EquipInfo.character.hidden_card > 0)
        {
            info = DataManager.instance.GetCharacterSkillInfoBySkillId(_curGamePlayer.EquipInfo.character.hidden_card);
        }
        else
        {
            info = DataManager.instance.GetCharacterSkillInfo(_curGamePlayer.EquipInfo.character.iteminfo_char_ID,  _curGamePlayer.EquipInfo.character.grade);
        }

        if (info != null)
        {
            // The popup is created under art_cam_4 and named "skill_info_popup", the name Close
            // searches for.
            GameObject element = NGUITools.AddChild(util.Find(this.gameObject, "art_cam_4", false), ResourceManager.Load<GameObject>("Prefab/GUI/Character/CHARACTER_SKILL_INFO"));
            element.name = "skill_info_popup";
            var newImage = element.AddComponent<POPUP_character_skill_info>();
            if (_curGamePlayer.EquipInfo.character.hidden_card > 0)
            {
                newImage.InitByIngame(_curGamePlayer.EquipInfo.character.hidden_card);
            }
            else
            {
                newImage.InitByIngame(info.skillID);
            }
            // NGUITools.SetLayer applies the element's own layer to all its children.
            NGUITools.SetLayer(element, element.layer);

            // 시즌2 스황에선 항상 스킬을 열어준다
            util.Find(element, "LockBack", false).SetActive(false);
        }
    }

    void Onbutton_btn_auto_game_setting(GameObject btn_obj)
    {
        if(_goAutoPlaySettingPopup == null)
            _goAutoPlaySettingPopup = util.AddChild(this.gameObject, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_AUTOSETTING"));

        _goAutoPlaySettingPopup.SetActive(true);
        _goAutoPlaySettingPopup.GetComponent<PopupAutoPlaySetting>().Show(_main);
    }

    void CloseCoopBuffInfo()
    {
        _go_coop_buff_info.SetActive(false);
    }

    /// <summary>
    /// Looks up special ability data by character, grade, level from exp and room start time; the
    /// panel stays hidden unless both that data and its goods info exist.
    /// </summary>
    void SetCharSpecialAbilityInfo(USER_ITEM_CHARACTER specialAbilityCharacter)
    {
        if (_goCharSpecialAbilityRoot != null)
        {
            var charSpecialAbility = DataManager.instance.GetCharSpecialAbilityData(
                specialAbilityCharacter.iteminfo_char_ID,
                specialAbilityCharacter.grade,
                Character.ExpToLevel(
                    specialAbilityCharacter.iteminfo_char_ID,
                    (Define.CHARACTER_GRADE_TYPE)specialAbilityCharacter.grade,
                    specialAbilityCharacter.exp
                ),
                GameGlobal.Instance().RoomInfo.roomStartTime);
            if (charSpecialAbility != null)
            {
                _goCharSpecialAbilityRoot.SetActive(false);
                ITEM_GOODS goodsData = null;

                if (DataManager.instance.GetItemInfo(charSpecialAbility.goodsID, out goodsData))
                {
                    _goCharSpecialAbilityRoot.SetActive(true);

                    UILabel lblTitle = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/title", false);
                    if (lblTitle != null)
                    {
                        lblTitle.text = StringManager.Instance().GetString(goodsData.name);
                    }

                    UILabel lblDesc= util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/sub", false);
                    if (lblDesc != null)
                    {
                        // Always uses rate[0], unlike goods slots, and inserts the raw strings
                        // without adding any bonus.
                        string[] nRateArray = goodsData.rate[0].Split(',');

                        if (nRateArray.Length == 1)
                        {
                            lblDesc.text = string.Format(StringManager.Instance().GetString(goodsData.desc), nRateArray[0]);
                        }
                        else if (nRateArray.Length == 2)
                        {
                            lblDesc.text = string.Format(StringManager.Instance().GetString(goodsData.desc), nRateArray[0], nRateArray[1]);
                        }
                    }

                    UILabel lblTime= util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/num", false);
                    
                    // Remaining time is measured from room start, not from now. Zero or less hides
                    // the panel; above 86400 seconds (one day) uses the day format; otherwise
                    // H:M:S. Example: 90000 uses days, 3600 uses hours.
                    long remainTime = charSpecialAbility.endTime - GameGlobal.Instance().RoomInfo.roomStartTime;
                    if (remainTime <= 0)
                    {
                        lblTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                        _goCharSpecialAbilityRoot.SetActive(false);
                    }
                    else if (remainTime > 86400)
                    {
                        lblTime.text = StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME");
                    }
                    else
                    {
                        lblTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                    }
                }
            }
            else
            {
                _goCharSpecialAbilityRoot.SetActive(false);
            }
        }
    }

    // 선택된 주사위 능력
    private void SetDiceStatus(USER_ITEM_DICE userItemDice, bool isSecondDice = false)    //  유저 주사위 정보 유뮤 판단, 다른유저의 주사위 정보를 확인하기위해..
    {
        if (userItemDice == null)
            return;

        // 기본 수치 정보..
        ITEM_DICE DiceInfo = null;        
        if (DataManager.instance.GetItemInfo(userItemDice.iteminfo_dice_ID, out DiceInfo) == true)
        {
            _itemDiceSmall.SetSelect(!isSecondDice);
            _itemSecondDiceSmall.SetSelect(isSecondDice);

            for (int i = 0; i < 4; ++i)
            {
                int abilityType = 0;
                long abilityValue = 0;

                GameObject element = util.Find(this.gameObject, string.Format("dice_status/staut0{0}", i + 1), false);
                DataManager.instance.GetDiceAbility(DiceInfo.abilityIndex, i, userItemDice.iteminfo_dice_ID, userItemDice.enchant_value, out abilityType, out abilityValue);

                // Rows with a negative ability type or a zero value are hidden.
                if (abilityType < 0 || abilityValue == 0)
                    element.SetActive(false);
                else
                {
                    element.SetActive(true);

                    // Only a positive DICE_CONTROL value gets bonuses, and the second die is fixed
                    // at 100. For the main die, flat bonuses are added first, then title and
                    // emblem percentages scale the sum. Example: base 30 + flat 10 = 40; title 20
                    // + emblem 5 = 25%, so 40 + 40*25/100 = 50.
                    if (abilityValue > 0 && abilityType == (int)Define.ABILITY_TYPE.ABILITY_DICE_CONTROL)
                    {
                        // 주사위 능력 확률
                        if (isSecondDice)   //두번째 주사위, 확률은 무조건 100% 
                            abilityValue = 100;
                        else
                        {
                            // 이벤트 확률 획득
                            int iEventProb = DataManager.instance.GetDiceEventStatBuff(userItemDice.iteminfo_dice_ID, (int)userItemDice.enchant_value + 1, GameGlobal.Instance().RoomInfo.roomStartTime);

                            // 쿱 길드버프 (길드버프는 같은 길드원이 있어야함)
                            if (_curGamePlayer.UserInfo.accountSeq > -1 && _curGamePlayer.GuildSeq > 0)
                            {
                                COOP_REWARD_INFO_GUILD rewardInfoGuild = DataManager.instance.GetGuildCoopReward(_curGamePlayer.UserInfo.guildCoopGrade + 1);
                                // The coop reward counts only when its ability type matches this
                                // row's type.
                                if (rewardInfoGuild != null && rewardInfoGuild.abilityType == abilityType)
                                    iEventProb += rewardInfoGuild.abilityValue;
                            }

                            // 구독(서브스크립션)
                            if(_curGamePlayer.EquipInfo.subscriptionID > 0)
                            {
                                // Both maps are indexed directly, so the subscription and its
                                // product must have an entry for the current month.
                                var product = DataManager.instance._iapSubscriptionInfoMap[_curGamePlayer.EquipInfo.subscriptionID];
                                var buff = DataManager.instance._subscriptionInfoMap[product.productID][TimeManager.NowMonth()];

                                if (abilityType == buff.abilityType)
                                {
                                    iEventProb += buff.abilityValue;
                                }
                            }

                            ingame_main.Player tmpPayer = _main.GetPlayers()[_curGamePlayer.PlayerID];
                            iEventProb += tmpPayer.DiceControlBuffValue;
                            abilityValue += iEventProb;

                            // 칭호 (Buff)
                            iEventProb = 0;
                            if (0 < _curGamePlayer.EquipInfo.titleID)
                            {
                                CHARACTER_TITLE_DETAIL_INFO titleInfo = null;
                                titleInfo = DataManager.instance.GetCharacterTitleInfo(_curGamePlayer.EquipInfo.titleID);

                                // Three title ability entries are checked; a map ID of -1 applies
                                // on any map, otherwise only on the room's map.
                                for (int j = (int)Define.NUMBER.ZERO; j < (int)Define.NUMBER.THREE; ++j)
                                {
                                    if (titleInfo.titleAbilityInfo[j].abilityType == (int)Define.ABILITY_TYPE.ABILITY_DICE_CONTROL)
                                    {
                                        if (titleInfo.titleAbilityInfo[j].mapID == -1 || titleInfo.titleAbilityInfo[j].mapID == GameGlobal.Instance().RoomInfo.mapID)
                                        {
                                            iEventProb += titleInfo.titleAbilityInfo[j].abilityValue;
                                        }
                                    }
                                }
                            }

                            // Five emblem slots; the loop stops after the first matching bonus, so
                            // at most one emblem counts.
                            for (int idx = (int)Define.NUMBER.ZERO; idx < 5; ++idx)
                            {
                                if (0 < _curGamePlayer.EquipInfo.guildEmblemID[idx])
                                {
                                    GUILD_EMBLEM_BUFF_INFO emblemBuffInfo = DataManager.instance.GetGuildEmblemBuffInfo(_curGamePlayer.EquipInfo.guildEmblemLevel, _curGamePlayer.EquipInfo.guildEmblemID[idx]);
                                    if (emblemBuffInfo.abilityType == (int)Define.ABILITY_TYPE.ABILITY_DICE_CONTROL)
                                    {
                                        // BASIC always applies, RANK_MATCH only in guild matches,
                                        // TEAM_RANK_MATCH only in team play types.
                                        if (emblemBuffInfo.abilityCondition == (int)Define.GUILD_EMBLEM_BUFF_CONDITION.BASIC ||
                                            (emblemBuffInfo.abilityCondition == (int)Define.GUILD_EMBLEM_BUFF_CONDITION.RANK_MATCH && PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) ||
                                            (emblemBuffInfo.abilityCondition == (int)Define.GUILD_EMBLEM_BUFF_CONDITION.TEAM_RANK_MATCH && PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)))
                                        {
                                            iEventProb += emblemBuffInfo.abilityValue;
                                            break;
                                        }
                                    }
                                }
                            }

                            // 위에 다 껀 상태에서 퍼센트 옵션을 적용한다.
                            abilityValue += abilityValue * iEventProb / 100;
                        }
                    }

                    // 능력치 100% 이상 넘지않도록 한다.
                    if (abilityValue > 100)
                        abilityValue = 100;

                    UILabel lbl = util.Find(element, "abillity_name", false).GetComponent<UILabel>();
                    lbl.text = StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)abilityType);

                    UILabel lbl2 = util.Find(element, "text_num", false).GetComponent<UILabel>();
                    // Shown as the value followed by a percent sign, e.g. "50%".
                    lbl2.text = string.Format("{0}%", abilityValue);
                }
            }
        }
    }
};
