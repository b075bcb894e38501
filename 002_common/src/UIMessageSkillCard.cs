/*
 * Drives one skill card widget in the in-game HUD. Awake caches child objects by path.
 * SetSkillData stores the skill and enchant ids, and SetViewData then fills the texture, name,
 * description, enchant text, star or event frame and watermark from DataManager tables.
 * SetSkillState records the restriction and recommendation, and ProcessSkillCardActive picks
 * between the use button and a tip. Pressing the card opens it by moving it to LocationLarge.
 * OnClick_Use hands use to the static SkillCardHud shared by all cards, and DisableSkillCard moves
 * the card back to Location. Several methods dereference _skillHud without a null check, so
 * SetSkillHud has to run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// 스킬카드 정보 화면
public class UIMessageSkillCard : MonoBehaviour
{
   // 패널의 위치
    private Transform _locationLarge = null; 
    /// <summary>
    /// Resting slot the card returns to in DisableSkillCard; while it is null, a non-character card
    /// stays where it is when disabled.
    /// </summary>
    private Transform _location = null; 
    public bool IsCharSkill = false; // 캐릭터 스킬
    public bool IsDummy = false; // 더미 카드들
	public bool IsHistory = false; // social

    /// <summary>
    /// Stays -1 until SetSkillData; SkillID exposes it to the tooltip and the HUD.
    /// </summary>
    private int _skillId = -1;
    /// <summary>
    /// Only values above zero are looked up as an enchant, so the default -1 means no enchant text.
    /// </summary>
    private int _enchantAblityId = -1;

    private bool _clickSkillCard = false; // Skill card 클리한후 move 모션 종료 체크

    private GameObject _btnUse = null; // 스킬카드 사용 버튼
    private GameObject _btnClose = null; // 스킬카드 패널 닫기
    private GameObject _normalEffect = null; //  사용가능 알림 effect
    private GameObject _bestEffect = null; // 추천 사용가능 알림 effect
    
    /// <summary>
    /// Filled by the GetItemInfo lookup in SetViewData; ProcessSkillCardActive reads its water mark
    /// and script fields, so a successful SetViewData has to come before it.
    /// </summary>
    private ITEM_SKILLCARD _skillInfo = null;

    private GameObject _skillBG = null;
    private GameObject _skillName = null;
    private GameObject _skillDesc = null;
    private GameObject _skillUseTip = null;
    private GameObject _skillEnchant = null;	//스킬 강화
    private GameObject _effectEnchant = null;	//스킬 강화 이펙트

    public ITEM_skillcard_icon _icon = null;
    public POPUP_skillcard_popup_desc_tooltip _descTooltip = null;

    /// <summary>
    /// Restriction cast from the int given to SetSkillState; it decides the card state only when
    /// the local turn and phase checks do not already block use.
    /// </summary>
    private SKILL_USE_RESTRICTIONS_TYPE _useRestriction;
    private bool _isRecommend;
    /// <summary>
    /// Seconds used both as the move duration and as the Invoke delay for DelayShowDesc, so the
    /// tooltip appears once the move ends.
    /// </summary>
    private float _moveTime = 0.2f;
	/// <summary>
	/// Static, so every card shares one HUD; SetSkillHud keeps the first non-null value it
	/// receives.
	/// </summary>
	private static SkillCardHud _skillHud = null;	//스킬카드 허드를 조작하기 위해 thisSkill 이 스킬 객체에 하나로 저장하기	

    private GameObject _skill_water_mark_root = null;
    /// <summary>
    /// Slots 0 to 3 map to water_mark/pivot_01 to pivot_04, and SetWaterMark indexes them by pivot
    /// - 1.
    /// </summary>
    private GameObject[] _skill_water_mark_slot = new GameObject[4];
    private UITexture[] _skill_water_mark_slot_tex = new UITexture[4];
	
	/// <summary>
	/// Set true when ProcessSkillCardActive finds the card usable and false otherwise.
	/// </summary>
	public bool _isHiddenCardAlert = false; // 스킬카드 활성화 알림 숨기기
    /// <summary>
    /// Passed to GetSkillCardDesc when the description text is built.
    /// </summary>
    public bool UseIngameString = true;

    /// <summary>
    /// SetViewData runs immediately, so the widgets must already be cached by Awake.
    /// </summary>
    public void SetSkillData(int skillID, int enchantAblityId)
    {
        _skillId = skillID;
        _enchantAblityId = enchantAblityId;
        SetViewData();
    }
    
    public int SkillID
    {
        get { return _skillId; }
    }

    public int EnchantAblityID
    {
        get { return _enchantAblityId; }
    }

    /// <summary>
    /// Enlarged position the card moves to when opened; VisibleSkillCard skips the move while it is
    /// null.
    /// </summary>
    public Transform LocationLarge
    {
        get
        {
            return _locationLarge;
        }
        set
        {
            _locationLarge = value;
        }
    }

    public Transform Location
    {
        get
        {
            return _location;
        }
        set 
        {
            _location = value;
        }
    }

    /// <summary>
    /// Once a HUD is stored, later calls from any card are ignored, even if they pass a different
    /// HUD.
    /// </summary>
    public void SetSkillHud(SkillCardHud obj)
    {
        if ( _skillHud != null)
            return;
        _skillHud = obj;
    }

    void Awake()
    {
        // Every child is looked up by its path under this object, so renaming a child in the
        // prefab breaks the lookup it feeds.
        _btnUse = util.Find(gameObject, "btn_use");
        _skillBG = util.Find(gameObject, "img_skill_bg");
        _skillName = util.Find(gameObject, "img_SkillCard/txt_name");
        _skillDesc = util.Find(gameObject, "img_SkillCard/txt_desc");
        _skillEnchant = util.Find(gameObject, "img_SkillCard/txt_enchant");
        _effectEnchant = util.Find(gameObject, "eff_hologram");

        PrefabInstance skillicon = util.GetComponent<PrefabInstance>(this.gameObject, "skill_icon");
        // The prefab instance is created here, before its Instance is read to get or add the icon
        // component.
        skillicon.Initialize();
        _icon = util.GetOrAddComponent<ITEM_skillcard_icon>(skillicon.Instance);        
        _skillUseTip = util.Find(gameObject, "SB");
        _normalEffect = util.Find(gameObject, "EFFECT_CARD_ACTIVE");
        _bestEffect = util.Find(gameObject, "EFFECT_CARD_ACTIVE_BEST");

        _skill_water_mark_root = util.Find(gameObject, "water_mark");
        // Builds paths pivot_01 to pivot_04; for example, i = 2 gives "water_mark/pivot_03" and
        // its "img" texture.
        for( int i = 0; i < _skill_water_mark_slot_tex.Length; ++i)
        {
            _skill_water_mark_slot[ i ] = util.Find(gameObject, string.Format("water_mark/pivot_0{0}", i+1));
            _skill_water_mark_slot_tex[ i ] = util.GetComponent<UITexture>(gameObject, string.Format("water_mark/pivot_0{0}/img", i+1));
        }

        //btn OFF
        _btnUse.SetActive(false);

        // The tip and both glow effects start hidden until ProcessSkillCardActive decides the card
        // state.
        _skillUseTip.SetActive(false);
        _normalEffect.SetActive(false);
        _bestEffect.SetActive(false);
    }

    public void SetViewData()
    {
        // If the skill id is not in the item table, no widget is touched.
        if (!DataManager.instance.GetItemInfo(_skillId, out _skillInfo))
            return;

        _skillBG.GetComponent<UITexture>().mainTexture = ResourceManager.Load(StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD,_skillInfo.spriteName)) as Texture;
        
        StringManager.Instance().FillUILabel(_skillName.GetComponent<UILabel>(), _skillInfo.nameStrID);

        //Skill Enchant
        bool bExistEnchant = false;

        // Example: id 0 or -1 skips the lookup, and the enchant label and hologram are hidden
        // below.
        if (0 < _enchantAblityId)
        {
            SKILL_ENCHANT_ABILITY data = DataManager.instance.GetSkillEnchantAbility(_enchantAblityId);

            if (null != data)
            {
                Int32 EnchantValue = 0;
                // The two ability values are summed; text shows only if the sum is positive, e.g.
                // 0 and 0 hide it. Both values fill {0} and {1} of the description string.
                for (int i = 0; i < 2; ++i)
                {
                    EnchantValue += data.abilityValue[i];
                }

                if (0 < EnchantValue)
                { 
                    util.Find(_skillEnchant, "enchant_title").GetComponent<UILabel>().text = StringManager.Instance().GetString(data.titleStringIndex);
                    _skillEnchant.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString(data.descStringIndex), data.abilityValue[0], data.abilityValue[1]);

                    bExistEnchant = true;
                }
            }
        }

        // Label and hologram are toggled together, which also hides an enchant left over from an
        // earlier SetSkillData.
        _skillEnchant.SetActive(bExistEnchant);
        _effectEnchant.SetActive(bExistEnchant);

        _icon.Initialize(transform, _skillId, _enchantAblityId);

        var strDesc = StringManager.Instance().GetSkillCardDesc(_skillInfo, _enchantAblityId, UseIngameString);
        _skillDesc.GetComponent<UILabel>().text = strDesc;

        _skillDesc.GetComponent<UILabel>().effectColor = util.GetColorFromHexStr(_skillInfo.descEffectColor);

        //LEVEL
        //Image이미지 _skillInfo.level에 따라서 on/off
        // star_2 ~ star_6까지 
        // active_frame 에서 왼쪽과 오른쪽은 항상 on, star_X 만 on/off
        GameObject starFrame = null;
        // Checks frames/2star_card through frames/6star_card and activates only the one matching
        // the level; a level outside 2 to 6 leaves all of them off and starFrame null, which the
        // null checks below allow for.
        for (int i = 2; i < 7; ++i)
        {
            GameObject starCard = transform.Find(string.Format("frames/{0}star_card", i)).gameObject;
            starCard.SetActive((i == _skillInfo.level));
            if(i == _skillInfo.level)
                starFrame = starCard;
        }

        #region Custom frame
        //커스텀 프레임 자원이 존재할 경우 프레임 출력
        GameObject eventFrame = transform.Find("frames/event_frame").gameObject;
        // Found by name on each call; the map logic's random draw id selects the event table
        // entry.
        ingame_main mainMessage = GameObject.Find("MainMessage").GetComponent<ingame_main>();

        // An event frame takes priority over the item's custom frame. Both hide the star sprite
        // but keep its object active, and the default branch turns the sprite back on and hides
        // the event frame, so reused cards switch cleanly.
        EVENT_GET_SKILL_CARD_INFO eventInfo = DataManager.instance.GetEventSkillCardInfo(mainMessage.MapLogicInfo.skillRandomDrawID, _skillId);
        if (eventInfo != null)
        {
            //event frame
            if (starFrame != null) starFrame.GetComponent<UISprite>().enabled = false;
            eventFrame.SetActive(true);
            UtilForNGUI.SetSprite2(eventFrame.GetComponent<UISprite>(), eventInfo.cardFrameResource);
        }
        //커스텀 프레임 자원이 존재할 경우 프레임 출력
        else if (!string.IsNullOrEmpty(_skillInfo.customFrame))
        {
            if (starFrame != null) starFrame.GetComponent<UISprite>().enabled = false;
            eventFrame.SetActive(true);
            UtilForNGUI.SetSprite2(eventFrame.GetComponent<UISprite>(), _skillInfo.customFrame);
        }
        //기본 프레임 출력
        else
        {
            if (starFrame != null) starFrame.GetComponent<UISprite>().enabled = true;
            eventFrame.SetActive(false);
        }

		#endregion

        // Reapplied on every view refresh, so the watermark follows the current skill.
        SetWaterMark(_skillInfo.water_mark_pivot, _skillInfo.water_mark_display);
    }

    /// <summary>
    /// The HUD makes the final recommendation call from the given flag, and the card state is then
    /// recomputed.
    /// </summary>
    public void SetSkillState(int useRestriction, bool isRecommend)
    {
        _useRestriction = (SKILL_USE_RESTRICTIONS_TYPE)useRestriction;
        _isRecommend = _skillHud.IsRecommendSkillCard(_skillId, isRecommend);
        ProcessSkillCardActive();
    }
    

    #region Visible / Hide
    // 패널 표시
    void VisibleSkillCard()
    {
		// Registers this card as the open one; OnPress compares against it so a second press on
		// the same card goes to Empty_Click.
		_skillHud.SetVisibleSkillCardObj(gameObject);

        GameObject MainMessage = GameObject.Find("MainMessage");
        ingame_main InGameScript = MainMessage.GetComponent<ingame_main>();
        // Only during the owner's skill phase does opening a card lock the roll button and send
        // the skill-try status, and that status is sent through the once-per-turn call.
        if (InGameScript.IsOwnerTurn() && InGameScript.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE)
        {
            InGameScript.RollButtonLock(true);
            InGameScript.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TRY");
        }

        if (InGameScript.UseDummyServer)
            InGameScript.DummyServer.ClickSkillCard();

        // Adds a panel at depth 2 the first time; the off/on toggle re-enables child widgets so
        // they pick up the new panel. DisableSkillCard removes it, so it is added again on each
        // open.
        if (gameObject.GetComponent<UIPanel>() == null)
        {
            gameObject.AddComponent<UIPanel>().depth = 2;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        
        SoundManager.instance.Play(new SoundInfo
        {
            soundName = "Sound/FX_Ingame_Card",
            isBGM = false
        });

        // The move happens only while the card is active and has an enlarged slot.
        if (gameObject.activeSelf && _locationLarge != null)
        {
            // Move
            {
                // Only active child widgets are included; they are reset to full alpha before the
                // move.
                var widgets = gameObject.GetComponentsInChildren<UIWidget>(false);
                foreach (var it in widgets)
                    it.alpha = 1;

                // The old tooltip is closed and any pending DelayShowDesc is cancelled, so
                // repeated opens schedule just one tooltip after _moveTime.
                HideDescTooltip();
                StartCoroutine(util.UIMoveTo(gameObject, _locationLarge, _moveTime));                             
				CancelInvoke("DelayShowDesc");
                Invoke("DelayShowDesc", _moveTime);
            }             
        }

        // The charm popup is closed and the charm UI is hidden while a card is open;
        // DisableSkillCard shows it again.
        if (InGameScript.UIMsgCharm !=null)
        {
            InGameScript.UIMsgCharm.CloseCharmActivePopup(true);
            InGameScript.UIMsgCharm.ToggleActive(false);
        }

        if(InGameScript.UIMsgScroll !=null)
        {
            InGameScript.UIMsgScroll.Cancel();
        }
    }

    void DelayShowDesc()
    {
        ShowDescTooltip();
    }

    /// <summary>
    /// Called on close, use, disable and before each open so no tooltip outlives the card state.
    /// </summary>
    public void HideDescTooltip()
    {
        if (_descTooltip != null)
        {
            _descTooltip.Close();
            // The field is cleared, so the next ShowDescTooltip builds a
            // new tooltip instead of reusing a closed one.
            _descTooltip = null;
        }        
    }

    /// <summary>
    /// Returns early if the skill id is not in the skill card map. The tooltip prefab is created
    /// once under skill_desc_tooltip_pivot; after that, each call only swaps in a new PopupInfo and
    /// re-initializes it. History cards pass isLock true.
    /// </summary>
    public void ShowDescTooltip(bool isLock = false)
    {
        ITEM_SKILLCARD itemSkillInfo;
        if(DataManager.instance._itemSkillCardMap.TryGetValue(SkillID, out itemSkillInfo) == false)
        {
            return;
        }

        // The room start time is passed as the tooltip's limit time, the same value used for
        // restrictions below.
        var startTime = GameGlobal.Instance().RoomInfo.roomStartTime;

        var arg = new POPUP_skillcard_popup_desc_tooltip.ARG();
        arg.trOwner = util.Find(gameObject, "frames").transform;
        arg.skillcardID = this.SkillID;
        arg.enchantAblityID = this.EnchantAblityID;
        arg.limitTime = startTime;
        arg.isLock = isLock;
        arg.isIngame = true;
        if (_descTooltip == null)
        {
            var tooltipPivot = util.Find(gameObject, "skill_desc_tooltip_pivot");
            var prefab = ResourceManager.Load("Prefab/SKILLCARD_POPUP_DESC_TOOLTIP") as GameObject;
            var tooltip = ResourceManager.Instantiate(prefab, tooltipPivot.transform, tooltipPivot.layer, false);

            _descTooltip = util.GetOrAddComponent<POPUP_skillcard_popup_desc_tooltip>(tooltip);
            _descTooltip.gameObject.SetActive(false);
            
            // GetComponentInParent includes this object, so with the depth 2 panel added on open,
            // the tooltip pivot panel gets depth 3 and draws above the card.
            var panel = GetComponentInParent<UIPanel>();
            var widget = util.GetComponent<UIPanel>(tooltipPivot);
            widget.depth = panel.depth + 1;
        }

        _descTooltip._PopupInfo = new PopupInfo();
        _descTooltip._PopupInfo.arg = arg;
        _descTooltip.OnInitialized();
    }

    /// <summary>
    /// Cancels the delayed show and closes the tooltip so neither survives the card being hidden.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("DelayShowDesc");
        HideDescTooltip();
    }
    #endregion

    //애니메이션이 끝나기를 기다려준다.
    private IEnumerator Co_Wait(float time)
    {
        yield return new WaitForSeconds(time);
    }

    //클릭 처리..
    void OnPress(bool isPressed)
    {
		// A history card shows its locked tooltip on release, then falls through to the checks
		// below.
		if (IsHistory && isPressed == false)
		{
            ShowDescTooltip(true);
        }

        // Dummy, character-skill and inactive cards do not react to press beyond this point.
        if (IsDummy || IsCharSkill || gameObject.activeSelf == false)
            return;

        //진행중인 스킬카드 사용처리가 있을 경우 아무 동작도 안함
        if (_skillHud.InUseSkill)
            return;

        //현재 퀘스트 스크롤 아이템 사용중일 경우 아무 반응도 하지 않음
        if (_skillHud.IsUseQuestScroll)
            return;

        //스킬 샘플 터치
        if (!isPressed)
        {
	        //패널이 열려있으면 아무 반응 안 함.
	        if ( _skillHud.VisibleSkillCard == gameObject )
	        {
		        // Releasing on the card that is already open calls the HUD's empty click;
		        // releasing on any other card opens that card instead.
		        _skillHud.Empty_Click();
	        }
	        else
	        {
		        VisibleSkillCard();
			}
		}
	}

    //스킬카드 사용 가능 상태 체크 
	//반환값 : 스킬카드 사용 가능 여부
    public bool ProcessSkillCardActive()
    {
		// Inactive normal cards return false without touching any widget; character skill cards
		// are evaluated even while inactive.
		if (gameObject.activeSelf == false && IsCharSkill == false)
        {
			return false;
        }
        GameObject MainMessage = GameObject.Find("MainMessage");
        ingame_main InGameScript = MainMessage.GetComponent<ingame_main>();

        // Checked in order: not own turn, auto play or paused gives SUT_MY_TURN. Otherwise, a
        // wrong phase or an active charm gives SUT_ALEADY_USE_SKILL. Otherwise, the stored
        // restriction is used. Normal cards are allowed only in SKILL_PHASE, while character
        // skills are allowed outside SKILL_PHASE and DICE_PHASE.
        SKILL_USE_RESTRICTIONS_TYPE type;

        //현재 턴이 본인 턴이 아니면 현재 턴에 사용할 수 없음.
        if (!InGameScript.IsOwnerTurn() || InGameScript.IsAutoPlay || InGameScript.IsPausedTurn)
            type = SKILL_USE_RESTRICTIONS_TYPE.SUT_MY_TURN;
		//캐릭터 스킬/일반 스킬 구분하여 사용 여부 체크
		else if ((!IsCharSkill && InGameScript.CurTurnPhase != ingame_main.TURN_PHASE.SKILL_PHASE)
			|| (IsCharSkill && (InGameScript.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE || InGameScript.CurTurnPhase == ingame_main.TURN_PHASE.DICE_PHASE))
			|| (!IsCharSkill && InGameScript.UIMsgCharm != null && InGameScript.UIMsgCharm.UseCharm)
			)
            type = SKILL_USE_RESTRICTIONS_TYPE.SUT_ALEADY_USE_SKILL;
		//나머지 감추어진 카드인 경우 처리	
		else
		{
			type = _useRestriction;
		}

        // Only SUT_ENABLE_USE makes the card usable; every other value shows the tip.
        var enable = type == SKILL_USE_RESTRICTIONS_TYPE.SUT_ENABLE_USE;

        // 스킬카드 사용 가능 여부 처리
        if(enable)
        {
            _btnUse.SetActive(true);

            _skillUseTip.SetActive(false);

			_isHiddenCardAlert = true;

            // Character skill cards never show either glow effect.
            if (!IsCharSkill)
            {
                if (_isRecommend)
                {
                    _bestEffect.SetActive(true);
                    _normalEffect.SetActive(false);
                }
                else
                {
                    _bestEffect.SetActive(false);
                    _normalEffect.SetActive(true);
                    // The activation animation restarts on every state refresh while the card is
                    // usable.
                    _normalEffect.GetComponent<Animation>().Play("ingame_skillcard_effect_card_active");
                }
            }
        }
        else
        {
            _btnUse.SetActive(false);
            _skillUseTip.SetActive(true);

			_isHiddenCardAlert = false;

            if (type == SKILL_USE_RESTRICTIONS_TYPE.SUT_MY_TURN)
            {
                // The own-turn block shows a fixed string key instead of a restriction-specific
                // one.
                _skillUseTip.transform.Find("txt_tip").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString("b1203");
            }
            else
            {
                // Restrictions for this skill at the room start time; the branches below read
                // their values.
                List<SKILL_USE_RESTRICTION> restrictions = util.GetSkillUseRestriction(_skillInfo, GameGlobal.Instance().RoomInfo.roomStartTime);

                // The text key is "Skill_" plus the enum's numeric value; for example, a type with
                // value 5 reads "Skill_5".
                string str = StringManager.Instance().GetString(string.Format("Skill_{0}", (int)type));
                if (type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_ENEMY_FORWARD ||
                    type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_ENEMY_BACK ||
                    type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_ENEMY_SIDE)
                {
                    // The enemy-direction types fill {0} with the second argument of the skill's
                    // first use script.
                    _skillUseTip.transform.Find("txt_tip").gameObject.GetComponent<UILabel>().text = string.Format(str, _skillInfo.scriptListWhenUseSkill[0].args[1]);
                }
                else if (type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EMPTY_BLOCK_COUNT_UP ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_REMAINED_GAME_CYCLE_UP ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_SKILL_COUNT_ENEMY ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_MY_CITY_COUNT_DOWN ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_MY_CITY_FORWARD ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_BLOCK_TOLL_MULTIPLE_UP ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_BETTING_ALLCITY ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_MY_BETTING_COUNT ||
                        type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_ENEMY_OUTSIDE)
                {
                    // The first restriction of the same type fills {0}; if none matches, the label
                    // keeps its previous text.
                    foreach (var it in restrictions)
                    {
                        if (it.type == type)
                        {
                            _skillUseTip.transform.Find("txt_tip").gameObject.GetComponent<UILabel>().text = string.Format(str, it.value);
                            break;
                        }
                    }
                }
                else if (type == SKILL_USE_RESTRICTIONS_TYPE.SUT_REWARD_DOWN ||
                         type == SKILL_USE_RESTRICTIONS_TYPE.SUT_MY_JOY_DOWN || 
                         type == SKILL_USE_RESTRICTIONS_TYPE.SUT_MY_JOY_UP)
                {
                    foreach (var it in restrictions)
                    {
                        if (it.type == type)
                        {
                            // The restriction value is a percentage of roomGameStart; e.g.
                            // 1,000,000 and 30 give 1,000,000 * 30 / 100 = 300,000, shown as
                            // money. The value is multiplied before dividing, so whole-unit
                            // results are not truncated early.
                            long gameStartValue = GameGlobal.Instance().RoomInfo.roomGameStart;
                            long value = gameStartValue * Convert.ToInt64(it.value) / 100;
                            _skillUseTip.transform.Find("txt_tip").gameObject.GetComponent<UILabel>().text = string.Format(str, StringManager.Instance().GetStringFromMoney(value));
                            break;
                        }
                    }
                }
                else 
                {
                    // All other types show the string as is, with no arguments filled in.
                    _skillUseTip.transform.Find("txt_tip").gameObject.GetComponent<UILabel>().text = str;
                }
            }

            _normalEffect.SetActive(false);
            _bestEffect.SetActive(false);
        }

        // The watermark is reapplied on every state update as well as in SetViewData.
        SetWaterMark(_skillInfo.water_mark_pivot, _skillInfo.water_mark_display);

        return enable;
    }
	
    //허드에 스킬카드 사용시 연출
    public IEnumerator HudUseCardAnimation(int hudIndex, bool isInfinity = false)
    {
        // The animation name ends in the HUD index, e.g. 2 gives
        // "ingame_skillcard_opponent_use_hud_02". The infinity flag selects the infinity variant,
        // and the card is deactivated once the animation ends.
        string ani = string.Format("ingame_skillcard_opponent_use_hud_0{0}", hudIndex);

        if (isInfinity)
            ani = string.Format("ingame_skillcard_opponent_infinity_hud_0{0}", hudIndex);

        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(),ani));

        gameObject.SetActive(false);
    }



    /// <summary>
    /// The phase rules from ProcessSkillCardActive are checked again at click time, but the stored
    /// restriction is not.
    /// </summary>
    void OnClick_Use()
    {
        if (IsDummy)
            return;

        GameObject MainMessage = GameObject.Find("MainMessage");
        ingame_main InGameManager = MainMessage.GetComponent<ingame_main>();

        //캐릭터 스킬
        if (IsCharSkill)
        {
            if (InGameManager.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE || InGameManager.CurTurnPhase == ingame_main.TURN_PHASE.DICE_PHASE)// 캐릭터 스킬
                return;
        }
        //일반 스킬
        else if (InGameManager.CurTurnPhase != ingame_main.TURN_PHASE.SKILL_PHASE) // 일반 스킬
        {
            return;
        }

        //더미 전송
        if (InGameManager.UseDummyServer)
            InGameManager.DummyServer.ClickSkillCardUse();

        // Empty click is turned off before use is handed to the HUD. The button, icon and tooltip
        // are then hidden so the card cannot be used twice.
        _skillHud.SetActiveEmptyClick(false);

        //스킬카드 사용 버튼 비활성화
        _btnUse.SetActive(false);

        //사용 처리를 통합
        _skillHud.OnClick_Use(gameObject, _skillId, IsCharSkill);

        //아이콘 자체도 숨겨준다.
        _icon.gameObject.SetActive(false);

        HideDescTooltip();
    }

    /// <summary>
    /// Character skills only close the character skill panel if it is shown. Other cards without a
    /// resting slot stay in place.
    /// </summary>
    public IEnumerator DisableSkillCard()
    {
        GameObject MainMessage = GameObject.Find("MainMessage");
        ingame_main InGameManager = MainMessage.GetComponent<ingame_main>();

        //캐릭터 스킬의 경우는 닫기만한다.
        if (IsCharSkill)
        {
            if (InGameManager.UIMsgCharSkill != null && InGameManager.UIMsgCharSkill.IsShow == true)
                InGameManager.UIMsgCharSkill.ToggleShowSkillCard(null);

            yield break;
        }
        
        //움직일 위치가 없다면 사라지지 않음
        if (_location == null)
            yield break;

		// Removes the panel added in VisibleSkillCard, so the card falls back to its parent's draw
		// depth.
		gameObject.RemoveComponent(typeof(UIPanel));

        SoundManager.instance.Play(new SoundInfo
        {
            soundName = "Sound/FX_Ingame_Card",
            isBGM = false
        });

        CancelInvoke("DelayShowDesc");
        HideDescTooltip();                

        // Move
        if (gameObject.activeSelf)
            yield return StartCoroutine(util.UIMoveTo(gameObject, _location, _moveTime));            
        // Scale, rotation and position are snapped to the slot after the move, and also when the
        // card is inactive and the move was skipped.
        gameObject.transform.localScale = _location.localScale;
        gameObject.transform.rotation = _location.rotation;
        gameObject.transform.position = _location.position;

        // Shows the charm UI again after VisibleSkillCard hid it.
        if (InGameManager.UIMsgCharm != null)
        {
            InGameManager.UIMsgCharm.ToggleActive(true);            
        }
    }

    /// <summary>
    /// pivot is 1-based: 1 to 4 shows only slot pivot - 1 with the texture "Sprite" + display_res.
    /// Zero or negative hides the root and every slot.
    /// </summary>
    private void SetWaterMark(int pivot,string display_res)
    {
        if (pivot > 0)
        {
            _skill_water_mark_root.SetActive(true);

            for (int i = 0; i < _skill_water_mark_slot.Length; ++i)
            {   
                _skill_water_mark_slot[ i ].SetActive( false );
            }
            _skill_water_mark_slot[ pivot - 1 ].SetActive( true );

            string ResourceName = string.Format("Sprite{0}",display_res);

            UtilForNGUI.SetTexture2(_skill_water_mark_slot_tex[pivot - 1], ResourceName);
        }
        else
        {
            _skill_water_mark_root.SetActive(false);

            for (int i = 0; i < _skill_water_mark_slot.Length; ++i)
            {
                _skill_water_mark_slot[ i ].SetActive( false );
            }
        }
    }
}
