/*
 * Shows a strip of small icons for a skill card's special properties, plus a toggleable tooltip.
 * Initialize caches the child widgets on first use, looks the card up by id, hides every icon, and
 * then turns on one icon per property present while counting them. The object is shown only when
 * at least one icon is on, and the table is then laid out again. Clicking the background opens or
 * closes the tooltip, which is tracked in a static field shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class ITEM_skillcard_icon : MonoBehaviour
{
    /// <summary>
    /// Holds cached child references, so each instance looks them up only once.
    /// </summary>
    class Comp
    {
        public UITable          _tblIcon = null;
        
        /// <summary>
        /// Indexed by the SKILL_TOOLTIP_TYPE value, so each type's icon sits in its own slot.
        /// </summary>
        public GameObject[]     _goIcons = null;
        public UISprite         _spIconOption = null;
        public UILabel          _lblIconTurn = null;
    }
    
    private bool                _initComponent = false;
    private Comp                _c = new Comp();
    private Transform           _owner = null;

    private ITEM_SKILLCARD      _itemSkillCard = null;
    private int                 _enchantAbilityID = 0;
    /// <summary>
    /// Because this is static, opening a tooltip from any icon destroys one opened by another, so
    /// at most one tracked tooltip exists at a time.
    /// </summary>
    private static GameObject   _goToolTip = null;
    
	/// <summary> 컴포넌트 초기화 </summary>
    private void InitComponent()
    {
        _c._tblIcon = util.GetComponent<UITable>(gameObject, "Table");
        // The array length follows the enum's member count, so a SKILL_TOOLTIP_TYPE value cast to
        // int can index it.
        _c._goIcons = new GameObject[util.GetEnumCount<UIDefine.SKILL_TOOLTIP_TYPE>()];
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.TURN] = util.Find(gameObject, "Table/ico_turn");
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.HOLOGRAM] = util.Find(gameObject, "Table/ico_hologram");
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.ILLUSION] = util.Find(gameObject, "Table/ico_illusion");
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.OPTION] = util.Find(gameObject, "Table/ico_option");
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.BLACK] = util.Find(gameObject, "Table/ico_black");
        _c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.INFINITY] = util.Find(gameObject, "Table/ico_infinity");
        
        _c._spIconOption = util.GetComponent<UISprite>(gameObject, "Table/ico_option/ico");
        _c._lblIconTurn = util.GetComponent<UILabel>(gameObject, "Table/ico_turn/lb_turn");
        
        UIEventListener.Get(util.Find(gameObject, "bg")).onClick = OnButton_btn_click;
    }
	
	/// <summary> 초기화 </summary>
    public void Initialize(Transform owner, int skillcardId, int enchantAbilityID)
    {
        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;
        }
        
        
        _owner = owner;
        // On a miss, TryGetValue leaves _itemSkillCard null, and the method returns right after
        // hiding the icons.
        DataManager.instance._itemSkillCardMap.TryGetValue(skillcardId, out _itemSkillCard);
        _enchantAbilityID = enchantAbilityID;
		
		/// 아이콘 초기화 ///
		int iconCount = 0;
		// All icons are hidden first, so a reused instance shows nothing left over from the
		// previous card.
		foreach (var icon in _c._goIcons)
		{
			icon.SetActive(false);
		}
		
		if (_itemSkillCard == null)
			return;
		if (_itemSkillCard.option > 0)              //스킬카드에 옵션이 있다면
		{
			iconCount ++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.OPTION].SetActive(true);           //아이콘을 출력

			SkillCardOptionInfo optionInfo;
			
			// The option icon is shown even if no option info is found; in that case the sprite
			// keeps whatever name it had.
			if (DataManager.instance._skillCardOptionInfoMap.TryGetValue(_itemSkillCard.option, out optionInfo))    //스킬카드의 옵션 인포를 가져온다
			{
				_c._spIconOption.spriteName = optionInfo.icon;                        //스킬카드의 아이콘을 초기화
			}
			
		}
		if (_itemSkillCard.scriptListWhenDrawSkill.Count > 0)       //스킬카드에 스크립트가 있다면
		{
			iconCount ++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.BLACK].SetActive(true);  //스크립트 아이콘을 출력
		}
		
		long hologramLimitTime = util.GetHologramLimitTime();                                           //홀로그램 제한시간을 가져온다.
		List<SKILL_USE_RESTRICTION> skillUseRestriction = util.GetSkillUseRestriction(_itemSkillCard, hologramLimitTime);       //스킬사용제한을 가져온다
		
		// Only the restriction of type SUT_REMAINED_GAME_CYCLE_UP matters here, and its value is
		// printed on the turn icon.
		SKILL_USE_RESTRICTION onlyAutoSUR = skillUseRestriction.Find(x => x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_REMAINED_GAME_CYCLE_UP); 
		
		//오토턴
		if (onlyAutoSUR != null)                                                                   //오토타나오면 true
		{
			iconCount ++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.TURN].SetActive(true);                   //오토턴 아이콘을 출력
			_c._lblIconTurn.text = onlyAutoSUR.value.ToString();                                   //타나오는턴을 출력
		}
		//스크립트
		if (_itemSkillCard.scriptListWhenDrawSkill.Count > 0) {
			iconCount++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.BLACK].SetActive(true);											//스크립트아이콘 출력
		}
		//홀로그램
		if (_itemSkillCard.hologramTime > hologramLimitTime)                                //홀로그램 타임이 홀로그램 제한시간보다 크다면
		{
			// The hologram counts only when hologramTime exceeds the limit from util, which is the
			// same limit passed to GetSkillUseRestriction above.
			iconCount ++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.HOLOGRAM].SetActive(true);           //홀로그램 아이콘을 출력
		}
		//미라지
		if (_itemSkillCard.illusionTime > 0) {
			iconCount ++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.ILLUSION].SetActive(true);             //미라지 아이콘을 출력
		}

		//무한타나오는
		if (_itemSkillCard.infinityProb > 0) {
			iconCount++;
			_c._goIcons[(int)UIDefine.SKILL_TOOLTIP_TYPE.INFINITY].SetActive(true);
		}
		
		// With no icons, the whole object is hidden.
		gameObject.SetActive(iconCount > 0);            //아이콘이 0개 이상이라면 활성화
		
		if (iconCount > 0)
		{
			// Setting repositionNow makes the UITable lay out its children again for the new set
			// of active icons.
			_c._tblIcon.repositionNow = true;           //테이블의 아이콘들을 재배치
		}
    }

    #region Public Method

	/// <summary> 아이콘이 있는지 여부 </summary>
    public bool HasIcon()
    {
        // This reads activeSelf, so the result reflects the last Initialize even while a parent is
        // hidden.
        foreach (GameObject go in _c._goIcons)
        {
            if (go.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
		
	/// <summary> 상세 정보 출력 </summary>
    public void ShowDesc( bool isLock = true )
    {
        // Any existing tooltip is destroyed first, including one opened by another instance.
        HideDesc();
        
        // This needs a card found by Initialize, because it reads _itemSkillCard.id.
        _goToolTip = util.ShowSkillDesc(_owner, _itemSkillCard.id, _enchantAbilityID, isLock);
    }
		
	/// <summary> 설명 숨기기 </summary>
    public void HideDesc()
    {
        if (_goToolTip != null)
        {
            Object.Destroy(_goToolTip);
            _goToolTip = null;
        }
    }

    #endregion Public Method

    #region Button Event

    private void OnButton_btn_click(GameObject go)
    {
        // With no tracked tooltip, one is opened; otherwise the current one is closed, even if
        // another instance opened it.
        if (_goToolTip == null)
        {
            ShowDesc();
        }
        else
        {
            HideDesc();
        }
    }

    #endregion Button Event
}
