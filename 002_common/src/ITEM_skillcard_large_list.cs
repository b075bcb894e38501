/*
 * Drives one large skill-card entry in a list. InitComponent finds each child widget by path and
 * wires the click handlers. Each Initialize overload then binds a SkillCard and pushes its name,
 * description, star frame, image, season badge, lock state, watermark and icon into those widgets.
 * The slotted overload also registers the entry as a draggable SKILL_LARGE item. A drag dims the
 * clone and reports it to the skill scene, and a release re-renders the original and forwards the
 * drop. While an enchant ability is present, LateUpdate swaps the ability title and description
 * every three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GodLib;

public class ITEM_skillcard_large_list : ITEM_large_list
{
    private SkillCard skillCard__;
    public SkillCard _skillCard { get { return this.skillCard__; } }

    /// <summary>
    /// Returns the Animation component cached by InitComponent, so it is null until InitComponent
    /// has run.
    /// </summary>
    public override Animation Animation { get { return this._animation; } }

    private GameObject _goBlind = null;
    private GameObject _goSelected = null;
    private GameObject _goDragHighlight = null;
    private UITexture _texImg = null;
    public UILabel _lblName;
    private UILabel _lblDesc = null;
    private UILabel _lblEventBuff = null;
    private UILabel _lblEventTime = null;
    private GameObject _goEventSticker = null;
    private GameObject _goEquip = null;
    private GameObject _goEnchant = null;
    private GameObject _goEnchantExpGroup = null;
    private GameObject _goEnchantAbilityGroup = null;
    private UILabel _lblEnchantTitle = null;
    private UILabel _lblEnchantAbility = null;
    private UIProgressBar _pbEnchantExpGuage = null;
    private UITexture _texEnchantIcon = null;
    /// <summary>
    /// The two ModifyColor fields hold colour arrays that SetEnchantInfo indexes by enchant
    /// material group step.
    /// </summary>
    private UISprite _glowIcon = null;
    private UISprite _stoneColorIcon = null;
    private ModifyColor _glowIconColor = null;
    private ModifyColor _stoneColor = null;

    /// <summary>
    /// Called on a click of the card body; while null, a click opens the shared skill description
    /// instead. Both Initialize overloads reset all three callbacks to null, so owners must assign
    /// them after binding.
    /// </summary>
    public System.Action<ITEM_skillcard_large_list> _clickCb;
    public System.Action<ITEM_skillcard_large_list> _clickLockPlusCb;
    public System.Action<ITEM_skillcard_large_list> _clickLockMinusCb;

    private GameObject _goLockIcon = null;
    private UIGrid _gridLock = null;
    private GameObject _goBtnLock = null;
    private GameObject _goBtnUnLock = null;

    /// <summary>
    /// Star frame objects keyed by eStar value from star02 up to, but not including, End; SetInfo
    /// shows at most one of them.
    /// </summary>
    private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

    private GameObject _skill_water_mark_root = null;
    /// <summary>
    /// Four watermark pivots; a water_mark_pivot of 1 to 4 selects slot pivot - 1.
    /// </summary>
    private GameObject[] _skill_water_mark_slot = new GameObject[4];
    private UITexture[] _skill_water_mark_slot_tex = new UITexture[4];

    private Animation _animation = null;
    private GameObject _goClear = null;

    private GameObject _eff_enchant_ability = null;
    private GameObject _go_bg_gauge = null;
    private GameObject _go_bg_normal = null;

    private ITEM_skillcard_icon _icon = null;

    private GameObject _goSeason = null;

    /// <summary>
    /// Each Initialize call reruns this method, so the star dictionary is cleared first; otherwise
    /// Dictionary.Add would throw on the duplicate keys.
    /// </summary>
    public override void InitComponent()
    {
        this._lblName = util.GetComponent<UILabel>(gameObject, "name");
        this._lblDesc = util.GetComponent<UILabel>(this.gameObject, "desc");
        this._lblEventBuff = util.GetComponent<UILabel>(this.gameObject, "event_hologram/event");
        this._lblEventTime = util.GetComponent<UILabel>(this.gameObject, "event_hologram/time");
        this._goEventSticker = util.Find(this.gameObject, "event_sticker");
        this._goBlind = util.Find(this.gameObject, "black_cover");
        this._goBlind.SetActive(false);
        this._goEquip = util.Find(this.gameObject, "frame_equip");
        this._goEquip.SetActive(false);
        this._goSelected = util.Find(this.gameObject, "frame_select");
        this._goSelected.SetActive(false);
        this._goDragHighlight = util.Find(this.gameObject, "drag");
        this._goDragHighlight.SetActive(false);
        this._texImg = util.GetComponent<UITexture>(this.gameObject, "IMG_SKILL");

        this._dicGoStar.Clear();
        for (int i = (int)SkillCard.eStar.star02; i < (int)SkillCard.eStar.End; ++i)
        {
            GameObject goStar = util.Find(gameObject, SkillCard.GetStarString(i));
            this._dicGoStar.Add(i, goStar);
        }
        _skill_water_mark_root = util.Find(gameObject, "water_mark");
        for (int i = 0; i < _skill_water_mark_slot_tex.Length; i++)
        {
            // For i = 0..3 the paths are pivot_01 to pivot_04.
            _skill_water_mark_slot[i] = util.Find(gameObject, string.Format("water_mark/pivot_0{0}", (i + 1)));
            _skill_water_mark_slot_tex[i] = util.GetComponent<UITexture>(gameObject, string.Format("water_mark/pivot_0{0}/img", (i + 1)));
        }

        this._animation = this.GetComponent<Animation>();
        this._goClear = util.Find(this.gameObject, "clear");

        this._goLockIcon = util.Find(gameObject, "lock/lock_on");
        this._gridLock = util.GetComponent<UIGrid>(gameObject, "lock/grid");
        this._goBtnLock = util.Find(gameObject, "lock/grid/btn_lock_on");
        this._goBtnUnLock = util.Find(gameObject, "lock/grid/btn_lock_off");

        this._goEnchant = util.Find(gameObject, "enchant");
        this._goEnchantExpGroup = util.Find(_goEnchant, "grid/01_enchant_exp_group");
        this._pbEnchantExpGuage = util.Find(_goEnchantExpGroup, "gauge").GetComponent<UIProgressBar>();
        this._texEnchantIcon = util.Find(_goEnchantExpGroup, "gauge/forground_icon").GetComponent<UITexture>();
        this._glowIcon = util.Find(_goEnchantExpGroup, "gauge/glow").GetComponent<UISprite>();
        this._glowIconColor = util.Find(_goEnchantExpGroup, "gauge/glow").GetComponent<ModifyColor>();
        this._stoneColorIcon = util.Find(_goEnchantExpGroup, "gauge/stone_color").GetComponent<UISprite>();
        this._stoneColor = util.Find(_goEnchantExpGroup, "gauge/stone_color").GetComponent<ModifyColor>();
        this._goEnchantAbilityGroup = util.Find(_goEnchant, "grid/02_ability_group");
        this._lblEnchantAbility = util.Find(_goEnchantAbilityGroup, "label_enchant_ability").GetComponent<UILabel>();
        // Both enchant labels start invisible; UpdateAblilityFilping later raises one alpha at a
        // time.
        _lblEnchantAbility.alpha = 0;
        this._lblEnchantTitle = util.Find(_goEnchantAbilityGroup, "label_enchant_title").GetComponent<UILabel>();
        _lblEnchantTitle.alpha = 0;

        _eff_enchant_ability = util.Find(gameObject, "eff_hologram");
        _eff_enchant_ability.SetActive(false);

        _go_bg_gauge = util.Find(gameObject, "enchant/bg_gauge");
        _go_bg_normal = util.Find(gameObject, "enchant/bg_normal");

        this._goBtnLock.SetActive(false);
        this._goBtnUnLock.SetActive(false);

        // The PrefabInstance spawns the icon prefab, and the icon component is fetched or added on
        // that spawned instance.
        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "skill_icon");
        pi.Initialize();
        _icon = util.GetOrAddComponent<ITEM_skillcard_icon>(pi.Instance);

        _goSeason = util.Find(gameObject, "season");

        UIEventListener.Get(this.gameObject).onClick = OnClickItem;
        UIEventListener.Get(_goBtnLock).onClick = OnClickLock;
        UIEventListener.Get(_goBtnUnLock).onClick = OnClickUnLock;
    }

    /// <summary>
    /// The card must be stored before InitComponent and the Set* steps, because every one of those
    /// steps reads _skillCard. InitComponent must run before them because they use the widgets it
    /// resolves.
    /// </summary>
    public void Initialize(SkillCard skillCard, int slotIndex)
    {
        this.skillCard__ = skillCard;
        // Registers this entry as draggable at slotIndex; SKILL_SMALL_EQUIP, SKILL_SMALL_MIX and
        // SKILL_ENCHANT items may be dropped on it.
        base.Initialize(GUIGodDragDropItem.Type.SKILL_LARGE, slotIndex);
        RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP);
        RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SMALL_MIX);
        RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_ENCHANT);

        this.InitComponent();

        this.SetNew(false);
        this.SetLockInfo();
        this.SetInfo();
        this.SetImg();
        this.SetSeason();
        this.SetSelected(false);
        this.SetDragHighlight(false);
        this.SetWaterMark();

        this.RefreshEventTimer();

        this._clickCb = null;
        this._clickLockMinusCb = null;
        this._clickLockPlusCb = null;


        // Hides the gauge, but SetEnchantInfo still runs and sets up the ability group from
        // enchant_ability_id.
        ShowEnchantGuage(false);
        this.SetIcons();
    }

    /// <summary>
    /// Same display setup as the slotted overload, but it skips base.Initialize and drop-type
    /// registration.
    /// </summary>
    public void Initialize(SkillCard skillCard)
    {
        this.skillCard__ = skillCard;

        this.InitComponent();
        SetNew(false);
        this.SetLockInfo();
        this.SetInfo();
        this.SetImg();
        this.SetSeason();
        this.SetSelected(false);
        this.SetDragHighlight(false);
        this.SetWaterMark();

        this.RefreshEventTimer();

        this._clickCb = null;
        this._clickLockMinusCb = null;
        this._clickLockPlusCb = null;

        ShowEnchantGuage(false);
        this.SetIcons();
    }

    /// <summary>
    /// Copies server values into the bound card, then re-renders the name, description and stars
    /// only. The image, watermark, season and enchant widgets are left as they were.
    /// </summary>
    public void RefreshInfo(USER_ITEM_SKILL skillInfo)
    {
        _skillCard.SetUserItemSkillVaule(skillInfo);
        this.SetInfo();
    }



    private bool _showEnchantInfo = false;

    private float _ablity_filp_time;
    private bool _isFliping = false;


    /// <summary>
    /// The flag is stored first because SetEnchantInfo reads _showEnchantInfo to choose between the
    /// gauge and normal backgrounds.
    /// </summary>
    public void ShowEnchantGuage(bool flag)
    {
        _showEnchantInfo = flag;
        _goEnchantExpGroup.SetActive(flag);
        SetEnchantInfo();
    }

    public void SetIcons()
    {
        _icon.Initialize(this.transform, _skillCard.iteminfo_skill_ID, _skillCard.enchant_ability_id);
    }

    /// <summary>
    /// When enabling, the icon shows only if HasIcon reports one; disabling hides it
    /// unconditionally.
    /// </summary>
    public void SetActiveIcon(bool flag)
    {
        if (flag)
        {
            _icon.gameObject.SetActive(_icon.HasIcon());
        }
        else
        {
            _icon.gameObject.SetActive(flag);
        }
    }

    public void SetNew(bool flag)
    {
        GameObject goNew = util.Find(this.gameObject, "new");
        goNew.SetActive(flag);
    }

    public void SetEquip(bool flag)
    {
        this._goEquip.SetActive(flag);
    }

    /// <summary>
    /// A null card counts as unlocked.
    /// </summary>
    private bool IsLock()
    {
        bool eSKILLLOCK_LOCK = true;
        return this._skillCard != null && this._skillCard.isLock == eSKILLLOCK_LOCK;
    }

    /// <summary>
    /// With flag true, exactly one button shows: lock-on for an unlocked card, lock-off for a
    /// locked one. With flag false, both hide. The grid is then repositioned to match.
    /// </summary>
    public void SetLockBtns(bool flag)
    {
        this._goBtnLock.SetActive(flag && !this.IsLock());
        this._goBtnUnLock.SetActive(flag && this.IsLock());
        this._gridLock.Reposition();
    }

    public void SetBlind(bool flag)
    {
        this._goBlind.SetActive(flag);
    }

    public override bool GetBlind()
    {
        return _goBlind.activeSelf;
    }

    public override void SetClear(bool flag)
    {
        this._goClear.SetActive(flag);
    }

    public void SetSelected(bool flag)
    {
        this._goSelected.SetActive(flag);
        // Deselecting also closes the icon's description popup.
        if (!flag)
        {
            this._icon.HideDesc();
        }
    }

    public void SetDragHighlight(bool flag)
    {
        this._goDragHighlight.SetActive(flag);
    }

    private void RefreshEventTimer()
    {
        // The stop is by string name, which only matches coroutines started by that same name.
        this.StopCoroutine("CoEventTimer");
        if (this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        if (this._skillCard == null)
        {
            return;
        }
    }

    private IEnumerator CoEventTimer()
    {
        util.Unused(_lblEventTime);

        yield return null;
    }

    protected override void OnEnable()
    {
        this.RefreshEventTimer();
    }

    public void SetLockInfo()
    {
        this._goLockIcon.SetActive(this.IsLock());
    }

    /// <summary>
    /// Stops any running lock animation before starting a new one, so repeated presses do not
    /// overlap.
    /// </summary>
    public void PlayLockAni(bool isLock)
    {
        this.StopCoroutine("CoPlayLockAni");
        this.StartCoroutine("CoPlayLockAni", isLock);
    }

    /// <summary>
    /// Shows the buttons and the lock icon, plays the on or off clip from its start, and then waits
    /// frame by frame until the clip ends. SetLockInfo then sets the icon from the card's isLock at
    /// that moment, not from the isLock argument.
    /// </summary>
    private IEnumerator CoPlayLockAni(bool isLock)
    {
        this.SetLockBtns(true);
        this._goLockIcon.SetActive(true);
        Animation ani = util.GetComponent<Animation>(this._goLockIcon);
        ani.Stop();
        if (isLock)
        {
            ani.Play("common_lock_on");
        }
        else
        {
            ani.Play("common_lock_off");
        }

        while (ani.isPlaying)
        {
            yield return null;
        }

        this.SetLockInfo();
    }

    /// <summary>
    /// Hides every star, then shows the one for the card level, capped at star06; for example, a
    /// level above star06 shows star06's frame. A level that is not a key, such as one below
    /// star02, logs an error and leaves every star hidden.
    /// </summary>
    private void SetInfo()
    {
        this._lblName.text = StringManager.Instance().GetString(_skillCard.skillCardInfo.nameStrID);
        this._lblDesc.text = StringManager.Instance().GetSkillCardDesc(_skillCard.skillCardInfo, _skillCard.enchant_ability_id);
        this._lblDesc.effectColor = util.GetColorFromHexStr(_skillCard.skillCardInfo.descEffectColor);

        int level = this._skillCard.skillCardInfo.level;
        foreach (KeyValuePair<int, GameObject> kv in this._dicGoStar)
        {
            kv.Value.SetActive(false);
        }

        int tempLevel = level;
        if (level > (int)SkillCard.eStar.star06)
        {
            tempLevel = (int)SkillCard.eStar.star06;
        }

        if (this._dicGoStar.ContainsKey(tempLevel))
        {
            this._dicGoStar[tempLevel].SetActive(true);
            // Background is looked up under the chosen star, so a custom frame replaces only that
            // star's background. The infinity object is hidden whenever a star is found.
            GameObject goBg = util.Find(this._dicGoStar[tempLevel], "Background");
            GameObject goCustom = util.Find(this.gameObject, "custom_frame");
            GameObject goinfinity = util.Find(this.gameObject, "infinity");
            goinfinity.SetActive(false);
            if (!string.IsNullOrEmpty(_skillCard.skillCardInfo.customFrame))
            {
                goBg.SetActive(false);
                goCustom.SetActive(true);
                UtilForNGUI.SetSprite2(goCustom.GetComponent<UISprite>(), _skillCard.skillCardInfo.customFrame);
            }
            else
            {
                goBg.SetActive(true);
                goCustom.SetActive(false);
            }
        }
        else
        {
            MLog.LogError("_dicGoStart Not Key Found : " + level);
        }

        this.RefreshEventBuff();
    }

    /// <summary>
    /// Applies only to cards with an enchant ability. Showing the group sets _isPingpong so the
    /// next flip reveals the title. For a card without an ability, the group and effect hide and
    /// flipping stops.
    /// </summary>
    public void BlindEnchantAblility(bool flag)
    {
        if (_skillCard.enchant_ability_id > 0)
        {
            _goEnchantAbilityGroup.SetActive(flag);
            _eff_enchant_ability.SetActive(flag);
            if (flag)
            {
                _isPingpong = true;
                _isFliping = true;
            }
        }
        else
        {
            _goEnchantAbilityGroup.SetActive(false);
            _eff_enchant_ability.SetActive(false);
            _isFliping = false;
        }
    }

    /// <summary>
    /// When the gauge is on, this method paints the material icon, the tints and the progress bar.
    /// Separately, it shows the ability title and description if the card has an ability whose data
    /// is found.
    /// </summary>
    private void SetEnchantInfo()
    {
        if (_showEnchantInfo)
        {
            SKILL_ENCHANT_MATERIAL_GROUP materialGroup = DataManager.instance.GetEnchantMaterialGroup(_skillCard.enchant_material_bonus_group);
            if (materialGroup != null)
            {
                string texStr = string.Format("Sprite{0}", materialGroup.displayResource);
                UtilForNGUI.SetTexture2(_texEnchantIcon, texStr);
                // step is group - 1, floored at 0; for example, group 3 gives colour index 2. The
                // length checks skip tinting when step has no matching colour.
                int step = Mathf.Clamp(materialGroup.group - 1, 0, materialGroup.group);
                if (step < _stoneColor._colors.Length)
                    _stoneColorIcon.color = _stoneColor._colors[step];
                if (step < _glowIconColor._colors.Length)
                    _glowIcon.color = _glowIconColor._colors[step];

            }

            SKILL_ENCHANT_INFO enchantInfo = DataManager.instance._skillEnchantInfo;
            _goEnchantExpGroup.SetActive(true);

            _go_bg_normal.SetActive(false);
            _go_bg_gauge.SetActive(true);

            float exp = _skillCard.enchant_exp;
            // A card at or above its max enchant count shows a full bar whatever its stored exp.
            // For example, exp 40 with maxExp 100 and room left gives 0.4.
            if (_skillCard.enchant_count >= _skillCard.max_enchant_count)
            {
                exp = enchantInfo.maxExp;
            }
            _pbEnchantExpGuage.value = exp / enchantInfo.maxExp;
        }

        if (_skillCard.enchant_ability_id <= 0)
        {
            _goEnchantAbilityGroup.SetActive(false);
            _eff_enchant_ability.SetActive(false);
            _go_bg_normal.SetActive(false);
            // Without an ability, the normal background stays hidden and the gauge background
            // follows the gauge flag.
            _go_bg_gauge.SetActive(_showEnchantInfo);
            _isFliping = false;
        }
        else
        {
            _goEnchantAbilityGroup.SetActive(true);
            SKILL_ENCHANT_ABILITY enchantAbility = DataManager.instance.GetSkillEnchantAbility(_skillCard.enchant_ability_id);
            if (enchantAbility != null)
            {
                string title = StringManager.Instance().GetString(enchantAbility.titleStringIndex);
                // The format string takes abilityValue[0] and abilityValue[1] as {0} and {1}, so
                // the array needs at least two entries.
                string desc = string.Format(StringManager.Instance().GetString(enchantAbility.descStringIndex), enchantAbility.abilityValue[0], enchantAbility.abilityValue[1]);
                _lblEnchantTitle.alpha = 1.0f;
                _lblEnchantTitle.text = title;
                _lblEnchantAbility.text = desc;
                _eff_enchant_ability.SetActive(true);
                this._isPingpong = true;
                _isFliping = true;
                // With an ability, exactly one of the two backgrounds is active, chosen by the
                // gauge flag.
                _go_bg_normal.SetActive(!_showEnchantInfo);
                _go_bg_gauge.SetActive(_showEnchantInfo);
            }
            else
            {
                _isFliping = false;
                _eff_enchant_ability.SetActive(false);
                _goEnchantAbilityGroup.SetActive(false);
                _go_bg_gauge.SetActive(false);
                _go_bg_normal.SetActive(false);
            }
        }
    }

    private void RefreshEventBuff()
    {
        util.Unused(_lblEventBuff);
        util.Unused(_goEventSticker);
    }

    void LateUpdate()
    {
        UpdateAblilityFilping();
    }

    /// <summary>
    /// Counts frame time while flipping. At each 3-second mark, if _isPingpong is true it shows the
    /// title and clears the flag; otherwise it shows the description and sets the flag. For
    /// example, flipping starts, the title shows at 3.0 s and the description at 6.0 s. When
    /// flipping is off, the timer resets and both labels hide.
    /// </summary>
    void UpdateAblilityFilping()
    {
        if (_isFliping)
        {
            _ablity_filp_time += Time.deltaTime;
            if (_ablity_filp_time >= 3.0f)
            {
                // Resets to zero rather than subtracting 3, so frame time beyond the mark is
                // dropped.
                _ablity_filp_time = 0;
                if (_isPingpong == true)
                {
                    _isPingpong = false;
                    _lblEnchantTitle.alpha = 1.0f;
                    _lblEnchantAbility.alpha = 0;
                }
                else
                {
                    _isPingpong = true;
                    _lblEnchantAbility.alpha = 1.0f;
                    _lblEnchantTitle.alpha = 0;
                }
            }
        }
        else
        {
            _ablity_filp_time = 0;
            _lblEnchantAbility.alpha = 0;
            _lblEnchantTitle.alpha = 0;
        }
    }

    /// <summary>
    /// Which label the next flip reveals: true means the title.
    /// </summary>
    private bool _isPingpong = true;

    private void PingpongShowEnchantInfo()
    {
        if (_isPingpong == true)
        {
        }
    }

    private void SetImg()
    {
        string texName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _skillCard.skillCardInfo.spriteName);
        UtilForNGUI.SetTexture2(_texImg, texName);
    }

    /// <summary>
    /// A season above 0 picks sprite "ico_season_0" plus the number; for example, season 2 gives
    /// ico_season_02. Zero or less hides the badge.
    /// </summary>
    private void SetSeason()
    {
        if (_skillCard.skillCardInfo.season > 0)
        {
            _goSeason.SetActive(true);
            util.GetComponent<UISprite>(_goSeason).spriteName = "ico_season_0" + _skillCard.skillCardInfo.season;
        }
        else {
            _goSeason.SetActive(false);
        }
    }

    #region Callbacks
    private void OnClickItem(GameObject go)
    {
        if (null != _clickCb)
        {
            _clickCb(this);
        }
        else
        {
            util.ShowSkillDesc(transform, _skillCard.iteminfo_skill_ID, _skillCard.enchant_ability_id);
        }
    }

    private void OnClickLock(GameObject go)
    {
        if (null != _clickLockPlusCb)
        {
            _clickLockPlusCb(this);
        }
    }

    private void OnClickUnLock(GameObject go)
    {
        if (null != _clickLockMinusCb)
        {
            _clickLockMinusCb(this);
        }
    }
    #endregion
    /// <summary>
    /// Runs on the drag clone. It halves the clone's alpha and hides its skill icon, then reports
    /// the original as drag source when the scene root is a GUIskill.
    /// </summary>
    protected override void OnClone(GameObject goOrigin)
    {
        base.OnClone(goOrigin);
        this.ui_widget_.alpha = 0.5f;

        GameObject skillicon = util.Find(gameObject, "skill_icon");
        skillicon.SetActive(false);

        ITEM_skillcard_large_list originItem = this._OriginItem as ITEM_skillcard_large_list;
        GUIskill skillui = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;
        if (skillui != null)
        {
            skillui.OnSkillCardDragStart(originItem);
        }
    }

    /// <summary>
    /// Restores full alpha, re-renders the original's info and lets the skill scene tidy its list.
    /// Only when a target was hit does it clear the original's highlight and forward the drop.
    /// Without a GUIskill root, neither release nor drop is reported.
    /// </summary>
    protected override void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
    {
        base.ProcessOnDragDropRelease(targetItem);
        this.ui_widget_.alpha = 1f;

        ITEM_skillcard_large_list originItem = this._OriginItem as ITEM_skillcard_large_list;
        originItem.SetInfo();

        GUIskill skillui = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;

        if (skillui != null)
        {
            skillui.OnSkillCardRelease(originItem); //목록 정리. 

            if (targetItem == null)
                return;

            originItem.SetDragHighlight(false); // 원본 아이템은 선택 색상 해제

            skillui.OnSkillCardDrop(originItem, targetItem);
        }
    }

    public void PlayEquipEffect()
    {
    }

    protected override void OnFinishMoveSpring()
    {
        this.SetDragHighlight(false);
    }


    /// <summary>
    /// pivot must be 1 to 4 here. All slots hide, then slot pivot - 1 shows the texture "Sprite"
    /// plus the name; for example, pivot 2 shows pivot_02. Zero or less hides the whole watermark.
    /// </summary>
    private void SetWaterMark()
    {
        int pivot = _skillCard.skillCardInfo.water_mark_pivot;
        string texName = _skillCard.skillCardInfo.water_mark_display;
        if (pivot > 0)
        {
            _skill_water_mark_root.SetActive(true);
            for (int i = 0; i < _skill_water_mark_slot.Length; i++)
            {
                _skill_water_mark_slot[i].SetActive(false);
            }

            _skill_water_mark_slot[pivot - 1].SetActive(true);

            string texPath = string.Format("Sprite{0}" , texName) ;

            UtilForNGUI.SetTexture2(_skill_water_mark_slot_tex [pivot - 1] ,texPath ) ;
        }
        else
        {
            _skill_water_mark_root.SetActive(false);
        }
    }

    public override int GetInfoID()
    {
        return _skillCard.iteminfo_skill_ID;
    }

    /// <summary>
    /// Looks the name up on each call instead of reading _lblName.
    /// </summary>
    public override string GetName()
    {
        return StringManager.Instance().GetString(_skillCard.skillCardInfo.nameStrID);
    }

    public void ShowIconDesc(bool isLock)
    {
        _icon.ShowDesc(isLock);
    }

    public void HideIconDesc()
    {
        _icon.HideDesc();
    }
}
