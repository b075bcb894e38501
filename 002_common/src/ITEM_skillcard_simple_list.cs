/*
 * Drives a compact skill-card list entry. SetInfo binds a SkillCard and slot and registers the
 * entry as a draggable SKILL_SIMPLE item that accepts small-equip and small-mix drops. It then
 * resolves child widgets through InitComponent and fills in the all-type icon, name, lock icon,
 * watermark and season badge. Clicks go to owner-set callbacks, which SetInfo does not reset. On
 * release, the original is re-bound by calling SetInfo again with its own card and slot.
 */
using System.Collections;
using UnityEngine;

public class ITEM_skillcard_simple_list : GUIGodDragDropItem
{
    public ITEM_alltype_icon _icon { get; private set; }

    private GameObject _go_water_mark = null;

    private UITexture _tex_water_mark = null;
    private GameObject _goEquip;

    /// <summary>
    /// Owner-set handlers; a click is ignored while its callback is null.
    /// </summary>
    public System.Action<ITEM_skillcard_simple_list> _clickLockPlusCb;
    public System.Action<ITEM_skillcard_simple_list> _clickLockMinusCb;
    public System.Action<ITEM_skillcard_simple_list> _clickCb;

    private GameObject _goLockIcon = null;
    private UIGrid _gridLock = null;
    private GameObject _goBtnLock = null;
    private GameObject _goBtnUnLock = null;
    private GameObject _goSelectEff = null;
    private GameObject _goBlind = null;

    private GameObject _goSeason = null;

    /// <summary>
    /// Finds children by fixed paths and starts the watermark, equip frame and lock buttons hidden.
    /// SetInfo reruns this on every bind.
    /// </summary>
    public override void InitComponent()
    {
        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE");
        pi.Initialize();
        _icon = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
        _go_water_mark = util.Find(gameObject, "water_mark");
        _tex_water_mark = util.Find(gameObject, "water_mark/img_water_mark").GetComponent<UITexture>();
        util.Unused<UITexture>(_tex_water_mark);
        _go_water_mark.SetActive(false);
        _goEquip = util.Find(gameObject, "frame_equip");
        _goEquip.SetActive(false);
        _ui_label_item_name = util.GetComponent<UILabel>(util.Find(gameObject, "info_name/Label"));
        _goLockIcon = util.Find(this.gameObject, "lock/lock_on");
        _gridLock = util.GetComponent<UIGrid>(this.gameObject, "lock/grid");
        _goBtnLock = util.Find(this.gameObject, "lock/grid/btn_lock_on");
        _goBtnUnLock = util.Find(this.gameObject, "lock/grid/btn_lock_off");
        _goSelectEff = util.Find(this.gameObject, "eff_select");
        _goBtnLock.SetActive(false);
        _goBtnUnLock.SetActive(false);

        UIEventListener.Get(_goBtnLock).onClick = this.OnClickLock;
        UIEventListener.Get(_goBtnUnLock).onClick = this.OnClickUnLock;
        UIEventListener.Get(this.gameObject).onClick = this.OnClickItem;

        this._goBlind = util.Find(this.gameObject, "black_cover");
        // Same "water_mark" object as _go_water_mark; SetWaterMark works through this reference.
        _skill_water_mark_root = util.Find(gameObject, "water_mark");
        _goSeason = util.Find(gameObject, "season");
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

    private void OnClickItem(GameObject go)
    {
        if (null != _clickCb)
        {
            _clickCb(this);
        }
    }

    private SkillCard skillCard__;
    private int slotIndex__;
    /// <summary>
    /// Card info id kept so OnClone can rebuild the clone's icon.
    /// </summary>
    public int _skillCardID;
    private GameObject _skill_water_mark_root = null;
    public SkillCard _skillCard { get { return this.skillCard__; } }
    public int _slotIndex { get { return this.slotIndex__; } }

    /// <summary>
    /// The card and slot are stored before registration and InitComponent, because the later steps
    /// read both the card and the resolved widgets. skillCard must be non-null, since its info id
    /// is read at once.
    /// </summary>
    public void SetInfo(SkillCard skillCard, int slotIndex)
    {
        this.skillCard__ = skillCard;
        this.slotIndex__ = slotIndex;
        _skillCardID = skillCard.skillCardInfo.id;
        base.Initialize(GUIGodDragDropItem.Type.SKILL_SIMPLE, slotIndex);
        RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP);
        RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SMALL_MIX);

