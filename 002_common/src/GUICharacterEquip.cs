/*
 * Runs the character card panel for two flows of the owning GUIcharacter screen: viewing and
 * equipping characters, and enchanting a target character by feeding it other characters for exp.
 * Initialize must come first, because InitComponent caches every child widget and wires the button
 * handlers that the other methods depend on. The screen's state, read through GetState and
 * GetStateFamily, decides which buttons are shown and how a list click is handled. Selected feed
 * characters live in _dicEnchantFeed, and each change goes through RefreshEnchant, which
 * recomputes the price, the level forecast, the stat forecast and the animated exp bar. Server
 * replies start coroutines that play an effect, then reload the character list and show the result
 * through SetCharacter.
 */
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUICharacterEquip : MonoBehaviour
{
	/// <summary>
	/// Owning screen; it supplies the state, the character list widget and tuning values, so every
	/// method assumes Initialize has set it.
	/// </summary>
	private GUIcharacter _guiCharacter;

	/// <summary>
	/// Feed characters keyed by seq, so selecting the same character twice toggles it rather than
	/// duplicating it. The target is never added to it, and it is emptied by Show, by cancel and
	/// after every enchant or smelt result.
	/// </summary>
	public Dictionary<long, Character> _dicEnchantFeed = new Dictionary<long, Character>();

	/// <summary>
	/// Six stat rows on the card, filled from stat01 to stat06 in InitComponent; the count must
	/// match that loop and the six-slot cap in SetStatForecast.
	/// </summary>
	private CharacterStatInfo[] _statInfos = new CharacterStatInfo[6];

	/// <summary>
	/// Six forecast rows in the upgrade panel, parallel by index to _goEnchantPlusStats.
	/// </summary>
	private CharacterStatInfo[] _statUpgradeInfos = new CharacterStatInfo[6];

	/// <summary>
	/// Level the previous stat forecast was made for. SetStatForecast marks rows as upgraded only
	/// when the new forecast level is above this value, then stores the new level.
	/// </summary>
	private int _curLevelForStatForecast;

	private GameObject _goPivotCharacterLarge;

	private UITexture _texEnchantPriceIco;

	private UILabel _lblEnchantPrice;

	private UITexture _texEnchantFeedSelectPriceIco;

	private UILabel _lblEnchantFeedSelectPrice;

	private UITexture _texEvolvePriceIco;

	private UILabel _lblEvolvePrice;

	private UILabel _lblLevel;

	private UILabel _lblName;

	private GameObject _goChangeHidden;

	private UILabel _lblLevelEnchantTab;

	private UILabel _lblMaxLevelEnchantTab;

	private GameObject _goDiscountVip;

	private UILabel _lblEnchantDiscountVipPercent;

	private UITexture _texDiscountVipGrade;

	private GameObject _goDiscountHottime;

	private UILabel _lblEnchantDiscountHottimePercent;

	private UILabel _lblEnchantOriginalPrice;

	private GameObject _goBtnGacha;

	private GameObject _goGachaNew;

	private GameObject _goBtnEnchant;

	private GameObject _goBtnEnchantConfirm;

	private GameObject _goBtnEnchantFeedSelect;

	private GameObject _goBtnEvolve;

	private GameObject _goCharacterEnchantStat;

	private GameObject _goEffectLevelUp;

	private GameObject _goBtnInfo;

	private GameObject _goStat;

	private UIGrid _grid;

	private CharacterStatInfo _statInfoMap;

	private CharacterStatInfo _statUpgradeInfoMap;

	private GameObject _goEnchantPlusStatMap;

	/// <summary>
	/// Plus-stat indicators, one per forecast row with the same index; all start hidden.
	/// </summary>
	private GameObject[] _goEnchantPlusStats = new GameObject[6];

	private ITEM_Star _itemStar;

	private CharacterHighGradeFrame _highGrade;

	private GameObject _goBtnSkill;

	private GameObject _goBgSkill;

	private GameObject _goStarInfo;

	private GameObject _goBuffStatInfo;

	private UILabel _lblEnchantNextLevel;

	private UILabel _lblSliderVal;

	private UISlider _prgEnchantCur;

	private UISlider _prgEnchantNext;

	private GameObject _goBtnEnchantCancle;

	/// <summary>
	/// Animated exp value behind the next-level slider. _CurVal and _TargetVal hold raw exp, not a
	/// 0..1 fraction, and CoForecastExp turns them into a bar fraction. A _CurVal of 0 is read as
	/// "no animation in progress".
	/// </summary>
	private SpringVal _springVal;

	/// <summary>
	/// True only while CoEnchantDirection replays the server result through CoForecastExp; it
	/// switches the spring speeds and which slider is driven.
	/// </summary>
	private bool _isEnchantDirectionProgressState;

	/// <summary>
	/// Gate for the skip button; it becomes true only after the list's enchant effect has finished
	/// playing.
	/// </summary>
	private bool _canSkipEnchanDirection;

	private GameObject _goSkipEnchantDirection;

	private GameObject _goCharSpecialAbilityRoot;

	private TweenAlpha _tweenAlpha;

	/// <summary>
	/// Target exp captured just before the enchant request is sent; the result animation starts
	/// from it and the level-up check compares against it.
	/// </summary>
	private long _prevEnchantExp;

	/// <summary>
	/// Latest enchant reply, kept so that CoEnchantDirectionFinal can finish the result whether it
	/// is reached normally or through skip.
	/// </summary>
	private P_GC_ENCHANT_CHARACTER _packetEnchantCharacter;

	/// <summary>
	/// Realtime at which the enchant effect became visible; CoEnchantDirectionFinal waits until 1.5
	/// seconds have passed since then.
	/// </summary>
	private float _enchantDirectionStartTime;

	/// <summary>
	/// Character shown on the card and, in enchant states, the enchant target; null means an empty
	/// card.
	/// </summary>
	public Character _Character
	{
		get;
		private set;
	}

	/// <summary>
	/// Resolves widgets by fixed hierarchy paths, so renaming a node in the prefab breaks the
	/// lookup here. It also adds the stat components and registers every click handler.
	/// </summary>
	private void InitComponent()
	{
		_goBgSkill = util.Find(base.gameObject, "Card_back/bg_img/bg_character_skill");
		_goStarInfo = util.Find(base.gameObject, "Card_back/panel/star_info");
		_goBtnEnchantCancle = util.Find(_goStarInfo, "btn_character_enchant_cancel");

		_itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(base.gameObject, "Card_back/panel/star_info/PI_STAR").Instance);
		_highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(base.gameObject, "Card_back/panel/star_info/frame_high_grade"));
		_goBtnSkill = util.Find(base.gameObject, "Card_back/panel/star_info/btn_change_skill");
		_goStat = util.Find(base.gameObject, "Card_back/panel/Character_stat");

		// Paths use two-digit suffixes: i = 0 gives stat01 and upgrade_txt_01, and i = 5 gives
		// stat06.
		for (int i = 0; i < 6; i++)
		{
			GameObject goStat = util.Find(base.gameObject, $"Card_back/panel/Character_stat/stat{i + 1:00}");
			_statInfos[i] = goStat.AddComponent<CharacterStatInfo>();
			_statInfos[i].InitComponent();
			GameObject goUpgradeStat = util.Find(base.gameObject, $"Card_back/panel/Character_Upgrade/grid/stat{i + 1:00}");
			_statUpgradeInfos[i] = goUpgradeStat.AddComponent<CharacterStatInfo>();
			_statUpgradeInfos[i].InitComponent();
			_goEnchantPlusStats[i] = util.Find(base.gameObject, $"Card_back/upgrade_txt/upgrade_txt_{i + 1:00}");
			_goEnchantPlusStats[i].SetActive(false);
		}
		// The map stat has its own row and indicator outside the six indexed slots;
		// SetStatForecast routes the map ability type there.
		GameObject goStatMap = util.Find(base.gameObject, "Card_back/panel/Character_stat/stat_map");
		_statInfoMap = goStatMap.AddComponent<CharacterStatInfo>();
		_statInfoMap.InitComponent();
		goStatMap = util.Find(base.gameObject, "Card_back/panel/Character_Upgrade/grid/stat_map");
		_statUpgradeInfoMap = goStatMap.AddComponent<CharacterStatInfo>();
		_statUpgradeInfoMap.InitComponent();
		_goEnchantPlusStatMap = util.Find(base.gameObject, "Card_back/upgrade_txt/upgrade_txt_map");

		_goPivotCharacterLarge = util.Find(base.gameObject, "Card_back/panelCharacterLarge/pivot");
		_lblLevel = util.GetComponent<UILabel>(base.gameObject, "Card_back/panel/name_level/Lv/level");
		_lblName = util.GetComponent<UILabel>(base.gameObject, "Card_back/panel/name_level/Lv/name");
		_goChangeHidden = util.Find(base.gameObject, "Card_back/panel/name_level/Lv/ico_change_hidden");

		_goBtnEnchant = util.Find(base.gameObject, "enchant");
		_goBtnEnchantConfirm = util.Find(_goBtnEnchant, "btn_enchant_confirm");
		_goBtnEnchantFeedSelect = util.Find(_goBtnEnchant, "btn_enchant_feed_select");
		_goBtnEvolve = util.Find(base.gameObject, "btn_evolve");
		_texEnchantPriceIco = util.GetComponent<UITexture>(_goBtnEnchantConfirm, "price/ico");
		_lblEnchantPrice = util.GetComponent<UILabel>(_goBtnEnchantConfirm, "price/label");
		_texEnchantFeedSelectPriceIco = util.GetComponent<UITexture>(_goBtnEnchantFeedSelect, "price/ico");
		_lblEnchantFeedSelectPrice = util.GetComponent<UILabel>(_goBtnEnchantFeedSelect, "price/label");
		_texEvolvePriceIco = util.GetComponent<UITexture>(_goBtnEvolve, "price/ico");
		_lblEvolvePrice = util.GetComponent<UILabel>(_goBtnEvolve, "price/label");
		_goDiscountVip = util.Find(_goBtnEnchant, "DiscountVIP");
		_lblEnchantDiscountVipPercent = util.GetComponent<UILabel>(_goDiscountVip, "num");
		_texDiscountVipGrade = util.GetComponent<UITexture>(_goDiscountVip, "ico_vip");
		_goDiscountHottime = util.Find(_goBtnEnchant, "DiscountHottime");
		_lblEnchantDiscountHottimePercent = util.GetComponent<UILabel>(_goDiscountHottime, "sale/sale");
		_lblEnchantOriginalPrice = util.GetComponent<UILabel>(_goDiscountHottime, "original_price");
		_goBtnGacha = util.Find(base.gameObject, "btn_gacha");
		_goGachaNew = util.Find(base.gameObject, "btn_gacha/new");

		_goCharacterEnchantStat = util.Find(base.gameObject, "Card_back/panel/Character_Upgrade");
		_lblLevelEnchantTab = util.GetComponent<UILabel>(_goCharacterEnchantStat, "max_Lv/level");
		_lblMaxLevelEnchantTab = util.GetComponent<UILabel>(_goCharacterEnchantStat, "max_Lv/max_lv");
		_goEffectLevelUp = util.Find(_goCharacterEnchantStat, "PI_IMG_TXT_LEVELUP");

		_goBtnInfo = util.Find(base.gameObject, "Card_back/panel/star_info/btn_info");
		_goBuffStatInfo = util.Find(base.gameObject, "Card_back/panel/stat_info");
		_prgEnchantCur = util.GetComponent<UISlider>(_goCharacterEnchantStat, "progress/ProgressBarCur");
		_prgEnchantNext = util.GetComponent<UISlider>(_goCharacterEnchantStat, "progress/ProgressBarNext");
		// The spring is configured not to jump when the target drops below the current value, so
		// removing feed eases the bar back down instead of snapping it.
		_springVal = util.GetOrAddComponent<SpringVal>(_prgEnchantNext.gameObject);
		_springVal._ImmediatelyMoveIfTargetValLessThanCurVal = false;
		_springVal._MinDiff = 0.05f;
		_lblSliderVal = util.GetComponent<UILabel>(_goCharacterEnchantStat, "progress/ProgressBarCur/Label");
		_lblEnchantNextLevel = util.GetComponent<UILabel>(_goCharacterEnchantStat, "progress/up_level");
		_goSkipEnchantDirection = util.Find(_goBtnEnchant, "SkipEnchantDirection");

		_goCharSpecialAbilityRoot = util.Find(_goStarInfo, "new_char_event_skill");
		_tweenAlpha = util.GetComponent<TweenAlpha>(_goCharSpecialAbilityRoot);

		UIEventListener.Get(_goBtnInfo).onClick = OnButton_btn_info;
		UIEventListener.Get(_goBtnGacha).onClick = OnButton_btn_gacha;
		UIEventListener.Get(_goBtnEnchantConfirm).onClick = OnButton_btn_enchant_confirm;
		UIEventListener.Get(_goBtnEnchantFeedSelect).onClick = OnButton_btn_enchant_feed_select;
		UIEventListener.Get(_goBtnEvolve).onClick = OnButton_btn_evolve;
		// A click on the card body itself closes the stat panel opened by the info button.
		UIEventListener.Get(base.gameObject).onClick = OnButton_btn_character;
		UIEventListener.Get(_goBtnEnchantCancle).onClick = OnButton_btn_character_enchant_cancel;
		UIEventListener.Get(util.Find(_goCharacterEnchantStat, "progress/btn_character_auto_select")).onClick = OnButton_btn_character_auto_select;
		UIEventListener.Get(util.Find(_goSkipEnchantDirection, "btn")).onClick = OnButton_btn_skip_enchant;
		UIEventListener.Get(_goBtnSkill).onClick = OnButton_btn_info_skill;
	}

	/// <summary>
	/// Must be called once before Show or any other method, since every widget field is null until
	/// InitComponent runs.
	/// </summary>
	public void Initialize(GUIcharacter guiCharacter)
	{
		_guiCharacter = guiCharacter;
		InitComponent();
		_goStat.SetActive(false);
	}

	/// <summary>
	/// Hides every optional widget first and then enables only what the current state family needs,
	/// so a state change never leaves buttons visible from the previous one.
	/// </summary>
	public void Show()
	{
		_guiCharacter._GuiCharacterList.ClearExceptSeq();
		// The feed is cleared before SetActiveBtnEnchatFeedSelect runs below, so the feed-select
		// button always opens in its Disabled look.
		_dicEnchantFeed.Clear();
		for (int i = 0; i < _goEnchantPlusStats.Length; i++)
		{
			_goEnchantPlusStats[i].SetActive(false);
		}
		_goEnchantPlusStatMap.SetActive(false);
		base.gameObject.SetActive(true);
		_goEffectLevelUp.SetActive(false);
		_goStat.SetActive(false);
		_goStarInfo.SetActive(false);
		_goCharacterEnchantStat.SetActive(false);
		_goBtnInfo.SetActive(false);
		_goBtnEvolve.SetActive(false);
		SetActiveBtnEnchatFeedSelect(flag: false);
		_goBtnEnchantConfirm.SetActive(false);
		_goBtnEnchantCancle.SetActive(false);
		_goBtnGacha.SetActive(false);
		_goBtnEnchant.SetActive(false);
		// The EQUIP family shows the info, gacha and star widgets; every other family is an
		// enchant state and shows the enchant root, the cancel button and feed select.
		if (_guiCharacter.GetStateFamily() == GUIcharacter.State.EQUIP)
		{
			_goBtnInfo.SetActive(true);
			_goBtnGacha.SetActive(true);
			_goStarInfo.SetActive(true);
		}
		else
		{
			_goBtnEnchant.SetActive(true);
			_goBtnEnchantCancle.SetActive(true);
			SetActiveBtnEnchatFeedSelect(flag: true);
		}
		if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED || _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM)
		{
			_goCharacterEnchantStat.SetActive(true);
		}
		_guiCharacter._GuiCharacterList.LoadCharacterList();
		_guiCharacter._GuiCharacterList.Sort(true);
		RefreshFreeGachaNew();
	}

	/// <summary>
	/// Shows or hides the feed-select button. When it is shown, its look is Normal with at least
	/// one feed and Disabled with none; hiding leaves the button state as it was.
	/// </summary>
	private void SetActiveBtnEnchatFeedSelect(bool flag)
	{
		_goBtnEnchantFeedSelect.SetActive(flag);
		if (flag)
		{
			if (_dicEnchantFeed.Count > 0)
			{
				_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, instant: true);
			}
			else
			{
				_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, instant: true);
			}
		}
	}

	public void RefreshFreeGachaNew()
	{
		_goGachaNew.SetActive(util.IsAbleVipEnhanceFreeCharacter());
	}

	/// <summary>
	/// Re-syncs the buttons and price when returning to feed selection, without reloading the list
	/// or restarting the exp animation.
	/// </summary>
	public void BackToState_ENCHANT_SELECT_FEED()
	{
		RefreshBtns();
		RefreshEnchantPrice();
	}

	/// <summary>
	/// Also resets the spring to 0, so the next RefreshEnchant starts its animation from the new
	/// character's own exp instead of the previous character's value.
	/// </summary>
	public void SetCharacter(Character character, bool isEnchantResult = false)
	{
		_Character = character;
		_goStarInfo.SetActive(_Character != null);
		_springVal._CurVal = 0f;
		_springVal._TargetVal = 0f;
		if (character == null)
		{
			_curLevelForStatForecast = 0;
			SetEmpty();
			return;
		}
		// The forecast baseline starts at the real level, so the first forecast marks rows only
		// when the feed raises the level.
		_curLevelForStatForecast = _Character._level;
		SetInfo();
		SetStat(isEnchantResult);
		SetStar(_Character.grade);
		SetEnchantInfo();
		// SetCharacter is called from ProcesItemClick before the state moves to
		// ENCHANT_SELECT_FEED, so the TARGET case here is what opens the enchant panel for a newly
		// picked target.
		if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_TARGET || _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED)
		{
			_goCharacterEnchantStat.SetActive(value: true);
			if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED)
			{
				if (_dicEnchantFeed.Count > 0)
				{
					_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, instant: true);
				}
				else
				{
					_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, instant: true);
				}
			}
			RefreshEnchant();
		}
		// SetHiddenCard runs after SetStar, which has already set whether the skill button is
		// active, and fills in that button's children.
		SetHiddenCard();

	    util.ShowBuffStat(_goBuffStatInfo, _Character.iteminfo_char_ID, -1, true);
	}

	private void SetEnchantInfo()
	{
	}

	/// <summary>
	/// Clears the labels and destroys the large character model so no previous character stays
	/// visible.
	/// </summary>
	public void SetEmpty()
	{
		_lblName.text = string.Empty;
		_lblLevel.text = string.Empty;
		_lblEnchantPrice.text = "0";
		_lblEnchantFeedSelectPrice.text = "0";
		_lblEvolvePrice.text = "0";
		_goPivotCharacterLarge.transform.DestroyChildren();
		_goCharacterEnchantStat.SetActive(value: false);
		_goChangeHidden.SetActive(value: false);
	}

	/// <summary>
	/// The large model is created under the pivot each time, and the special-ability fade tween is
	/// restarted from full alpha.
	/// </summary>
	private void SetInfo()
	{
		_lblName.text = StringManager.Instance().GetString(_Character.charaterInfo.nameIndex);
		_lblLevel.text = _Character._level.ToString();
		GUICharacterLargePrefab.Create(_Character.iteminfo_char_ID, _goPivotCharacterLarge.transform, 7);
		if (_goCharSpecialAbilityRoot != null)
		{
			util.GetComponent<UIPanel>(_goCharSpecialAbilityRoot).alpha = 1f;
			_tweenAlpha.ResetToBeginning();
			_tweenAlpha.enabled = true;
		}
		SetCharSpecialAbilityInfo(_Character);
	}

	/// <summary>
	/// Looks up event ability data for this character's id, grade and level at the current UTC
	/// time. The root is hidden first and shown again only when the ability's goods item is found,
	/// so missing item data leaves it hidden.
	/// </summary>
	private void SetCharSpecialAbilityInfo(Character specialAbilityCharacter)
	{
		if (_goCharSpecialAbilityRoot != null)
		{
			CHAR_SPECIAL_ABILITY_DATA charSpecialAbilityData = DataManager.instance.GetCharSpecialAbilityData(specialAbilityCharacter.iteminfo_char_ID, (int)specialAbilityCharacter.grade, specialAbilityCharacter._level, TimeManager.GetCurrntUTCTime());
			if (charSpecialAbilityData != null)
			{
				_goCharSpecialAbilityRoot.SetActive(value: false);
				if (DataManager.instance.GetItemInfo(charSpecialAbilityData.goodsID, out ITEM_GOODS item))
				{
					_goCharSpecialAbilityRoot.SetActive(value: true);
					UILabel uiLabelTitle = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/title", false);
					if (uiLabelTitle != null)
					{
						uiLabelTitle.text = StringManager.Instance().GetString(item.name);
					}
					UILabel uiLabelDesc = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/sub", false);
					if (uiLabelDesc != null)
					{
						// Only the first rate entry is used, split on commas: "10" fills one
						// format slot and "10,20" fills two; any other count leaves the
						// description text unchanged.
						string[] rateValues = item.rate[0].Split(',');
						if (rateValues.Length == 1)
						{
							uiLabelDesc.text = string.Format(StringManager.Instance().GetString(item.desc), rateValues[0]);
						}
						else if (rateValues.Length == 2)
						{
							uiLabelDesc.text = string.Format(StringManager.Instance().GetString(item.desc), rateValues[0], rateValues[1]);
						}
					}
					// String-based Stop and Start keep one countdown running, because
					// StopCoroutine by name only stops coroutines that were started by name.
					StopCoroutine("CharSpecialAbilityRemainTime");
					StartCoroutine("CharSpecialAbilityRemainTime", charSpecialAbilityData.endTime);
				}
			}
			else
			{
				_goCharSpecialAbilityRoot.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Updates the remaining-time label every frame until the end time passes, then hides the
	/// ability root and ends.
	/// </summary>
	private IEnumerator CharSpecialAbilityRemainTime(long endTime)
	{
		UILabel uiLabelRemainTime = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/num", false);
		if (uiLabelRemainTime == null)
		{
			yield break;
		}
		while (true)
		{
			long remainTime = endTime - TimeManager.GetCurrntUTCTime();
			// At zero or below, the hour format is written once with the non-positive remainder
			// before the root is hidden.
			if (remainTime <= 0)
			{
				uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
				_goCharSpecialAbilityRoot.SetActive(value: false);
				yield break;
			}
			// Above 86400 the day-based text is used; at or below it the hours-minutes-seconds
			// text is used.
			if (remainTime > 86400)
			{
				uiLabelRemainTime.text = StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME");
			}
			else
			{
				uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
			}
			yield return null;
		}
	}

	/// <summary>
	/// Fills the upgrade panel with the stat values at the level the given exp would reach. Values
	/// are read at abilityValue[forecastLevel - 1], so the array is indexed by level starting at 1.
	/// Zero or negative values are skipped, and once six rows are used, further abilities
	/// (including a map ability) are skipped. For example, abilities ATK 10, DEF 0, MAP 5, HP 7 put
	/// ATK in row 0, skip DEF, send MAP to the map row, put HP in row 1 and hide rows 2 to 5.
	/// </summary>
	private void SetStatForecast(long exp)
	{
		int forecastLevel = Character.ExpToLevel(_Character.iteminfo_char_ID, _Character.grade, exp);
		int slotIndex = 0;
		List<CHARACTER_ABILITY> characterAbilityList = DataManager.instance.GetCharacterAbilityList(_Character.iteminfo_char_ID, (int)_Character.grade, _Character._level);
		bool hasMapStat = false;
		for (int i = 0; i < characterAbilityList.Count; i++)
		{
			int statValue = characterAbilityList[i].abilityValue[forecastLevel - 1];
			if (statValue <= 0 || slotIndex >= 6)
			{
				continue;
			}
			// Compared against the previous forecast rather than the real level. With level 5 and
			// a forecast of 7 the rows are marked, but a repeat call with the same exp compares 7
			// with 7 and clears the marks.
			bool isUpgraded = forecastLevel > _curLevelForStatForecast;
			// A map ability takes the dedicated map row and hides the last indexed row, and it
			// does not use up a slot index.
			if (characterAbilityList[i].abilityType == (int)Define.ABILITY_TYPE.ABILITY_LP_POINT_INCREASE_MAP)
			{
				_statUpgradeInfos[5]._go.SetActive(value: false);
				_statUpgradeInfoMap._go.SetActive(value: true);
				_statUpgradeInfoMap.SetValForecast(statValue, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), _goEnchantPlusStatMap, isUpgraded);
				hasMapStat = true;
				continue;
			}
			_statUpgradeInfos[slotIndex].transform.gameObject.SetActive(value: true);
			_statUpgradeInfos[slotIndex].SetValForecast(statValue, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), _goEnchantPlusStats[slotIndex], isUpgraded);
			slotIndex++;
		}
		// Stored after the loop so every row in this pass compares against the same previous
		// level.
		_curLevelForStatForecast = forecastLevel;
		for (int j = slotIndex; j < _statUpgradeInfos.Length; j++)
		{
			_statUpgradeInfos[j].transform.gameObject.SetActive(value: false);
		}
		// Exactly one of the last indexed row and the map row stays visible: the map row when a
		// map ability was found, otherwise the indexed row.
		if (hasMapStat)
		{
			_statUpgradeInfos[5]._go.SetActive(value: false);
		}
		else
		{
			_statUpgradeInfoMap._go.SetActive(value: false);
		}
	}

	/// <summary>
	/// Fills the current stat rows and the upgrade rows through Character.SetStatInfo;
	/// isEnchantResult is passed on unchanged.
	/// </summary>
	private void SetStat(bool isEnchantResult)
	{
		List<CHARACTER_ABILITY> characterAbilityList = DataManager.instance.GetCharacterAbilityList(_Character.iteminfo_char_ID, (int)_Character.grade, _Character._level);
		Character.SetStatInfo(characterAbilityList, _statInfos, _statInfoMap, _Character, isEnchantResult, _statUpgradeInfos, _statUpgradeInfoMap, _goEnchantPlusStats, _goEnchantPlusStatMap);
	}

	/// <summary>
	/// Sets up the star widget and high-grade frame from the character's grade, level and equipped
	/// hidden card. The skill button appears only in the EQUIP family and at grade 6 or above.
	/// </summary>
	private void SetStar(Define.CHARACTER_GRADE_TYPE charGradeType)
	{
		_itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)_Character.grade, _Character._hasSkill, _Character._isPlus);
		CharacterHighGradeFrame.ARG arg = new CharacterHighGradeFrame.ARG();
		arg.characterID = _Character.iteminfo_char_ID;
		arg.grade = _Character.grade;
		arg.level = _Character._level;
		arg.showEffect = true;
		arg.goBgSkill = _goBgSkill;
		arg.hiddenCardID = _Character.userItemCharacter.hidden_card;
		_highGrade.Initialize(arg);
		_goBtnSkill.SetActive(_guiCharacter.GetStateFamily() == GUIcharacter.State.EQUIP && CheckHiddenUnlockGrade(_Character));
	}

	/// <summary>
	/// Shows one of three looks on the skill button: an equipped hidden card (with the change icon
	/// on the name), the character's own skill card when it can use one, or the no-card
	/// placeholder.
	/// </summary>
	private void SetHiddenCard()
	{
		GameObject goNoHiddenCard = util.Find(_goBtnSkill, "no_hidden_card");
		GameObject goHiddenCard = util.Find(_goBtnSkill, "hidden_card");
		UITexture texSkillcardBg = util.GetComponent<UITexture>(util.Find(goHiddenCard, "skillcard_BG"));
		if (_Character.userItemCharacter.hidden_card > 0)
		{
			_goChangeHidden.SetActive(value: true);
			goNoHiddenCard.SetActive(value: false);
			goHiddenCard.SetActive(value: true);
			// A SkillCard is built from a USER_ITEM_SKILL with seq and limittime -1, and only its
			// sprite name is read here.
			SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL
			{
				iteminfo_skill_ID = _Character.userItemCharacter.hidden_card,
				seq = -1L,
				limittime = -1L
			});
			string fullTextureName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillCard.skillCardInfo.spriteName);
			UtilForNGUI.SetTexture2(texSkillcardBg, fullTextureName);
		}
		else
		{
			_goChangeHidden.SetActive(value: false);
			if (_Character._canUseSkill)
			{
				goNoHiddenCard.SetActive(value: false);
				goHiddenCard.SetActive(value: true);
				SkillCard skillCard2 = SkillCard.Create(new USER_ITEM_SKILL
				{
					iteminfo_skill_ID = _Character._skillID,
					seq = -1L,
					limittime = -1L
				});
				string fullTextureName2 = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillCard2.skillCardInfo.spriteName);
				UtilForNGUI.SetTexture2(texSkillcardBg, fullTextureName2);
			}
			else
			{
				goNoHiddenCard.SetActive(value: true);
				goHiddenCard.SetActive(value: false);
			}
		}
	}

	private bool CheckMaxLevel(Character character)
	{
		if (character._level != 20)
		{
			return false;
		}
		if (character.grade != Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True for grade enum values 6 and above; SetStar uses it to decide whether the skill button
	/// appears.
	/// </summary>
	private bool CheckHiddenUnlockGrade(Character character)
	{
		if ((int)character.grade >= 6)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Routes a list click by screen state: equip compares or informs, lock toggles, target
	/// selection picks the enchant target, and feed selection toggles a feed.
	/// </summary>
	private void ProcesItemClick(ITEM_character_small_list item)
	{
		if (_guiCharacter.GetState() == GUIcharacter.State.EQUIP)
		{
			_guiCharacter._GuiCharacterList._lastClickItem = item;
			// Characters that cannot be equipped show the item-get info popup; the currently
			// equipped one shows a toast; any other is compared with the card's character.
			if (item._Character.charaterInfo.equip_flag != (int)Define.Character.EQUIP_FLAG.ON)
			{
				util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, item._Character.charaterInfo.itemInfoID, (int)item._Character.grade, item._Character._level);
			}
			else if (item._Character.seq == GameGlobal.Instance().EquipInfo.character.seq)
			{
				PopupManager.ShowToastID("Equipped_Character_Alert");
			}
			else
			{
				ShowCompare(item._Character);
			}
		}
		else if (_guiCharacter.GetState() == GUIcharacter.State.EQUIP_LOCK)
		{
			// Sends the opposite of the current lock flag, so each click toggles the lock on the
			// server.
			NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_CHARACTER(item._Character.seq, !item._Character.isLock);
		}
		else if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_TARGET)
		{
			_guiCharacter._GuiCharacterList._lastClickItem = item;
			if (item._Character.charaterInfo.enchant_flag == 0)
			{
				PopupManager.ShowToastID("r_char_enchant_error1");
				return;
			}
			// At max grade and max level nothing can be gained, so the pick is refused.
			if (item._Character.grade >= Character.MaxGrade() && item._Character._level >= Character.MaxLevel(item._Character.grade))
			{
				PopupManager.ShowToastID("GOODS_SMELT_ERROR2");
				return;
			}
			bool isMaxLevel = item._Character._level >= Character.MaxLevel(item._Character.grade);
			// Also refused when the character is at max level and its grade has reached its own
			// enchant limit, since it can neither gain exp nor evolve.
			if (item._Character.charaterInfo.max_enchant <= (int)item._Character.grade && isMaxLevel)
			{
				PopupManager.ShowToastID("GOODS_SMELT_ERROR2");
				return;
			}
			// The target is removed from the list after being picked, so it cannot also be picked
			// as feed. The auto-select handler relies on this because it does not compare against
			// the target's seq.
			SetCharacter(item._Character, isEnchantResult: false);
			int listIndex = _guiCharacter._GuiCharacterList._LstCharacter.FindIndex((Character x) => x.seq == item._Character.seq);
			if (listIndex != -1)
			{
				_guiCharacter._GuiCharacterList.RemoveCharacter(listIndex);
			}
			_guiCharacter.SetState(GUIcharacter.State.ENCHANT_SELECT_FEED);
			// A max-level target is kept for evolving; RefreshBtns then shows the evolve button
			// instead of the feed buttons, so the feed prompt is hidden.
			if (isMaxLevel)
			{
				_guiCharacter._goEnchantFeedSelectMessage.SetActive(value: false);
			}
		}
		else if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED)
		{
			AddOrRemoveEnchantFeed(item._Character);
		}
	}

	public void OnItemClick(ITEM_character_small_list item)
	{
		ProcesItemClick(item);
	}

	/// <summary>
	/// Treated as a click only when a full-list small item is dropped on the large card; every
	/// other drag combination is ignored.
	/// </summary>
	public void OnItemDrop(GUIGodDragDropItem originItem, GUIGodDragDropItem targetItem)
	{
		if (targetItem._Type != GUIGodDragDropItem.Type.CHARACTER_LARGE)
		{
			return;
		}
		if (originItem._Type != GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL)
		{
			return;
		}
		ITEM_character_small_list originItem2 = originItem as ITEM_character_small_list;
		ProcesItemClick(originItem2);
	}

	private void ShowCompare(Character right)
	{
		_guiCharacter.ShowCompare(_Character, right);
	}

	/// <summary>
	/// Sums the feed exp the target would receive. When limit data exists for the target's grade,
	/// feed at or below materialGrade counts at expRate percent with integer division: exp 101 at
	/// rate 50 gives 5050 / 100 = 50. Higher-grade feed, or any feed when no limit data exists,
	/// counts in full.
	/// </summary>
	private long GetEnchantFeedExpSum()
	{
		long expSum = 0L;
		Dictionary<long, Character>.Enumerator feedEnumerator = _dicEnchantFeed.GetEnumerator();
		CHARACTER_EXP_LIMIT charLimitExpInfo = DataManager.instance.GetCharLimitExpInfo((int)_Character.grade);
		while (feedEnumerator.MoveNext())
		{
			if (charLimitExpInfo != null)
			{
				if ((int)feedEnumerator.Current.Value.grade <= charLimitExpInfo.materialGrade)
				{
					expSum += feedEnumerator.Current.Value._enchantExp * charLimitExpInfo.expRate / 100;
					continue;
				}
				expSum += feedEnumerator.Current.Value._enchantExp;
			}
			else
			{
				expSum += feedEnumerator.Current.Value._enchantExp;
			}
		}
		return expSum;
	}

	/// <summary>
	/// Raw feed price before any VIP or event discount; callers apply the discounts themselves.
	/// </summary>
	private long GetEnchantFeedPriceSum()
	{
		long priceSum = 0L;
		Dictionary<long, Character>.Enumerator feedEnumerator = _dicEnchantFeed.GetEnumerator();
		while (feedEnumerator.MoveNext())
		{
			priceSum += feedEnumerator.Current.Value._enchantPrice;
		}
		return priceSum;
	}

	/// <summary>
	/// Compares the exp the target already has plus the feed exp with the grade's max. It judges
	/// the current feed only, so the feed that crosses the max is still accepted: at max 1000, exp
	/// 900 and no feed, a 500-exp feed is added and only the next add is refused.
	/// </summary>
	private bool IsEnchantFeedFull()
	{
		long totalExp = _Character._exp + GetEnchantFeedExpSum();
		long maxExp = Character.MaxExp(_Character.iteminfo_char_ID, _Character.grade);
		return totalExp >= maxExp;
	}

	/// <summary>
	/// Toggles a character in or out of the feed. Removing is always allowed; adding is refused for
	/// the target itself, when the feed is already full, or for the equipped character. Every
	/// accepted change refreshes the enchant panel.
	/// </summary>
	public void AddOrRemoveEnchantFeed(Character character)
	{
		if (_Character.seq == character.seq)
		{
			MLog.LogError("Same seq with target:" + character.seq);
			return;
		}
		if (!_dicEnchantFeed.ContainsKey(character.seq))
		{
			if (IsEnchantFeedFull())
			{
				PopupManager.ShowToastID("GOODS_ENCHANT_SLOT_EXP_MAX");
				return;
			}
			if(character.seq == GameGlobal.Instance().EquipInfo.character.seq)
			{
				PopupManager.ShowToastID("r_char_enchnat_error2");
				return;
			}
			_dicEnchantFeed.Add(character.seq, character);
		}
		else
		{
			_dicEnchantFeed.Remove(character.seq);
		}
		RefreshEnchant();
	}

	/// <summary>
	/// The price label is blanked after RefreshEnchant, which overrides the text
	/// RefreshEnchantPrice just wrote.
	/// </summary>
	private void ClearEnchantFeed()
	{
		_dicEnchantFeed.Clear();
		RefreshEnchant();
		_lblEnchantPrice.text = string.Empty;
	}

	/// <summary>
	/// Evolve shows at max level; confirm shows only in the confirm state below max level; feed
	/// select shows outside the confirm state below max level, so the two enchant buttons never
	/// show together.
	/// </summary>
	private void RefreshBtns()
	{
		bool isMaxLevel = _Character._level >= Character.MaxLevel(_Character.grade);
        _goBtnGacha.SetActive(_guiCharacter.GetStateFamily() == GUIcharacter.State.EQUIP);
        _goBtnEvolve.SetActive(isMaxLevel);
		_goBtnEnchantConfirm.SetActive(_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM && !isMaxLevel);
		SetActiveBtnEnchatFeedSelect(_guiCharacter.GetState() != GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM && !isMaxLevel);
		if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED)
		{
			if (_dicEnchantFeed.Count > 0)
			{
				_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, instant: true);
			}
			else
			{
				_goBtnEnchantFeedSelect.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, instant: true);
			}
		}
	}

	/// <summary>
	/// At max level it shows fixed texts, hides both discount badges and the auto-select button.
	/// Otherwise it shows the discounted feed price, the badges and the original price. The
	/// currency icon is set in both cases.
	/// </summary>
	private void RefreshEnchantPrice()
	{
		bool isMaxLevel = _Character._level >= Character.MaxLevel(_Character.grade);
		bool isSelectingFeed = _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED || _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM;
		if (isMaxLevel)
		{
			_lblEnchantPrice.text = StringManager.Instance().GetString("s1657");
			_lblEnchantFeedSelectPrice.text = _lblEnchantPrice.text;
			_lblMaxLevelEnchantTab.text = StringManager.Instance().GetString("CHARACTER_ENCHANT_MAX2");
			_goDiscountVip.SetActive(value: false);
			_goDiscountHottime.SetActive(value: false);
			util.Find(_goCharacterEnchantStat, "progress/btn_character_auto_select").SetActive(value: false);
		}
		else
		{
			_lblMaxLevelEnchantTab.text = StringManager.Instance().GetSpecialString("CHARACTER_ENCHANT_MAX1", Character.MaxLevel(_Character.grade));
			int discountEnchant_character = GameGlobal.Instance().curUserVipInfo.discountEnchant_character;
			int sysBuffValue = GameGlobal.Instance().GetSystemBuffValue(Define.SYS_BUFF_EVENT.SYS_BUFF_CHARACTER_ENCHANT);
			// VIP and event discounts are subtracted as percentages: a sum of 10000 with a VIP
			// discount of 10 and an event discount of 20 gives 10000 × 70 × 0.01 = 7000, formatted
			// with "N0" and the game's culture.
			double pricePercent = (double)(100 - discountEnchant_character - sysBuffValue);
			_lblEnchantPrice.text = (((double)GetEnchantFeedPriceSum() * pricePercent * 0.01).ToString("N0", ResourceManager.GetCultureInfo()));
			_lblEnchantFeedSelectPrice.text = _lblEnchantPrice.text;
		    UtilForNGUI.SetTexture2(_texDiscountVipGrade, StringManager.Instance().GetTextureNameVIP(-1));
            // The badges appear only while feed is being chosen or confirmed and only for a
            // positive discount.
            _goDiscountVip.SetActive(isSelectingFeed && discountEnchant_character > 0);
			_lblEnchantDiscountVipPercent.text = $"{discountEnchant_character}%";
			_goDiscountHottime.SetActive(isSelectingFeed && sysBuffValue > 0);
			_lblEnchantDiscountHottimePercent.text = $"{sysBuffValue}%";
			_lblEnchantOriginalPrice.text = GetEnchantFeedPriceSum().ToString();
			util.Find(_goCharacterEnchantStat, "progress/btn_character_auto_select").SetActive(value: true);
			_guiCharacter._goEnchantFeedSelectMessage.SetActive(value: true);
		}
		string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType(Character._enchantPriceType, 0);
		UtilForNGUI.SetTexture2(_texEnchantPriceIco, textureNameFromItemType);
		UtilForNGUI.SetTexture2(_texEnchantFeedSelectPriceIco, textureNameFromItemType);
	}

	/// <summary>
	/// Central refresh after any change to the feed or target: list order, buttons, prices, evolve
	/// price, next-level text, both sliders and the stat forecast.
	/// </summary>
	private void RefreshEnchant()
	{
		_lblLevelEnchantTab.text = _Character._level.ToString();
		if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM)
		{
			_guiCharacter._GuiCharacterList.RefreshEnchantConfirm();
		}
		else
		{
			_guiCharacter._GuiCharacterList.Sort(false);
		}
		RefreshBtns();
		RefreshEnchantPrice();
		_lblEvolvePrice.text = _Character._evolvePrice.ToString("N0", ResourceManager.GetCultureInfo());
		string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType(_Character._evolvePriceType, 0);
		UtilForNGUI.SetTexture2(_texEvolvePriceIco, textureNameFromItemType);
		if (_Character != null)
		{
			long exp = _Character._exp;
			int curLevel = _Character._level;
			long totalExp = exp + GetEnchantFeedExpSum();
			// nextLevel is the level reached from base feed exp. bonusNextLevel adds the bonus rate from
			// enchantRate[2] to the feed exp, and when it differs the label shows a range of both
			// levels.
			int nextLevel = Character.ExpToLevel(_Character.iteminfo_char_ID, _Character.grade, totalExp);
			int value = DataManager.instance._characterdataInfo.enchantRate[2].value;
			double bonusRate = (double)value * 0.01;
			// Example: exp 100, feed 400 and a rate value of 50 give 100 + 400 + 200 = 700,
			// compared with 500 without the bonus; only when the two exp totals fall in different
			// levels does the label show a range.
			long bonusTotalExp = exp + GetEnchantFeedExpSum() + (long)((double)GetEnchantFeedExpSum() * bonusRate);
			int bonusNextLevel = Character.ExpToLevel(_Character.iteminfo_char_ID, _Character.grade, bonusTotalExp);
			if (bonusNextLevel == nextLevel)
			{
				_lblEnchantNextLevel.text = StringManager.Instance().GetSpecialString("GOODS_ENCHANT_LEVEL_NEXT", nextLevel);
			}
			else
			{
				_lblEnchantNextLevel.text = StringManager.Instance().GetSpecialString("GOODS_ENCHANT_LEVEL_NEXT2", nextLevel, bonusNextLevel);
			}
			long levelMinExp = Character.LevelToExpMin(_Character.iteminfo_char_ID, _Character.grade, curLevel);
			long levelMaxExp = Character.LevelToExpMax(_Character.iteminfo_char_ID, _Character.grade, curLevel);
			long levelExpRange = levelMaxExp - levelMinExp;
			// The current bar shows progress inside the current level only when the feed does not
			// level up: min 100, max 300 and exp 150 give 0.25. At max level, or when the feed
			// crosses a level, it is 0 and only the next bar shows progress.
			if (curLevel == nextLevel)
			{
				if (curLevel == Character.MaxLevel(_Character.grade))
				{
					_prgEnchantCur.value = 0f;
				}
				else
				{
					_prgEnchantCur.value = (float)((double)(exp - levelMinExp) / (double)levelExpRange);
				}
			}
			else
			{
				_prgEnchantCur.value = 0f;
			}
			// If an animation is already under way, it continues from its present value so that
			// adding or removing feed glides from where the bar is.
			float startExp = _springVal._CurVal;
			if (startExp == 0f)
			{
				startExp = _Character._exp;
			}
			float targetExp = _Character._exp + GetEnchantFeedExpSum();
			StopCoroutine("CoForecastExp");
			// StartCoroutine runs the coroutine body up to its first yield immediately, so
			// CoForecastExp reads the progress flag before the next line clears it.
			StartCoroutine("CoForecastExp", new KeyValuePair<float, float>(startExp, targetExp));
			_isEnchantDirectionProgressState = false;
			// The stat forecast uses the base total without the bonus rate.
			SetStatForecast(totalExp);
		}
	}

	/// <summary>
	/// Drives one slider from the spring's exp value each frame until that value equals the target.
	/// The loop only reads _CurVal and never changes it. In the result replay the current bar is
	/// driven with the final speeds and the value jumps to the start exp; in preview mode the next
	/// bar is driven and the value resets only when it is 0.
	/// </summary>
	private IEnumerator CoForecastExp(KeyValuePair<float, float> kv)
	{
		if (_isEnchantDirectionProgressState)
		{
			_springVal._MaxDiff = _guiCharacter._kv.AsFloat("enchant_slider_max_speed_final");
			_springVal._Strength = _guiCharacter._kv.AsFloat("enchant_slider_accel_final");
			_springVal._CurVal = kv.Key;
		}
		else
		{
			_springVal._MaxDiff = _guiCharacter._kv.AsFloat("enchant_slider_max_speed");
			_springVal._Strength = _guiCharacter._kv.AsFloat("enchant_slider_accel");
			if (_springVal._CurVal == 0f)
			{
				_springVal._CurVal = kv.Key;
			}
		}
		_springVal._TargetVal = kv.Value;
		int maxLevel = Character.MaxLevel(_Character.grade);
		while (true)
		{
			if (_Character == null)
			{
				yield break;
			}
			// The bar fraction is measured inside whatever level the animated exp has reached, so
			// it wraps at each level boundary: level range 100 to 300 and a value of 200 give 0.5
			// and "50%".
			int curPrgbarLevel = Character.ExpToLevel(_Character.iteminfo_char_ID, _Character.grade, (long)_springVal._CurVal);
			float curPrgbarMinExp = Character.LevelToExpMin(_Character.iteminfo_char_ID, _Character.grade, curPrgbarLevel);
			float curPrgbarMaxExp = Character.LevelToExpMax(_Character.iteminfo_char_ID, _Character.grade, curPrgbarLevel);
			float amount = curPrgbarMaxExp - curPrgbarMinExp;
			float curVal = _springVal._CurVal - curPrgbarMinExp;
			if (_isEnchantDirectionProgressState)
			{
				if (curPrgbarLevel >= maxLevel)
				{
					_prgEnchantNext.value = 0f;
					_lblSliderVal.text = StringManager.Instance().GetString("gauge_max");
				}
				else
				{
					_prgEnchantCur.value = curVal / amount;
					_lblSliderVal.text = $"{(int)(_prgEnchantCur.value * 100f)}%";
				}
			}
			else if (curPrgbarLevel >= maxLevel)
			{
				_prgEnchantNext.value = 0f;
				_lblSliderVal.text = StringManager.Instance().GetString("gauge_max");
			}
			else
			{
				_prgEnchantNext.value = curVal / amount;
				_lblSliderVal.text = $"{(int)(_prgEnchantNext.value * 100f)}%";
			}
			// Exact equality ends the loop, so it depends on the spring settling precisely on
			// _TargetVal; it also ends if the character is cleared.
			if (_springVal._CurVal == _springVal._TargetVal)
			{
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Refuses without a target or feed, or when the target has reached its grade's level limit in
	/// _charEnchantInfoList, which is indexed by grade. The toast depends on whether the grade is
	/// the last entry in that list. The wallet check uses the feed sum reduced by the VIP percent
	/// only: 10000 with 10 gives 9000.
	/// </summary>
	private bool ProcessCanEnchant()
	{
		if (_Character == null)
		{
			return false;
		}
		if (_dicEnchantFeed.Count == 0)
		{
			return false;
		}
		CHARACTER_ENCHANT_INFO cHARACTER_ENCHANT_INFO = DataManager.instance._charEnchantInfoList[(int)_Character.grade];
		if (cHARACTER_ENCHANT_INFO.limitLevel <= _Character._level)
		{
			if ((int)_Character.grade >= DataManager.instance._charEnchantInfoList.Count - 1)
			{
				PopupManager.ShowToastID("r_maxlevel_error1");
			}
			else
			{
				PopupManager.ShowToastID("r_maxlevel_error2");
			}
			return false;
		}
		int discountEnchant_character = GameGlobal.Instance().curUserVipInfo.discountEnchant_character;
		double value = (double)GetEnchantFeedPriceSum() * (100 - discountEnchant_character) * 0.01;
		if (!util.CheckWallet(Character._enchantPriceType, (long)value))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The result is shown only when the smelted character's seq is already in the inventory.
	/// </summary>
	public void OnReceive_GC_SMELT_CHARACTER(P_GC_SMELT_CHARACTER packet)
	{
		if (GameGlobal.Instance().Inventory._characterList.ContainsKey(packet.userItemInfo.seq))
		{
			StartCoroutine(CoSmeltDirection(packet));
		}
	}

	/// <summary>
	/// Blocks UI input while an open evolve popup plays its 4.5-second effect, then shows the
	/// result as a single-character gacha result marked as an evolve. Input is turned back on
	/// before the character lookup, so the error path also leaves input enabled.
	/// </summary>
	private IEnumerator CoSmeltDirection(P_GC_SMELT_CHARACTER packet)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);

		POPUP_character_evolve_confirm popupEvolveConfirm = GUIManager.Instance.GetPopupRoot<POPUP_character_evolve_confirm>();
		if(popupEvolveConfirm != null)
		{
			popupEvolveConfirm.ShowDirection();
			yield return new WaitForSeconds(4.5f);
			popupEvolveConfirm.Close();
		}

		GameGlobal.Instance().SetActiveUICameraInput(true);
		POPUP_common_gacha_result.ARG arg = default(POPUP_common_gacha_result.ARG);
		Character character = GameGlobal.Instance().Inventory.GetCharacter(packet.userItemInfo.seq);
		if (character == null)
		{
			MLog.LogError("Invalid evolveCardSeq : " + packet.userItemInfo.seq);
		}
		else
		{
			List<Character> resultCharacters = new List<Character>();
			resultCharacters.Add(character);
			arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;
			arg._isEvolve = true;
			arg._MovieName = string.Empty;
			arg._lstCharacter = resultCharacters;
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT;
			popupInfo.arg = arg;
			GameGlobal.Instance().SetActiveUICameraInput(true);
			PopupManager.ShowPopupEx(popupInfo);
			// The feed is cleared and the list's feed-select handler is invoked before the card is
			// reset, so the list leaves confirm mode before it is reloaded.
			ClearEnchantFeed();
			_guiCharacter._GuiCharacterList.OnButton_btn_enchat_feed_select(null);
			_curLevelForStatForecast = character._level;
			SetCharacter(character, isEnchantResult: true);
			// Reloading the list brings the evolved target back into it, so it is removed again to
			// keep it from being offered as feed.
			_guiCharacter._GuiCharacterList.LoadCharacterList();
			int listIndex = _guiCharacter._GuiCharacterList._LstCharacter.FindIndex((Character x) => x.seq == character.seq);
			if (listIndex != -1)
			{
				_guiCharacter._GuiCharacterList.RemoveCharacter(listIndex);
			}
			_guiCharacter._GuiCharacterList.RefreshCharacterNoMove();
			_guiCharacter.ShowCharacterTitleGainPopup();
		}
	}

	/// <summary>
	/// Same flow as the other smelt reply, with its own packet type.
	/// </summary>
	public void OnReceive_GC_SMELT_CHARACTER_MATERIAL(P_GC_SMELT_CHARACTER_MATERIAL packet)
	{
		if (GameGlobal.Instance().Inventory._characterList.ContainsKey(packet.userItemInfo.seq))
		{
			StartCoroutine(CoSmeltDirection(packet));
		}
	}

	/// <summary>
	/// Mirrors the other CoSmeltDirection step for step, except that _isEvolve is not set and keeps
	/// the default value of the argument struct.
	/// </summary>
	private IEnumerator CoSmeltDirection(P_GC_SMELT_CHARACTER_MATERIAL packet)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);

		POPUP_character_evolve_confirm popupEvolveConfirm = GUIManager.Instance.GetPopupRoot<POPUP_character_evolve_confirm>();
		if(popupEvolveConfirm != null)
		{
			popupEvolveConfirm.ShowDirection();
			yield return new WaitForSeconds(4.5f);
			popupEvolveConfirm.Close();
		}

		GameGlobal.Instance().SetActiveUICameraInput(true);
		POPUP_common_gacha_result.ARG arg = default(POPUP_common_gacha_result.ARG);
		Character character = GameGlobal.Instance().Inventory.GetCharacter(packet.userItemInfo.seq);
		if (character == null)
		{
			MLog.LogError("Invalid evolveCardSeq : " + packet.userItemInfo.seq);
		}
		else
		{
			List<Character> resultCharacters = new List<Character>();
			resultCharacters.Add(character);
			arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;
			arg._MovieName = string.Empty;
			arg._lstCharacter = resultCharacters;
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT;
			popupInfo.arg = arg;
			GameGlobal.Instance().SetActiveUICameraInput(true);
			PopupManager.ShowPopupEx(popupInfo);
			ClearEnchantFeed();
			_guiCharacter._GuiCharacterList.OnButton_btn_enchat_feed_select(null);
			_curLevelForStatForecast = character._level;
			SetCharacter(character, isEnchantResult: true);
			_guiCharacter._GuiCharacterList.LoadCharacterList();
			int listIndex = _guiCharacter._GuiCharacterList._LstCharacter.FindIndex((Character x) => x.seq == character.seq);
			if (listIndex != -1)
			{
				_guiCharacter._GuiCharacterList.RemoveCharacter(listIndex);
			}
			_guiCharacter._GuiCharacterList.RefreshCharacterNoMove();
			_guiCharacter.ShowCharacterTitleGainPopup();
		}
	}

	/// <summary>
	/// Restarted by name so that a new reply replaces any direction still running, and the skip
	/// handler can stop it by the same name.
	/// </summary>
	public void OnReceive_GC_ENCHANT_CHARACTER(P_GC_ENCHANT_CHARACTER packet)
	{
		if (GameGlobal.Instance().Inventory._characterList.ContainsKey(packet.userItemInfo.seq))
		{
			StopCoroutine("CoEnchantDirection");
			StartCoroutine("CoEnchantDirection", packet);
		}
	}

	public void OnReceive_GC_UNLOCK_HIDDEN_CARD(P_GC_UNLOCK_CHARACTER_HIDDEN_CARD packet)
	{
    }

    /// <summary>
    /// Plays the enchant result in stages: the list's enchant effect, during which skip is not yet
    /// allowed, then a 0.5-second cross-fade from the next bar to the current bar, then a replay of
    /// the exp bar from the pre-request exp to the server's exp. It ends by handing over to
    /// CoEnchantDirectionFinal.
    /// </summary>
    private IEnumerator CoEnchantDirection(P_GC_ENCHANT_CHARACTER packet)
	{
		BackButtonController.instance.Wait = true;
		_packetEnchantCharacter = packet;
		_canSkipEnchanDirection = false;
		_goSkipEnchantDirection.SetActive(value: true);
		yield return StartCoroutine(_guiCharacter._GuiCharacterList.CoShowEnchantEffect());
		_canSkipEnchanDirection = true;
		_enchantDirectionStartTime = Time.realtimeSinceStartup;
		_guiCharacter.SetActiveEnchantEffect((Define.CHARACTER_ENCHANT_TYPE)packet.enchantType, true);
		_prgEnchantCur.gameObject.SetActive(value: true);
		GameObject goPrgEnchantCurForeground = util.Find(_prgEnchantCur.gameObject, "Foreground");
		GameObject goPrgEnchantNextForeground = util.Find(_prgEnchantNext.gameObject, "Foreground");
		goPrgEnchantCurForeground.GetComponent<UISprite>().alpha = 0f;
		TweenAlpha twCur = util.GetOrAddComponent<TweenAlpha>(goPrgEnchantCurForeground);
		twCur.duration = 0.5f;
		twCur.style = UITweener.Style.Once;
		twCur.from = 0f;
		twCur.to = 1f;
		twCur.ResetToBeginning();
		twCur.enabled = true;
		TweenAlpha twNext = util.GetOrAddComponent<TweenAlpha>(goPrgEnchantNextForeground);
		twNext.duration = 0.5f;
		twNext.style = UITweener.Style.Once;
		twNext.from = 1f;
		twNext.to = 0f;
		twNext.ResetToBeginning();
		twNext.enabled = true;
		// After the fixed wait, the loop keeps going until the tween turns itself off, since it
		// runs in Once style.
		yield return new WaitForSeconds(0.5f);
		while (twNext.enabled)
		{
			yield return null;
		}
		// Set before CoForecastExp starts, so that coroutine picks the final speeds and snaps its
		// start value to _prevEnchantExp.
		_isEnchantDirectionProgressState = true;
		float curVal = _prevEnchantExp;
		float targetVal = packet.userItemInfo.exp;
		SoundManager.instance.PlayEffectLoopSound("FX_Goods_BuildUp");
		StopCoroutine("CoForecastExp");
		yield return StartCoroutine("CoForecastExp", new KeyValuePair<float, float>(curVal, targetVal));
		SoundManager.instance.StopEffectLoopSound("FX_Goods_BuildUp");
		_isEnchantDirectionProgressState = false;
		twNext.value = 1f;
		twCur.value = 1f;
		_prgEnchantNext.value = 0f;
		StartCoroutine("CoEnchantDirectionFinal", false);
	}

    /// <summary>
    /// Finishes the enchant result after a normal end or a skip. With bySkip it forces the tweens,
    /// the bar and the looping sound to their end state. It updates the card and list from the
    /// inventory, holds the effect until 1.5 seconds have passed since it began, and then checks
    /// whether the target is fully enchanted.
    /// </summary>
    private IEnumerator CoEnchantDirectionFinal(bool bySkip)
    {
        BackButtonController.instance.Wait = true;
        GameGlobal.Instance().SetActiveUICameraInput(false);
        _isEnchantDirectionProgressState = false;
        _canSkipEnchanDirection = false;
        _goSkipEnchantDirection.SetActive(value: false);
        // Read from the field rather than passed in, since the skip path starts this coroutine
        // without the packet.
        P_GC_ENCHANT_CHARACTER packet = _packetEnchantCharacter;
        if (bySkip)
        {
            GameObject goPrgEnchantCurForeground = util.Find(_prgEnchantCur.gameObject, "Foreground");
            GameObject goPrgEnchantNextForeground = util.Find(_prgEnchantNext.gameObject, "Foreground");
            TweenAlpha tweenCurForeground = util.GetOrAddComponent<TweenAlpha>(goPrgEnchantCurForeground);
            TweenAlpha tweenNextForeground = util.GetOrAddComponent<TweenAlpha>(goPrgEnchantNextForeground);
            tweenCurForeground.enabled = false;
            tweenNextForeground.enabled = false;
            tweenCurForeground.value = 1f;
            tweenNextForeground.value = 1f;
            _prgEnchantNext.value = 0f;
            SoundManager.instance.StopEffectLoopSound("FX_Goods_BuildUp");
            _isEnchantDirectionProgressState = false;
        }
        int prevLevel = Character.ExpToLevel(packet.userItemInfo.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)packet.userItemInfo.grade, _prevEnchantExp);
        int curLevel = Character.ExpToLevel(packet.userItemInfo.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)packet.userItemInfo.grade, packet.userItemInfo.exp);
        // The level-up effect is turned off and on again so it restarts even if it is still active
        // from before.
        if (prevLevel != curLevel)
        {
            _goEffectLevelUp.SetActive(value: false);
            _goEffectLevelUp.SetActive(value: true);
        }

        // The dictionary indexer throws if the seq is missing; OnReceive_GC_ENCHANT_CHARACTER only
        // starts the direction when the seq is in the inventory.
        Character character = GameGlobal.Instance().Inventory._characterList[packet.userItemInfo.seq];
        SetCharacter(character, isEnchantResult: true);
        ClearEnchantFeed();
        _guiCharacter._GuiCharacterList.LoadCharacterList();
        int listIndex = _guiCharacter._GuiCharacterList._LstCharacter.FindIndex((Character x) => x.seq == character.seq);
        if (listIndex != -1)
        {
            _guiCharacter._GuiCharacterList.RemoveCharacter(listIndex);
        }
        _guiCharacter._GuiCharacterList.RefreshCharacterNoMove();
        _guiCharacter._GuiCharacterList.OnButton_btn_enchat_feed_select(null);
        float elapsed = Time.realtimeSinceStartup - _enchantDirectionStartTime;
        // Example: if 0.4 seconds passed since the effect started, the wait is 1.1 seconds; after
        // 1.5 seconds or more there is no wait.
        if (1.5f - elapsed > 0f)
        {
            yield return new WaitForSeconds(1.5f - elapsed);
        }
        GameGlobal.Instance().SetActiveUICameraInput(true);
        _guiCharacter.SetActiveEnchantEffect((Define.CHARACTER_ENCHANT_TYPE)packet.enchantType, false);
        _goEffectLevelUp.SetActive(value: false);
        // A target at its enchant grade limit and max level cannot go further. Without a skill,
        // with that hidden card already owned, or with a negative skill id, it returns to target
        // selection; otherwise it asks the server to unlock the hidden card.
        if ((int)_Character.grade >= _Character.charaterInfo.max_enchant && _Character._level >= Character.MaxLevel(_Character.grade))
        {
            if (!_Character._hasSkill || GameGlobal.Instance().Inventory._hiddenCardList.Find((USER_HIDDEN_CARD x) => x.hiddenCardID == _Character._skillID) != null || _Character._skillID < 0)
            {
                PopupManager.ShowToastID("GOODS_SMELT_ERROR2");
                _guiCharacter.SetState(GUIcharacter.State.ENCHANT_SELECT_TARGET);
            }
            else
            {
                _guiCharacter._isUnlockHidden = true;
                NetworkProcess.Instance().Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(_Character.seq, _Character._skillID);
            }
        }
        _guiCharacter.ShowCharacterTitleGainPopup();
        _packetEnchantCharacter = null;
    }

	/// <summary>
	/// Restarted by name so that repeated replies do not overlap the 2-second effect.
	/// </summary>
	public void OnReceive_GC_EQUIP_CHARACTER_HIDDEN_CARD()
	{
		StopCoroutine("CoHiddenCardChange");
		StartCoroutine("CoHiddenCardChange");
	}

	/// <summary>
	/// Refreshes the card and list first, then blocks input while the hidden-card effect plays for
	/// 2 seconds, then shows a message naming the star text, the character and the equipped hidden
	/// card, or the character's own skill card when none is equipped.
	/// </summary>
	private IEnumerator CoHiddenCardChange()
	{
		SetHiddenCard();
		SetStar(_Character.grade);
		_guiCharacter._GuiCharacterList.RefreshCharacterList();
		GameObject goEffHiddenCard = util.Find(_goBtnSkill, "hidden_card/eff_hiddencard");
		GameGlobal.Instance().SetActiveUICameraInput(false);
		goEffHiddenCard.SetActive(value: true);
		yield return new WaitForSeconds(2f);
		goEffHiddenCard.SetActive(value: false);
		string starStr = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)_Character.grade, false);
		string skillCardName = string.Empty;
		if (_Character.userItemCharacter.hidden_card > 0)
		{
			skillCardName = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _Character.userItemCharacter.hidden_card);
		}
		else
		{
			skillCardName = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _Character._skillID);
		}
		string characterName = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, _Character.charaterInfo.itemInfoID);
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OK,
			message = string.Format(StringManager.Instance().GetString("_s_hidden_card_change2"), starStr, characterName, skillCardName)
		});
		GameGlobal.Instance().SetActiveUICameraInput(true);
	}

	/// <summary>
	/// Only the EQUIP family has a stat panel; in enchant states this does nothing.
	/// </summary>
	public void ShowStat()
	{
		if (_guiCharacter.GetStateFamily() == GUIcharacter.State.EQUIP)
		{
			_goStat.SetActive(value: true);
			SetStat(isEnchantResult: false);
		}
	}

	/// <summary>
	/// Toggles the stat panel, refilling the stats each time it opens.
	/// </summary>
	private void OnButton_btn_info(GameObject goBtn)
	{
		if (!_goStat.activeSelf)
		{
			ShowStat();
		}
		else
		{
			_goStat.SetActive(value: false);
		}
	}

	private void OnButton_btn_gacha(GameObject goBtn)
	{
		ShowCharacterBuyPopup(isPremium: true);
	}

	public void ShowCharacterBuyPopup(bool isPremium)
	{
		_guiCharacter.OnButtonGacha(isPremium);
	}

	/// <summary>
	/// Moves to the confirm step only when at least one feed is chosen; otherwise the click does
	/// nothing, matching the Disabled look.
	/// </summary>
	private void OnButton_btn_enchant_feed_select(GameObject goBtn)
	{
		if (_dicEnchantFeed.Count != 0)
		{
			_guiCharacter.SetState(GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM);
			SetActiveBtnEnchatFeedSelect(flag: false);
			_goBtnEnchantConfirm.SetActive(value: true);
			_guiCharacter._GuiCharacterList.Show();
			_guiCharacter._GuiCharacterList.RefreshEnchantConfirm();
		}
	}

	/// <summary>
	/// Ignored during a tutorial. If any feed has more than three stars, a list popup asks for
	/// confirmation and calls ProcessEnchant on OK; otherwise the enchant request goes out at once.
	/// </summary>
	private void OnButton_btn_enchant_confirm(GameObject goBtn)
	{
        if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
        {
            return;
        }

		bool hasHighStarFeed = false;
		Dictionary<long, Character>.Enumerator feedEnumerator = _dicEnchantFeed.GetEnumerator();
		while (feedEnumerator.MoveNext())
		{
			if (feedEnumerator.Current.Value._star > 3)
			{
				hasHighStarFeed = true;
				break;
			}
		}
		if (hasHighStarFeed)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.CHARACTER_ENCHANT_LIST,
				arg = this,
				okAction = ProcessEnchant
			});
		}
		else
		{
			ProcessEnchant();
		}
	}

	/// <summary>
	/// The target's exp is captured before sending so that the result animation and the level-up
	/// check have a starting point.
	/// </summary>
	private void ProcessEnchant()
	{
		if (ProcessCanEnchant())
		{
			long[] feedSeqs = new long[_dicEnchantFeed.Count];
			_dicEnchantFeed.Keys.CopyTo(feedSeqs, 0);
			_prevEnchantExp = _Character.userItemCharacter.exp;
			NetworkProcess.Instance().Send_CG_ENCHANT_CHARACTER(_Character.seq, feedSeqs);
		}
	}

	/// <summary>
	/// Opens the evolve confirmation for the card's character; its result comes back through the
	/// smelt replies.
	/// </summary>
	private void OnButton_btn_evolve(GameObject goBtn)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.CHARACTER_EVOLVE_CONFIRM,
			arg = _Character
		});
	}

	private void OnButton_btn_character(GameObject goBtn)
	{
		_goStat.SetActive(value: false);
	}

	/// <summary>
	/// Puts the target back in the list, empties the feed and returns to target selection.
	/// SetCharacter(null) then clears the card.
	/// </summary>
	private void OnButton_btn_character_enchant_cancel(GameObject go)
	{
		_guiCharacter._GuiCharacterList.AddCharacter(_Character);
		_dicEnchantFeed.Clear();
		_guiCharacter.SetState(GUIcharacter.State.ENCHANT_SELECT_TARGET);
		SetCharacter(null, isEnchantResult: false);
	}

	/// <summary>
	/// Walks the list in its current order and adds characters with at most three stars, no exp,
	/// that are not already chosen and not equipped. Fullness is checked before each add, so the
	/// last added character can push the total past the max.
	/// </summary>
	private void OnButton_btn_character_auto_select(GameObject go)
	{
		for (int i = 0; i < _guiCharacter._GuiCharacterList._LstCharacter.Count; i++)
		{
			if (IsEnchantFeedFull())
			{
				break;
			}
			Character character = _guiCharacter._GuiCharacterList._LstCharacter[i];
			if (!_dicEnchantFeed.ContainsKey(character.seq) && character._star <= 3 && character._exp <= 0 && character.seq != GameGlobal.Instance().EquipInfo.character.seq)
			{
				_dicEnchantFeed.Add(character.seq, character);
			}
		}
		RefreshEnchant();
	}

	/// <summary>
	/// Skipping stops the named direction coroutine and finishes it at once through the bySkip
	/// path; clicks before the list effect has ended are ignored.
	/// </summary>
	private void OnButton_btn_skip_enchant(GameObject go)
	{
		MLog.Log("OnButton_btn_skip_enchant");
		if (_canSkipEnchanDirection)
		{
			StopCoroutine("CoEnchantDirection");
            StartCoroutine("CoEnchantDirectionFinal", true);
        }
	}

	private void OnButton_btn_info_skill(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.CHARACTER_HIDDEN_CARD
		});
	}
}
