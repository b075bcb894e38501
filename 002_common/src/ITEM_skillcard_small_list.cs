/*
 * Drives one small skill card slot that can be shown in a list, an equip slot or a collection
 * view, and dragged between slots. Every Initialize overload rebuilds the child references through
 * InitComponent, stores the card, and lets SetEmpty decide whether to draw the image, season tag,
 * stars, watermark and enchant effect or the empty placeholder. SetState, SetBlind and
 * SetHighlight then layer overlays on top. During a drag the clone makes the original look empty,
 * and the release or spring-back restores it and reports the result to the skill scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ITEM_skillcard_small_list : GUIGodDragDropItem
{
    private SkillCard _skillCard;
    public List<ITEM_SKILLCARD> _lstItemSkillCard;
    private GameObject _goHighlight;
    private GameObject _goBlind;
    private UITexture _texImg;
    private GameObject _goEmpty;
    private GameObject _goEvent;
    private GameObject _goEffectEnchant;
    private string _displayImg;
    private GameObject _goSelectEffect;

    private GameObject _goCustomStar;

    private GameObject _goInfinity;

    Action<ITEM_skillcard_small_list> _clickCb;

    private GameObject _go_water_mark_root;
    private GameObject _goStarInfo;
    private GameObject _goSeason;

    public bool _ShowEffect = true;
    /// <summary>
    /// Maps star levels 2 to 6 to their star objects; levels outside that range have no entry, so
    /// they show no star.
    /// </summary>
    private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();
    private UITexture _ui_texture_water_mark_img;
    public SkillCard _SkillCard
    {
        get
        {
            return _skillCard;
        }
    }

    public State _State { get; private set; }

    public enum State
    {
        NONE,
        NORMAL,
        HIGHLIGHT,
        BLIND
    }

    public int _equipSlotIndex;

    /// <summary>
    /// Called again by every Initialize, so each re-initialisation finds the children afresh and
    /// hides the overlays.
    /// </summary>
    public override void InitComponent()
    {
        _goHighlight = util.Find(gameObject, "select");
        _goHighlight.SetActive(false);
        _goSelectEffect = util.Find(gameObject, "select/eff_line");

        _goBlind = util.Find(gameObject, "black_cover");
        _goBlind.SetActive(false);

        _texImg = util.GetComponent<UITexture>(gameObject, "texture");
        _goEmpty = util.Find(gameObject, "Empty");
        _goEmpty.SetActive(false);
        _goEvent = util.Find(gameObject, "skill_update");
        _goEvent.SetActive(false);

        _goEffectEnchant = util.Find(gameObject, "eff_hologram");
        _goEffectEnchant.SetActive(false);

        // Dictionary.Add throws on a duplicate key, so the map must be cleared before it is
        // refilled on a repeat initialisation.
        _dicGoStar.Clear();
        for (int i = 2; i < 7; i++)
        {
            GameObject goStar = util.Find(gameObject, SkillCard.GetStarString(i));
            _dicGoStar.Add(i, goStar);
        }

        _goCustomStar = util.Find(gameObject, "custom_star");

        _goInfinity = util.Find(gameObject, "infinity");
        _goInfinity.SetActive(false);

        _go_water_mark_root = util.Find(gameObject, "water_mark");
        _ui_texture_water_mark_img = util.GetComponent<UITexture>(gameObject, "water_mark/pivot_04/img");

        _goStarInfo = util.Find(gameObject, "star_info");
        _goSeason = util.Find(gameObject, "season");

        UIEventListener.Get(gameObject).onClick = OnItemClick;
    }

    /// <summary>
    /// Clears any sprite override so SetImg falls back to the card's own sprite name.
    /// </summary>
    public void Initialize(GUIGodDragDropItem.Type type, SkillCard skillCard, int slotIndex)
    {
        base.Initialize(type, slotIndex);
        InitComponent();

        _displayImg = null;
        _skillCard = skillCard;

        SetEmpty(_skillCard == null);
    }

    //리스트로 뿌릴때
    public void Initialize(SkillCard skillCard, int slotIndex, List<ITEM_SKILLCARD> lstItemSkillCard = null, string spriteName = "")
    {
        // Unlike the other overloads, this one does not call base.Initialize. The slot index goes
        // only into _equipSlotIndex, and a non-empty spriteName replaces the card's image.
        InitComponent();

        _displayImg = spriteName;
        _skillCard = skillCard;

        _lstItemSkillCard = lstItemSkillCard;
        SetEmpty(_skillCard == null);

        _equipSlotIndex = slotIndex;
    }

    //도감 보기에서 사용 합성 스타 정보 포함
    public void Initialize(GUIGodDragDropItem.Type type, SkillCard skillCard, int slotIndex, int grade, int skillCardID )
    {
        // SetEmpty runs first and sets stars from the card. The grade or ID branches below then
        // override those stars.
        base.Initialize(type, slotIndex);
        InitComponent();
        _skillCard = skillCard;
        SetEmpty(_skillCard == null);
        SetSeason();
        if (grade > 1)
        {
            SetStar(grade);
        }
        else if (skillCardID > 0)
        {
            ITEM_SKILLCARD itemSkillCard = DataManager.instance._itemSkillCardMap[skillCardID];
            SetStar(itemSkillCard.level);
            _displayImg = itemSkillCard.spriteName;
            SetWaterMark(itemSkillCard.water_mark_pivot, itemSkillCard.water_mark_display);
            SetImg();
            SetSeason();
            _goEmpty.SetActive(false);
            _goBlind.SetActive(true);
        }
        else
        {
            return;
        }
    }


    public void SetClickCb(Action<ITEM_skillcard_small_list> cb)
    {
        _clickCb = cb;
    }

    IEnumerator CoEventTimer()
    {
        yield return null;
    }
    protected override void OnEnable()
    {
        RefreshEventTimer();
    }

    void RefreshEventTimer()
    {
        StopCoroutine("CoEventTimer");
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (_skillCard == null)
        {
            return;
        }
    }

    /// <summary>
    /// Passing false still leaves the slot empty if no card is stored. The populated branch reads
    /// the card's skillCardInfo directly.
    /// </summary>
    public void SetEmpty(bool flag)
    {
        if (flag || _skillCard == null)
        {
            SetStar(0);
            _texImg.gameObject.SetActive(false);
            // Clearing enabled is the same switch that SetDraggable and the BLIND state use.
            this.enabled = false;
            _goEmpty.SetActive(true);
            _goEvent.SetActive(false);

            _go_water_mark_root.SetActive(false);
            _goStarInfo.SetActive(false);
            _goSeason.SetActive(false);
        }
        else
        {

            this.gameObject.SetActive(true);
            this.enabled = true;
            _goEmpty.SetActive(false);
            SetImg();
            SetSeason();
            SetStar(_SkillCard.skillCardInfo.level);
            SetHighlight(false);
            SetWaterMark(_SkillCard.skillCardInfo.water_mark_pivot, _SkillCard.skillCardInfo.water_mark_display);
            RefreshEventTimer();

            _goStarInfo.SetActive(false);


            // The enchant hologram appears only when the card has an ability id above zero and the
            // table lookup for it returns an entry.
            if (_SkillCard.enchant_ability_id > 0)
            {
                SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility(_skillCard.enchant_ability_id);

                if (ability != null)
                {
                    _goEffectEnchant.SetActive(true);
                }
                else
                {
                    _goEffectEnchant.SetActive(false);
                }
            }
            else
            {
                _goEffectEnchant.SetActive(false);

            }

        }
    }
    public void SetBlindEmptyLabel(bool flag)
    {
        if (_goEmpty != null)
        {
            _goEmpty.SetActive(flag);
        }
    }
    public void SetBlind(bool flag)
    {
        // A slot with no card ignores blind requests.
        if (_SkillCard == null)
        {
            return;
        }
        _goBlind.SetActive(flag);
    }

    public void SetHighlight(bool flag)
    {
        _goHighlight.SetActive(flag);
        // The selection line effect follows the highlight only while _ShowEffect is true.
        _goSelectEffect.SetActive(flag && _ShowEffect);
    }

    public void SetDraggable(bool flag)
    {
        this.enabled = flag;
    }

    /// <summary>
    /// Resets the highlight, the blind cover, enabled and the collider first, so each state starts
    /// clean. NORMAL keeps that reset as it is, and BLIND turns enabled off again while the
    /// collider stays on.
    /// </summary>
    public void SetState(State state)
    {
        _State = state;
        _goHighlight.SetActive(false);
        _goBlind.SetActive(false);
        this.enabled = true;
        GetComponent<Collider>().enabled = true;

        if (state == State.NORMAL)
        {
        }
        else if (state == State.HIGHLIGHT)
        {
            SetHighlight(true);
        }
        else if (state == State.BLIND)
        {
            _goBlind.SetActive(true);
            this.enabled = false;
        }
    }

    void SetImg()
    {
        _texImg.gameObject.SetActive(true);

        string full_tex_name = string.Empty;

        //합성 반출 케릭터 사용
        if (string.IsNullOrEmpty(_displayImg))
        {
            full_tex_name = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _SkillCard.skillCardInfo.spriteName);
        }
        else
        {
            full_tex_name = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _displayImg);
        }

        UtilForNGUI.SetTexture2(_texImg, full_tex_name);
    }

    /// <summary>
    /// Hides every star first, so a level of 0 or 1 leaves no star visible. Example: level 9 is
    /// clamped to 6, and the level-6 star is shown.
    /// </summary>
    void SetStar(int level)
    {
        // 0성은 아무것도 없다.
        foreach (var star in _dicGoStar)
        {
            star.Value.SetActive(false);
        }

        int fixedStarLevel = level;

        // 2015.06.09 스타 2~6만 사용함
        if (level > 6)
            fixedStarLevel = 6;

      
        // A non-empty customStar texture replaces the numbered stars and is applied to every
        // UITexture under custom_star.
        if (_SkillCard != null && _SkillCard.skillCardInfo != null && !string.IsNullOrEmpty(_SkillCard.skillCardInfo.customStar))
        {
            _goCustomStar.SetActive(true);

            UITexture[] texCustomStar = _goCustomStar.GetComponentsInChildren<UITexture>();

            for (int i = 0; i < texCustomStar.Length; ++i)
            {
                UtilForNGUI.SetTexture2(texCustomStar[i], _SkillCard.skillCardInfo.customStar);
            }
        }
        else
        {
            _goCustomStar.SetActive(false);
            if (_dicGoStar.ContainsKey(fixedStarLevel))
                _dicGoStar[fixedStarLevel].SetActive(true);
        }
    }

    /// <summary>
    /// Shows a grade range label with the upper bound capped at 6. For example, 2 and 8 give "2~6",
    /// while 4 and 4 give "4".
    /// </summary>
    public void SetStarInfo(int minGrade, int maxGrade)
    {
        _goStarInfo.SetActive(true);

        maxGrade = maxGrade >= 6 ? 6 : maxGrade;

        UILabel lblInfo = util.GetComponent<UILabel>(util.Find(_goStarInfo, "label_star"));
        if (minGrade == maxGrade)
        {
            lblInfo.text = string.Format("{0}", minGrade);
        }
        else
        {
            lblInfo.text = string.Format("{0}~{1}", minGrade, maxGrade);
        }
    }

    void SetSeason()
    {
        if (_skillCard == null || _skillCard.skillCardInfo == null)
        {
            _goSeason.SetActive(false);
            return;
        }

        if (_skillCard.skillCardInfo.season > 0)
        {
            _goSeason.SetActive(true);
            UILabel lblInfo = util.GetComponent<UILabel>(util.Find(_goSeason, "label_season"));
            // For example, season 3 is shown as "S3".
            lblInfo.text = "S" + _skillCard.skillCardInfo.season;
        }
        else
        {
            _goSeason.SetActive(false);
        }
    }

    void OnItemClick(GameObject go)
    {
        if (_clickCb != null)
        {
            _clickCb(this);
        }
    }

    /// <summary>
    /// Runs on the dragged copy, which is drawn half transparent and raised 30 units. The original
    /// is emptied but its empty label is hidden, so the source slot looks blank while the skill
    /// scene is told a drag started.
    /// </summary>
    protected override void OnClone(GameObject goOrigin)
    {
        base.OnClone(goOrigin);
        ui_widget_.alpha = 0.5f;
        Vector3 vec3 = transform.localPosition;
        vec3.y += 30f;
        transform.localPosition = vec3;
        ITEM_skillcard_small_list origin = _OriginItem as ITEM_skillcard_small_list;
        origin.SetEmpty(true);
        origin._goEmpty.SetActive(false);
        var skillRoot = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;
        if (skillRoot != null)
        {
            skillRoot.OnSkillCardDragStart(origin);
        }
    }

    protected override void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
    {
        // Alpha is restored before the skill scene lookup, so it is reset even when that scene is
        // not present.
        base.ProcessOnDragDropRelease(targetItem);
        ui_widget_.alpha = 1f;
        ITEM_skillcard_small_list origin = _OriginItem as ITEM_skillcard_small_list;
        var skillRoot = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;
        if (skillRoot != null)
        {
            skillRoot.OnSkillCardRelease(origin);
            // Dropped on nothing, only a copy from a SKILL_SMALL_MIX slot is destroyed and
            // reported with a null target. Other types return with the original still emptied.
            if (targetItem == null)
            {
                if (_OriginItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX)
                {
                    NGUITools.Destroy(this.gameObject);
                    skillRoot.OnSkillCardDrop(origin, targetItem);
                }
                return;
            }
            // Compares the target and origin GameObjects by hash code; dropping back onto the
            // origin changes nothing here.
            if (targetItem.gameObject.GetHashCode() != _OriginItem.gameObject.GetHashCode())
            {
                origin.SetEmpty(false);
                origin.SetHighlight(false);
                skillRoot.OnSkillCardDrop(origin, targetItem);
            }
        }
    }

    protected override void OnFinishMoveSpring()
    {
        SetEmpty(false);
        SetHighlight(false);
    }

    public void PlayEquipEffect()
    {
        // Stopping by name before starting means a repeated call restarts the animation instead of
        // running two coroutines.
        StopCoroutine("CoPlayAni");
        StartCoroutine("CoPlayAni");
    }

    IEnumerator CoPlayAni()
    {
        // The collider stays off until the select animation stops playing, which blocks clicks
        // during the effect. The one-frame wait after Stop lets Play start the clip again.
        GetComponent<Collider>().enabled = false;

        GetComponent<Animation>().Stop("skillcard_small_select");
        yield return null;
        GetComponent<Animation>().Play("skillcard_small_select");

        while (GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }
        GetComponent<Collider>().enabled = true;
    }

    public void SetWaterMark(int pivot, string display_res)
    {
        // A pivot of 0 or less hides the watermark; otherwise the texture name is "Sprite"
        // followed by display_res.
        if (pivot > 0)
        {
            _go_water_mark_root.SetActive(true);
            string full_tex_name = string.Format("Sprite{0}", display_res);
            UtilForNGUI.SetTexture2(_ui_texture_water_mark_img, full_tex_name);
        }
        else
        {
            _go_water_mark_root.SetActive(false);
        }
    }
}