        this.InitComponent();

        _icon.Initialize(9, skillCard.skillCardInfo.id, -1);

        SetName(StringManager.Instance().GetString(skillCard.skillCardInfo.nameStrID));

        SetLockInfo();
        SetSelected(false);
        SetNew(false);

        SetWaterMark();
        SetSeason();
    }

    private UILabel _ui_label_item_name = null;
    public void SetName(string name)
    {
        this._ui_label_item_name.text = name;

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

    public void SetSelected(bool flag)
    {
        this._goSelectEff.SetActive(flag);
    }

    public void SetBlind(bool flag)
    {
        this._goBlind.SetActive(flag);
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
    /// With flag true, exactly one button shows: lock-on when unlocked, lock-off when locked. With
    /// flag false, both hide.
    /// </summary>
    public void SetLockBtns(bool flag)
    {
        this._goBtnLock.SetActive(flag && !this.IsLock());
        this._goBtnUnLock.SetActive(flag && this.IsLock());
        this._gridLock.Reposition();
    }

    public void SetLockInfo()
    {
        this._goLockIcon.SetActive(this.IsLock());
    }

    public void PlayLockAni(bool isLock)
    {
        this.StopCoroutine("CoPlayLockAni");
        this.StartCoroutine("CoPlayLockAni", isLock);
    }
    /// <summary>
    /// After the clip ends, SetLockInfo sets the icon from the card's isLock at that moment.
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

    public void SetDragHighlight(bool flag)
    {

    }
    /// <summary>
    /// Any positive pivot shows the single watermark image. Unlike the large entry's four slots,
    /// the value only gates visibility.
    /// </summary>
    private void SetWaterMark()
    {
        int pivot = _skillCard.skillCardInfo.water_mark_pivot;
        string texName = _skillCard.skillCardInfo.water_mark_display;
        if (pivot > 0)
        {
            UITexture tex = util.GetComponent<UITexture>(_skill_water_mark_root, "img_water_mark");
            _skill_water_mark_root.SetActive(true);
            string texPath = string.Format("Sprite{0}", texName);
            UtilForNGUI.SetTexture2(tex, texPath);
        }
        else
        {
            _skill_water_mark_root.SetActive(false);
        }
    }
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
    /// <summary>
    /// The clone's icon is rebuilt from _skillCardID, and the original is reported as the drag
    /// source when the root is a GUIskill.
    /// </summary>
    protected override void OnClone(GameObject goOrigin)
    {
        base.OnClone(goOrigin);

        this.ui_widget_.alpha = 0.5f;

        ITEM_skillcard_simple_list originItem = this._OriginItem as ITEM_skillcard_simple_list;
        _icon.Initialize(9, _skillCardID, -1);

        GUIskill skillui = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;
        if (skillui != null)
        {
            skillui.OnSkillCardDragStart(originItem);
        }
    }

    /// <summary>
    /// Re-binding through SetInfo also reruns InitComponent and drop registration on the original.
    /// A null target ends the handling right after the release report.
    /// </summary>
    protected override void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
    {
        base.ProcessOnDragDropRelease(targetItem);
        this.ui_widget_.alpha = 1f;

        ITEM_skillcard_simple_list originItem = this._OriginItem as ITEM_skillcard_simple_list;
        originItem.SetInfo(originItem._skillCard, originItem._SlotIndex);

        GUIskill skillui = GUIManager.Instance.GetSceneRoot(GameGlobal.SCENE.SCENE_SKILL) as GUIskill;

        if (skillui != null)
        {
            skillui.OnSkillCardRelease(originItem); //목록 정리. 

            if (targetItem == null)
                return;


            skillui.OnSkillCardDrop(originItem, targetItem);
        }
    }

    protected override void OnFinishMoveSpring()
    {
        this.SetDragHighlight(false);
    }

}
