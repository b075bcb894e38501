/*
 * Character detail popup driven by a CharacterArgData argument. OnInitialized resolves the child
 * widgets into the Comp holder and the stat slots, wires the buttons and back handling, then calls
 * Refresh. Refresh rebases panel depths and fills the title, name, level, portrait, stats, stars
 * and buff info, then shows a limited-time special ability when one is active. SetStar decides
 * whether a skill or hidden card badge appears, and the badge button opens a large skill popup for
 * the same card. A per-frame coroutine keeps the ability's remaining time current and hides the
 * ability when it expires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GodLib;

public class POPUP_complete_popup_character_alert_info : POPUP_Base
{
    /// <summary>
    /// Popup argument read by Refresh, SetStar, the ability lookup and the hidden card button.
    /// </summary>
    public class CharacterArgData
    {
        public int _char_item_info_id = 0;
        public int _grade = 0;
        public int _level = 0;
        public bool _showChangeSceneBtn = false;

        public bool _showCharacterTitle = false;
        public int _characterTitleID = 0;

        /// <summary>
        /// A value above 0 takes priority over the grade's own skill card for the badge, its icon
        /// and the large skill popup.
        /// </summary>
        public int _hiddenCardID = 0;
        public bool _ignoreCharacterTitleBuff = true;
    }

    /// <summary>
    /// Holds the widget references resolved once in InitComponent.
    /// </summary>
    class Comp
    {
        public UILabel _ui_label_level;
        public GameObject _go_character_pivot;
        public int _character_texture_depth;
        public UILabel _ui_label_name;
        public GameObject _go_stat_info;
        public GameObject _go_stats;
        public GameObject _go_equip_impossible;
        public GameObject _goBgSkill;
        public GameObject _goHiddenCard;
        public ITEM_Star _itemStar;
        public CharacterHighGradeFrame _highGrade;
        public GameObject _goHiddenCardIcon;
        public GameObject _goPopupPivot;
        public GameObject _goBlackStone;
    }

    Comp _c = new Comp();
    CharacterStatInfo _map_stat_info = null;
    /// <summary>
    /// Six stat slots, bound to the children stat01 to stat06 in InitComponent.
    /// </summary>
    CharacterStatInfo[] _character_stat_info = new CharacterStatInfo[6];

    ITEM_character_title _itemCharacterTitle = null;
    GameObject _goBtnMove;

    public GameObject _goCharSpecialAbilityRoot = null;
    TweenAlpha _tweenAlpha;

    public void InitComponent()
    {
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_TITLE");
        prefabInstance.Initialize();
        // The title widget lives inside a prefab instance, so the instance is created first and
        // the component is fetched or added on its root.
        _itemCharacterTitle = util.GetOrAddComponent<ITEM_character_title>(prefabInstance.Instance);

        _c._ui_label_level = util.GetComponent<UILabel>(gameObject, "Card_back/name_level/Lv/level", false);
        _c._ui_label_name = util.GetComponent<UILabel>(gameObject, "Card_back/name_level/Lv/name", false);
        _c._go_character_pivot = util.Find(gameObject, "Card_back/img_character/pivot", false);
        _c._go_stat_info = util.Find(gameObject, "Card_back/stat_info", false);
        _c._go_stats = util.Find(gameObject, "Character_stat", false);
        _c._go_equip_impossible = util.Find(gameObject, "equip_impossible", false);
        _c._goBgSkill = util.Find(gameObject, "Card_back/bg_img/bg_character_skill", false);

        _c._goHiddenCard = util.Find(gameObject, "Card_back/star_info/hidden_card", false);
        UIEventListener.Get(_c._goHiddenCard).onClick = OnButton_btn_HiddenCard;
        _c._goPopupPivot = util.Find(gameObject, "popup_pivot", false);

        _c._goBlackStone = util.Find(gameObject, "Card_back/icon_stone", false);

        _c._itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(gameObject, "Card_back/star_info/PI_STAR", false).Instance);
        _c._highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(gameObject, "Card_back/star_info/frame_high_grade", false));

        _c._goHiddenCardIcon = util.Find(gameObject, "Card_back/ico_change_hidden", false);

        for (int i = 0; i < 6; ++i)
        {
            // The {0:00} format pads the index, so i = 0 finds stat01 and i = 5 finds stat06.
            GameObject goStat = util.Find(gameObject, string.Format("Character_stat/stat{0:00}", (i + 1)), false);
            _character_stat_info[i] = goStat.AddComponent<CharacterStatInfo>();
            _character_stat_info[i].InitComponent();
        }
        // A seventh slot for the map stat, passed alongside the six to Character.SetStatInfo.
        GameObject goMapObj = util.Find(gameObject, "Character_stat/stat_map", false);
        _map_stat_info = goMapObj.AddComponent<CharacterStatInfo>();
        _map_stat_info.InitComponent();

        _goBtnMove = util.Find(gameObject, "btn_move", false);
        // Hidden at setup; Refresh shows it when the arg asks for it.
        _goBtnMove.SetActive(false);

        _goCharSpecialAbilityRoot = util.Find(gameObject, "Card_back/img_character/new_char_event_skill", false);
        _tweenAlpha = util.GetComponent<TweenAlpha>(_goCharSpecialAbilityRoot);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        UIEventListener.Get(_goBtnMove).onClick = OnButton_btn_move;
        // The back button reaches the close handler by method name, so renaming that method breaks
        // back navigation.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;

        Refresh();
    }

    public void Refresh(bool isGachaItem = false)
    {
        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panels.Length; ++i)
        {
            var panelSortOrder = GUIManager.Instance.GetPopupPivot(LayerMask.LayerToName(panels[i].gameObject.layer));
            var pivotPanel = panelSortOrder.GetComponent<UIPanel>();
            // Each child panel below its layer's popup pivot is lifted above it and keeps its last
            // digit: with a pivot at 100, a panel at 3 becomes 103 and one at 12 becomes 102.
            if (pivotPanel.depth > panels[i].depth)
            {
                panels[i].depth = (panels[i].depth % 10) + pivotPanel.depth;
            }
        }

        CharacterArgData _charArgData = _PopupInfo.arg as CharacterArgData;
        _goBtnMove.SetActive(_charArgData._showChangeSceneBtn);

        if (_charArgData._showCharacterTitle)
        {
            CHARACTER_TITLE_DETAIL_INFO charTitleInfo = DataManager.instance.GetCharacterTitleInfo(_charArgData._characterTitleID);
            _itemCharacterTitle.Initialize(charTitleInfo);
        }
        else
        {
            // Without a title request the title object is hidden instead of initialised.
            _itemCharacterTitle.gameObject.SetActive(false);
        }

        ITEM_CHARACTER item;
        DataManager.instance.GetItemInfo(_charArgData._char_item_info_id, out item);
        MLog.Log(item);
        // When no item record comes back, the name, portrait, stats, stars and ability section are
        // left as they are.
        if (item != null)
        {
            _c._ui_label_name.text = StringManager.Instance().GetString(item.nameIndex);
            _c._ui_label_level.text = _charArgData._level.ToString();
            // 캐릭터 케릭터 텍스쳐.
            GUICharacterLargePrefab character_prefab = GUICharacterLargePrefab.Create(item.itemInfoID, _c._go_character_pivot.transform, 54);
            // The portrait's depth is kept for the buff stat display called below.
            _c._character_texture_depth = character_prefab.GetDepth();

            _c._go_stats.SetActive(item.equip_flag == 1);                                  // 장착 가능 true면 스탯 보여줌.
            _c._go_equip_impossible.SetActive(!(item.equip_flag == 1));                 // 장착 불가능이면//   팔자 따로 없음. true면 장착 불가능 글짜.
            _c._goBlackStone.SetActive(item.equip_flag == 2);                                // 비석 캐릭터 이면, 블랙스톤 추가

            // Stats are computed only for equip_flag 1; flag 2 shows both the not-equippable label
            // and the black stone.
            if (item.equip_flag == 1)
            {
                List<CHARACTER_ABILITY> abilityList = DataManager.instance.GetCharacterAbilityList(item.itemInfoID, _charArgData._grade, _charArgData._level);
                Character.SetStatInfo(abilityList, _character_stat_info, _map_stat_info, _charArgData._level);
            }

            SetStar(_charArgData);

            util.ShowBuffStat(_c._go_stat_info, _charArgData._char_item_info_id, _c._character_texture_depth);

            // 군단 이벤트 스킬 - 처음 보여 줄때는 alpha 값에 otherPanel도 영향 받도록 변경
            if (_goCharSpecialAbilityRoot != null)
            {
                // Alpha is forced to 1 and the tween is reset, so each Refresh replays the alpha
                // tween from its start value.
                util.GetComponent<UIPanel>(_goCharSpecialAbilityRoot).alpha = 1.0f;
                _tweenAlpha.ResetToBeginning();
                _tweenAlpha.enabled = true;
            }

            SetCharSpecialAbilityInfo(_charArgData);
        }
    }

    void SetStar(CharacterArgData character_info)
    {
        // The badge appears when the grade has a skill card that is usable, or, when the grade has
        // no skill card, when a hidden card ID is given.
        int skill_card_id = Character.GetCharacterSkillID(character_info._char_item_info_id, character_info._grade);
        bool is_skill_card = false;
        if (skill_card_id > 0)
        {
            if (Character.CanUseSkill(character_info._char_item_info_id, character_info._grade))
            {
                is_skill_card = true;
            }
        }
        else if (character_info._hiddenCardID > 0)
        {
            is_skill_card = true;
        }

        // hidden card
        var charItem = DataManager.instance._itemCharacterMap[character_info._char_item_info_id];
        // Any positive plus_flag counts as custom mode for the star widget.
        bool is_character_custom_mod = charItem.plus_flag > 0 ? true : false;

        _c._itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, character_info._grade, is_skill_card, is_character_custom_mod);

        CharacterHighGradeFrame.ARG arg;
        arg = new CharacterHighGradeFrame.ARG();
        arg.characterID = character_info._char_item_info_id;
        arg.grade = (Define.CHARACTER_GRADE_TYPE)character_info._grade;
        arg.level = character_info._level;
        arg.showEffect = false;
        arg.goBgSkill = _c._goBgSkill;

        arg.hiddenCardID = character_info._hiddenCardID;

        _c._highGrade.Initialize(arg);

        _c._goHiddenCard.SetActive(is_skill_card);

        // 분신 아이콘 이미지 설정
        if (is_skill_card)
        {
            UITexture textureSkillBg = util.GetComponent<UITexture>(util.Find(_c._goHiddenCard, "skillcard_BG"));
            // The hidden card comes first: its texture is used and the change icon shown;
            // otherwise the grade's skill card texture is used and the icon hidden.
            if (arg.hiddenCardID > 0)
            {
                // A card record with seq and limittime set to -1 is built only to read its sprite
                // name.
                SkillCard sc = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = arg.hiddenCardID, seq = -1, limittime = -1 });
                string textureName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, sc.skillCardInfo.spriteName);
                UtilForNGUI.SetTexture2(textureSkillBg, textureName);
                _c._goHiddenCardIcon.SetActive(true);
            }
            else if (skill_card_id > 0)
            {
                SkillCard sc = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = skill_card_id, seq = -1, limittime = -1 });
                string textureName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, sc.skillCardInfo.spriteName);
                UtilForNGUI.SetTexture2(textureSkillBg, textureName);
                _c._goHiddenCardIcon.SetActive(false);
            }
        }
        else
        {
            _c._goHiddenCardIcon.SetActive(false);
        }
    }

    void OnButton_btn_close(GameObject btn_obj)
    {
        StopCoroutine("CoPlaySDAnimation");
        MLog.Log("[POPUP_complete_popup_character_alert_info] OnButton_btn_close");

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_move(GameObject btn_obj)
    {
        // All popups, this one included, are destroyed before the switch to the character scene.
        GUIManager.Instance.DestroyAllPopup();
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHARACTER);
    }

    void OnButton_btn_HiddenCard(GameObject go)
    {
        CharacterArgData cd = _PopupInfo.arg as CharacterArgData;
        // Picks the card with the same priority as SetStar; an id of 0 means there is nothing to
        // show.
        int id = 0;
        if (cd._hiddenCardID > 0)
        {
            id = cd._hiddenCardID;
        }
        else
        {
            id = Character.GetCharacterSkillID(cd._char_item_info_id, cd._grade);
        }
        if (id == 0)
        {
            return;
        }

        GameObject gob = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SKILL_LARGE });
        POPUP_common_popup_skill_large ui_skill_large = gob.GetComponent<POPUP_common_popup_skill_large>();

        // The component is checked because the returned popup object may not carry it.
        if (ui_skill_large != null)
        {
            SkillCard sc = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = id, seq = -1, limittime = -1 });
            ui_skill_large.Set(_c._goPopupPivot, sc, false);
        }
    }

    void SetCharSpecialAbilityInfo(CharacterArgData specialAbilityCharacter)
    {
        if (_goCharSpecialAbilityRoot != null)
        {
            // Looks up an ability for this character, grade and level that is valid at the current
            // UTC time.
            CHAR_SPECIAL_ABILITY_DATA abilityData = DataManager.instance.GetCharSpecialAbilityData(specialAbilityCharacter._char_item_info_id, specialAbilityCharacter._grade, specialAbilityCharacter._level, TimeManager.GetCurrntUTCTime());
            if (abilityData != null)
            {
                // Hidden first, so the section stays off when the goods record is missing.
                _goCharSpecialAbilityRoot.SetActive(false);

                ITEM_GOODS item_goods = null;
                if (DataManager.instance.GetItemInfo(abilityData.goodsID, out item_goods) == false)
                {
                    return;
                }

                _goCharSpecialAbilityRoot.SetActive(true);

                UILabel uiLabelGoodsName = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/title", false);
                if (uiLabelGoodsName != null)
                {
                    uiLabelGoodsName.text = StringManager.Instance().GetString(item_goods.name);
                }

                UILabel uiLabelGoodsDesc = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/sub", false);
                if (uiLabelGoodsDesc != null)
                {
                    // Only the first rate entry is used, split on commas; one or two parts fill
                    // the description's placeholders, so "10,20" fills {0} with 10 and {1} with
                    // 20, and other counts leave the label text unchanged.
                    string[] rates = item_goods.rate[0].Split(',');
                    if (1 == rates.Length)
                    {
                        uiLabelGoodsDesc.text = string.Format(StringManager.Instance().GetString(item_goods.desc), rates[0]);
                    }
                    else if (2 == rates.Length)
                    {
                        uiLabelGoodsDesc.text = string.Format(StringManager.Instance().GetString(item_goods.desc), rates[0], rates[1]);
                    }
                }

                // Restarted by name so a second Refresh replaces the running countdown instead of
                // adding another one.
                StopCoroutine("CharSpecialAbilityRemainTime");
                StartCoroutine("CharSpecialAbilityRemainTime", abilityData.endTime);
            }
            else
            {
                _goCharSpecialAbilityRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs every frame until the end time passes, or stops at once if the countdown label is
    /// missing.
    /// </summary>
    IEnumerator CharSpecialAbilityRemainTime(long endTime)
    {
        UILabel uiLabelRemainTime = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/num", false);
        if (uiLabelRemainTime == null)
        {
            yield break;
        }

        while (true)
        {
            long remainTime = endTime - TimeManager.GetCurrntUTCTime();
            // On expiry the label gets a final hour-format text and the ability section is hidden.
            if (remainTime <= 0)
            {
                // 유효 시간 종료 처리
                uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                _goCharSpecialAbilityRoot.SetActive(false);
                yield break;
            }
            else
            {
                // More than a day left shows a day-based text; otherwise it shows hours, minutes
                // and seconds.
                if (remainTime > TimeManager.DAY_SEC)
                {
                    uiLabelRemainTime.text = StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME");
                }
                else
                {
                    uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                }
            }

            // Yielding null refreshes the text once per frame.
            yield return null;
        }
    }
}
