/*
 * Shows a tooltip beside a skill card that lists the card's special traits as stacked rows in a
 * UITable. OnInitialized takes an ARG from the popup info and calls Refresh. Refresh looks the
 * card up, clears the table and adds one row through MakeItem for each trait that applies: TURN,
 * HOLOGRAM, ILLUSION, OPTION, BLACK and INFINITY. It then repositions the table and calls
 * SetPosition, which places the tooltip to the left or right of the owner widget. Refresh reads
 * _arg, so _arg must be set before any call to it.
 */
using GodLib;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skillcard_popup_desc_tooltip : POPUP_Base
{

    #region UI
    private UITable _table;
    private GUIWidgetResizer _resizerLeft;
    private GUIWidgetResizer _resizerRight;
    private GameObject _goLeft;
    private GameObject _goRight;
    private GameObject _goLock;

    #endregion



    /// <summary>
    /// Popup argument. It carries the card and enchant ids and the time handed to Refresh, whether
    /// the lock overlay shows, whether closing destroys the object directly, and the transform the
    /// tooltip is placed beside.
    /// </summary>
    public class ARG
    {
        public int skillcardID;
        public int enchantAblityID;
        public long limitTime;
        public bool isLock;
        public bool isIngame;
        public Transform trOwner;
    }



    private ARG _arg;
    private bool _initialized = false;



    private void InitComponent()
    {
        _table = util.GetComponent<UITable>(gameObject, "Table");
        _goLeft = util.Find(gameObject, "left_bg");
        _goRight = util.Find(gameObject, "right_bg");
        _resizerLeft = util.GetComponent<GUIWidgetResizer>(gameObject, "left_bg/bg");
        _resizerRight = util.GetComponent<GUIWidgetResizer>(gameObject, "right_bg/bg");
        _goLock = util.Find(gameObject, "lock");

        // The lock overlay also acts as a close button, so a tap on it closes the tooltip.
        UIEventListener.Get(_goLock).onClick = OnButton_btn_close;
    }



    public override void OnInitialized()
    {
        base.OnInitialized();
        // The popup arg must be an ARG. Refresh and the close handler both read _arg fields, so
        // this assignment has to come before Refresh.
        _arg = _PopupInfo.arg as ARG;
        Refresh(_arg.skillcardID, _arg.enchantAblityID, _arg.limitTime);
        // The back button handler is passed by its method name as a string, so this text must stay
        // in step with OnButton_btn_close.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
    }



    private void OnButton_btn_close(GameObject go)
    {
        // In-game tooltips destroy their own GameObject; any other tooltip is closed through
        // PopupManager with its popup info.
        if (_arg.isIngame)
            Destroy(gameObject);
        else
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    
    
    public void Close()
    {
        // Passes null because the handler does not use its GameObject argument.
        OnButton_btn_close(null);
    }



    public void Refresh(int skillcardId, int enchantAbilityID, long limitTime = 0)
    {
        #region 최초 1회 초기화
        if (_initialized == false)
            InitComponent();
        #endregion


        #region 뎁스 부모의 +1 뎁스
        // Gives the table its own panel depth one above the nearest parent panel, so the rows draw
        // over the surface they sit on.
        UIPanel panel = GetComponentInParent<UIPanel>();
        _table.GetComponent<UIPanel>().depth = panel.depth + 1;
        #endregion


        #region ACTIVE & LOCK
        gameObject.SetActive(true);
        _goLock.SetActive(_arg.isLock);
        #endregion


        #region 데이타 테이블에서 스킬카드 아이템 읽기
        // An unknown card id returns here, before the table is cleared, so the rows and active
        // state from the previous call stay as they were.
        if (DataManager.instance._itemSkillCardMap.TryGetValue(skillcardId, out ITEM_SKILLCARD itemSkillCard) == false)
            return;
        #endregion


        #region 테이블 초기화
        // Removes the rows of the previous card so that each Refresh rebuilds the list from
        // scratch.
        _table.transform.DestroyChildren();
        #endregion


        #region 스킬카드 사용가능 갯수 Up
        // This receives limitTime as the caller passed it, including 0, because the substitution
        // with the current time only happens below.
        List<SKILL_USE_RESTRICTION> lstSkillUseRestriction = util.GetSkillUseRestriction(itemSkillCard, limitTime);
        SKILL_USE_RESTRICTION restriction = lstSkillUseRestriction.Find(x => x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_REMAINED_GAME_CYCLE_UP);
        if (restriction != null)
        {
            string desc = StringManager.Instance().GetSpecialString("skill_tooltip_desc_turn", restriction.value);
            MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.TURN, desc);
        }
        #endregion


        #region 홀로그램, 환상
        // A limitTime of 0 or less means "now". With illusionTime 1000 and limitTime 400, the
        // illusion row shows a remaining time of 600, and a hologramTime above 400 adds the
        // hologram row.
        if (limitTime <= 0)
            limitTime = TimeManager.GetCurrntUTCTime();

        if (itemSkillCard.hologramTime > limitTime)
        {
            string desc = StringManager.Instance().GetString(itemSkillCard.hologramString);
            MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.HOLOGRAM, desc);
        }

        // A positive illusionTime always produces a row: the remaining time while it is still in
        // the future, otherwise the time-over string.
        if (itemSkillCard.illusionTime > 0)
        {
            string desc = null;
            if (itemSkillCard.illusionTime > limitTime)
            {
                var remain_time = itemSkillCard.illusionTime - limitTime;
                var TimeToStr = StringManager.Instance().TimeToStr(remain_time, true);
                desc = StringManager.Instance().GetSpecialString2("skill_tooltip_desc_illusion", TimeToStr);
            }
            else
            {
                desc = StringManager.Instance().GetString("illusionTimeLimitOver");
            }

            MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.ILLUSION, desc);
        }
        #endregion


        #region 옵션
        // An option row needs both a positive option id and a matching entry in the option table;
        // otherwise no row is added.
        if (itemSkillCard.option > 0)
        {
            if (DataManager.instance._skillCardOptionInfoMap.TryGetValue(itemSkillCard.option, out SkillCardOptionInfo option))
            {
                string optionTitle = StringManager.Instance().GetString(option.title);
                string desc = StringManager.Instance().GetString(option.contents);
                MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.OPTION, desc, optionTitle, option.icon);
            }
        }
        #endregion


        #region 속공
        if (itemSkillCard.scriptListWhenDrawSkill.Count > 0)
        {
            int activeProbWhenDraw = itemSkillCard.activeProbWhenDraw;
            


            // The enchant can raise the draw activation chance. Both of its two ability slots are
            // checked. For example, a base of 30 with slot types [SKILL_PROB_INCREASE, other] and
            // values [10, 5] gives 40.
            if (0 < enchantAbilityID)
            {
                // 속공 강화
                SKILL_ENCHANT_ABILITY enchant = DataManager.instance.GetSkillEnchantAbility(enchantAbilityID);
                if (enchant != null)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        if (enchant.abilityType[i] == (int)Define.ABILITY_TYPE.ABILITY_SKILL_PROB_INCREASE)
                        {
                            activeProbWhenDraw += enchant.abilityValue[i];
                        }
                    }
                }
            }



            string value = StringManager.Instance().GetSpecialString("COMMON_DRAW_UI", activeProbWhenDraw);
            string skillDesc = StringManager.Instance().GetSkillCardDesc(itemSkillCard, enchantAbilityID, false, true);
            string desc = StringManager.Instance().GetSpecialString("COMMON_DRAW_UI_Layout", value, skillDesc);
            // The draw activation row uses the BLACK tooltip type.
            MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.BLACK, desc);
        }
        #endregion



        #region 블랙홀
        if (itemSkillCard.infinityProb > 0)
        {
            // Same two-slot enchant sum as above, but only ABILITY_SKILL_INFINITY slots count. A
            // base of 5 plus a matching slot value of 3 shows 8.
            int infinityProb = itemSkillCard.infinityProb;
            if (0 < enchantAbilityID)
            {
                // 블랙홀 강화
                SKILL_ENCHANT_ABILITY enchant = DataManager.instance.GetSkillEnchantAbility(enchantAbilityID);
                if (enchant != null)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        if (enchant.abilityType[i] == (int)Define.ABILITY_TYPE.ABILITY_SKILL_INFINITY)
                        {
                            infinityProb += enchant.abilityValue[i];
                        }
                    }
                }
            }

            string desc = StringManager.Instance().GetSpecialString(itemSkillCard.infinityDesc, infinityProb);
            MakeItem(UIDefine.SKILL_TOOLTIP_TYPE.INFINITY, desc);
        }
        #endregion


        // With no rows, the tooltip stays hidden and neither layout nor positioning runs.
        gameObject.SetActive(_table.transform.childCount > 0);

        if (_table.transform.childCount > 0)
        {
            #region 테이블 RePosition
            // The panels are refreshed and the table repositioned before the resizers and
            // SetPosition, so the background and the bounds are measured on the new rows.
            UIPanel uiPanel = GetComponentInParent<UIPanel>();
            uiPanel.Refresh();
            _table.GetComponent<UIPanel>().Refresh();
            _table.Reposition();
            _resizerLeft.Refresh();
            _resizerRight.Refresh();
            #endregion

            
            #region 위치
            SetPosition();
            #endregion
        }
    }



    private void SetPosition()
    {
        // The transform is reset first so that TransformPoint below yields only the scaled local
        // offset, not the old position plus the offset.
        transform.position = Vector3.zero;

        Vector3 viewportPoint = UICamera.mainCamera.WorldToViewportPoint(_arg.trOwner.position);
        // An owner past 0.48 of the viewport width counts as being on the right. The left
        // background then shows, and the tooltip goes on the owner's left.
        bool right = viewportPoint.x > 0.48f;
        
        _goLeft.gameObject.SetActive(right);
        _goRight.gameObject.SetActive(!right);

        Bounds bound_owner = NGUIMath.CalculateAbsoluteWidgetBounds(_arg.trOwner);
        Bounds bound_tooltip = NGUIMath.CalculateAbsoluteWidgetBounds(_table.transform);

        Vector3 add_pos = _arg.isIngame ? transform.TransformPoint(25, 0, 0) : transform.TransformPoint(20, 0, 0);
        // The horizontal gap is half the tooltip width plus half the owner width plus the margin.
        // For example, 0.6/2 + 0.2/2 + 0.05 = 0.45, negated to -0.45 when the owner is on the
        // right.
        float x = bound_tooltip.size.x / 2 + bound_owner.size.x / 2 + add_pos.x;
        x *= right ? -1 : 1;

        Vector3 pos = _arg.trOwner.position;
        pos.x += x;
        transform.position = pos;
    }



    #region item
    private void MakeItem(UIDefine.SKILL_TOOLTIP_TYPE type, string desc, string optionTitle = null, string optionIco = null)
    {
        // One list prefab instance is made per row, parented under the table and put on the
        // table's layer.
        GameObject loadObj = ResourceManager.Load("Prefab/SKILLCARD_POPUP_DESC_TOOLTIP_LIST") as GameObject;
        GameObject go = ResourceManager.Instantiate(loadObj, _table.transform, _table.gameObject.layer);
        ITEM_POPUP_skillcard_popup_desc_tooltip item = util.GetOrAddComponent<ITEM_POPUP_skillcard_popup_desc_tooltip>(go);
        item.Initialize(type, desc, optionTitle, optionIco);
    }



    private class ITEM_POPUP_skillcard_popup_desc_tooltip : MonoBehaviour
    {
        /// <summary>
        /// Only the title object for the given type is made active. The OPTION title also gets its
        /// label text and icon sprite from the extra arguments.
        /// </summary>
        public void Initialize(UIDefine.SKILL_TOOLTIP_TYPE type, string desc, string optionTitle = null, string optionIco = null)
        {
            int count = util.GetEnumCount<UIDefine.SKILL_TOOLTIP_TYPE>();
            GameObject[] titles = new GameObject[count];
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.TURN] = util.Find(gameObject, "title_turn");
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.HOLOGRAM] = util.Find(gameObject, "title_hologram");
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.ILLUSION] = util.Find(gameObject, "title_illusion");
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.OPTION] = util.Find(gameObject, "title_option");
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.BLACK] = util.Find(gameObject, "title_black");
            titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.INFINITY] = util.Find(gameObject, "title_infinity");
            UILabel lb_desc = util.GetComponent<UILabel>(gameObject, "lb_desc");

            for (int i = 0; i < titles.Length; ++i)
                titles[i].SetActive(i == (int)type);
            lb_desc.text = desc;

            if (type == UIDefine.SKILL_TOOLTIP_TYPE.OPTION)
            {
                UILabel lb = util.GetComponent<UILabel>(titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.OPTION], "label");
                UISprite ico = util.GetComponent<UISprite>(titles[(int)UIDefine.SKILL_TOOLTIP_TYPE.OPTION], "ico");
                lb.text = optionTitle;
                ico.spriteName = optionIco;
            }
        }
    }
    #endregion
}
