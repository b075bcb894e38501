/*
 * Shows one dice type as a selectable card with its name, image, enchant stars, dust progress,
 * timed reward state and equip buttons. Awake caches child widgets by fixed hierarchy paths.
 * Initialize stores the owning GUIdice and the dice's item info id, then Refresh reads the static
 * dice definition and the user's inventory entry and drives every section from them. The equip
 * buttons send requests for the slot held in GUIdice.EquipSelectState, and the two popup buttons
 * open popups keyed by the same item info id. While a timed reward is charging, a coroutine
 * recomputes the remaining seconds each second and switches the card to the ON state at zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ITEM_dice_item : MonoBehaviour
{
	#region Member
	/// <summary>
	/// Static definition for this dice, re-read from DataManager's map in every Refresh using
	/// _itemInfoID_Dice.
	/// </summary>
	public ITEM_DICE _itemDice;
	/// <summary>
	/// The user's inventory entry for this dice; Refresh and the click handlers check it for null.
	/// </summary>
	public USER_ITEM_DICE _userItemDice;
    /// <summary>
    /// Mirrors the active state of the info panel; SetInfoPanel is the only writer.
    /// </summary>
    bool _isInfo;
	GUIdice _guiDice;
	/// <summary>
	/// Handle to the running countdown. SetTimeRewardActive stops it before it may start another,
	/// so at most one countdown runs per card.
	/// </summary>
	Coroutine _timeRewardCoroutine;
	/// <summary>
	/// Set only in Initialize and used as the key for every data, inventory and popup lookup on
	/// this card.
	/// </summary>
	public int _itemInfoID_Dice { get; private set; }
	#endregion

	#region UI MEMBER
	// General
	GameObject _goInfo;
	UILabel _lblDiceDesc;
	GameObject _goFrameSelected;
	UILabel _lblTitleLabel;
	GameObject _goTagVip;

	// Contents 
	GameObject _goUnuseDice;
	UITexture _txtrUnuseDiceImg;
	GameObject _goUseDice;
	UITexture _txtrUseDiceImg;

    // Stars
    UIGrid _gridStar;
    /// <summary>
    /// One texture per star slot, filled in InitComponent from children named 01 to 06.
    /// </summary>
    UITexture[] _txtrStar = new UITexture[6];
    TextureGuider _textureGuider;

	// Dice Dust
	UILabel _lblDiceDustCount;
	UITexture _txtrDiceDust;
	GameObject _goButtonOff;
	GameObject _goButtonMax;
	GameObject _goButtonEnchantPossible;
	GameObject _goButtonCraftPossible;

	// Time Reward
	UILabel _lblTimeRewardCount;
	GameObject _goTimeRewardOn;
	GameObject _goTimeRewardDisable;
	GameObject _goTimeRewardCaution;
	GameObject _goTimeRewardVip;
	UITexture _txtrVip;
	UILabel _lblVipBenefit;

	// star start button
	GameObject _goBtnSelect;
	GameObject _goBtnSelected;
	GameObject _goBtnDisable;
	GameObject _goBtnUnmount;

	// equip stat
	GameObject _goStatInfo;
	#endregion

    #region Initialize
    /// <summary>
    /// Resolves all widgets before Initialize and Refresh touch them; those methods use the cached
    /// fields without null checks.
    /// </summary>
    void Awake()
    {
        InitComponent();
    }

    /// <summary>
    /// Every lookup uses a fixed child path, so renaming a node in the prefab breaks the matching
    /// field. Several buttons share one handler: three time reward nodes go to OnClick_TimeReward,
    /// and four dust buttons go to OnClick_btnDiceDust.
    /// </summary>
    void InitComponent()
    {
		// General
		_goInfo = util.Find(gameObject, "dice_slot/dice_info");
        _lblDiceDesc = util.GetComponent<UILabel>(gameObject, "dice_slot/dice_info/lblDiceDesc");
		UtilForNGUI.ButtonEventSet(this, "dice_slot/star_info/btn_info", OnClick_btnInfo);
		_goFrameSelected = util.Find(gameObject, "Frame/Selected");
        _lblTitleLabel = util.GetComponent<UILabel>(gameObject, "title/label");
        _goTagVip = util.Find(gameObject, "tag_vip");
        // Hidden at first; Refresh shows it again only when isVip equals 1.
        _goTagVip.SetActive(false);

		// Contents 
		_goUnuseDice = util.Find(gameObject, "dice_slot/unuse_dice");
		_txtrUnuseDiceImg = util.GetComponent<UITexture>(gameObject, "dice_slot/unuse_dice/img_dice");
		_goUseDice = util.Find(gameObject, "dice_slot/use_dice_ani");
		_txtrUseDiceImg = util.GetComponent<UITexture>(gameObject, "dice_slot/use_dice_ani/img_dice");

		// infopanel
		UtilForNGUI.ButtonEventSet(this, "dice_slot/dice_info/btn_close", OnClick_Close);

		_lblTimeRewardCount = util.GetComponent<UILabel>(gameObject, "dice_slot/time_reward/time_count_off/label");
		_goTimeRewardOn = util.Find(gameObject, "dice_slot/time_reward/time_count_on");
		_goTimeRewardDisable = util.Find(gameObject, "dice_slot/time_reward/time_count_off");
		_goTimeRewardCaution = util.Find(gameObject, "dice_slot/time_reward/time_count_info");
		_goTimeRewardVip = util.Find(gameObject, "dice_slot/time_reward/balloon_vip");
		_txtrVip = util.GetComponent<UITexture>(gameObject, "dice_slot/time_reward/balloon_vip/ico");
		_lblVipBenefit = util.GetComponent<UILabel>(gameObject, "dice_slot/time_reward/balloon_vip/Label");
		UtilForNGUI.ButtonEventSet(this, "dice_slot/time_reward/time_count_on", OnClick_TimeReward);
		UtilForNGUI.ButtonEventSet(this, "dice_slot/time_reward/time_count_off", OnClick_TimeReward);
		UtilForNGUI.ButtonEventSet(this, "dice_slot/time_reward/time_count_info", OnClick_TimeReward);

        _gridStar = util.GetComponent<UIGrid>(gameObject, "dice_slot/star_info/Stars");
		_textureGuider = util.GetComponent<TextureGuider>(gameObject, "dice_slot/star_info/Stars");
		for (int i = 0; i < 6; ++i)
		{
			// The {0:00} format pads the index: i = 0 gives "Stars/01" and i = 5 gives "Stars/06".
			_txtrStar[i] = util.GetComponent<UITexture>(gameObject, string.Format("dice_slot/star_info/Stars/{0:00}", i + 1));
		}

		_lblDiceDustCount = util.GetComponent<UILabel>(gameObject, "DiceDustCount/lblDustCount");
		_txtrDiceDust = util.GetComponent<UITexture>(gameObject, "DiceDustCount/txtrDiceDust");
		UtilForNGUI.ButtonEventSet(this, "btn_dice_on", OnClick_btnDiceDust);
		UtilForNGUI.ButtonEventSet(this, "btn_dice_off", OnClick_btnDiceDust);
		UtilForNGUI.ButtonEventSet(this, "btn_dice_up", OnClick_btnDiceDust);
		UtilForNGUI.ButtonEventSet(this, "btn_dice_max", OnClick_btnDiceDust);
		_goButtonOff = util.Find(gameObject, "btn_dice_off");
		_goButtonMax = util.Find(gameObject, "btn_dice_max");
		_goButtonEnchantPossible = util.Find(gameObject, "btn_dice_up");
		_goButtonCraftPossible = util.Find(gameObject, "btn_dice_on");

		// Equip Button
		_goBtnSelect = util.Find(gameObject, "btn_select");
		UtilForNGUI.ButtonEventSet(this, "btn_select", OnClick_btn_select);
		UtilForNGUI.ButtonEventSet(this, "btn_revocation", OnClick_btn_unmount);
		_goBtnSelected = util.Find(gameObject, "btn_selected");
		_goBtnDisable = util.Find(gameObject, "btn_disable");
		_goBtnUnmount = util.Find(gameObject, "btn_revocation");
		_goStatInfo = util.Find(gameObject, "dice_slot/stat_info");
    }

    /// <summary>
    /// Stores the screen and id, renames the object (id 1003 becomes "DICE_ITEM_1003"), closes the
    /// info panel, then does a full Refresh.
    /// </summary>
    public void Initialize(GUIdice guiDice, ITEM_DICE diceInfo)
    {
        _guiDice = guiDice;
		_itemInfoID_Dice = diceInfo.itemInfoID;

		gameObject.name = string.Format("DICE_ITEM_{0}", _itemInfoID_Dice);

		SetInfoPanel(false);

		Refresh();
    }

    /// <summary>
    /// Rebuilds the whole card from current data. The inventory entry is fetched again on each
    /// call, so the card reflects inventory changes made before the call.
    /// </summary>
    void Refresh()
	{
		_itemDice = DataManager.instance._itemDiceMap[_itemInfoID_Dice];
		_userItemDice = GameGlobal.Instance().Inventory.GetDice(_itemInfoID_Dice);

    	_lblTitleLabel.text = StringManager.Instance().GetString(_itemDice.nameIndex);

		string strTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, _itemDice.prefabName);
		UtilForNGUI.SetTexture2(_txtrUnuseDiceImg, strTextureName);
		UtilForNGUI.SetTexture2(_txtrUseDiceImg, strTextureName);

		_lblDiceDesc.text = StringManager.Instance().GetString(_itemDice.explainIndex);

		if (_userItemDice != null)
		{
			// The main slot is checked first, so a dice whose id matches both equipped slots is
			// shown as the main dice.
			if (GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID == _userItemDice.iteminfo_dice_ID)
			{
				SetDiceSelected(true);
			}
			else if (GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID == _userItemDice.iteminfo_dice_ID)
			{
				SetSecondDiceSelected(true);
			}
			else
			{
				// Both setters write the same frame and image objects. After the second call the
				// frame is off, the unused image shows, and neither the selected nor the unmount
				// button is active.
				SetDiceSelected(false);
				SetSecondDiceSelected(false);
			}
		}
		else
		{
			SetDiceSelected(false);
			SetSecondDiceSelected(false);
		}

		// ref 타임리워드
		SetUI_TimeReward();

		// ref 돋보기별 개수 표시
		int grade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice);
		SetUI_StarCount(grade);

		// ref 강화 재료 수량
		SetUI_DiceDust();

		// vip주사위
		_goTagVip.SetActive(_itemDice.isVip == 1);

		// stat info , dice depeth 가장 높은 UITexture 기반...
		int anchorDepth = -1;
		// anchorDepth stays -1 when this texture is missing; that value is passed on to the stat
		// display unchanged.
		UITexture anchor = util.GetComponent<UITexture>(util.Find(gameObject, "dice_slot/use_dice_ani/img_dice"));
		if(anchor != null)
		{
			anchorDepth = anchor.depth;
		}
		util.ShowBuffStatDice(_goStatInfo, _itemDice.itemInfoID, anchorDepth);
    }

	/// <summary>
	/// Main slot view. The unmount button is always hidden here, and the select and disable buttons
	/// follow ownership: owned and not selected shows Select, not owned and not selected shows
	/// Disable, and when selected both are hidden.
	/// </summary>
	public void SetDiceSelected(bool val)
    {
        _goFrameSelected.SetActive(val);
        _goUseDice.SetActive(val);
        _goUnuseDice.SetActive(!val);

		_goBtnSelected.SetActive(val);
		_goBtnUnmount.SetActive(false);
		if(GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice))
		{
			_goBtnSelect.SetActive(!val);
			_goBtnDisable.SetActive(false);
		}
		else
		{
			_goBtnSelect.SetActive(false);
			_goBtnDisable.SetActive(!val);
		}
    }

	/// <summary>
	/// Second slot view. It matches SetDiceSelected, except the unmount button shows in place of
	/// the selected button.
	/// </summary>
	public void SetSecondDiceSelected(bool val)
	{
   		_goFrameSelected.SetActive(val);
		_goUseDice.SetActive(val);
		_goUnuseDice.SetActive(!val);

		_goBtnSelected.SetActive(false);
		_goBtnUnmount.SetActive(val);
		if(GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice))
		{
			_goBtnSelect.SetActive(!val);
			_goBtnDisable.SetActive(false);
		}
		else
		{
			_goBtnSelect.SetActive(false);
			_goBtnDisable.SetActive(!val);
		}
	}

	public void SetInfoPanel(bool val)
	{
		_isInfo = val;
		_goInfo.SetActive(_isInfo);
	}

	public void OnClick_Close(GameObject btnobj)
    {
         SetInfoPanel(false);
    }
	#endregion

    #region Action
	public void OnClick_btn_select(GameObject btnObj) // button순서 올바로!!!
	{
		// A card with no inventory entry has no seq to send, so it does nothing.
		if(null == _userItemDice) return;

		// The send is skipped when this dice already sits in the slot that EquipSelectState points
		// to. States other than 0 and 1 skip this check.
		if(_guiDice.EquipSelectState == 0) // 주사위 칸 체크
		{
			if(_userItemDice.iteminfo_dice_ID == GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID) return;
		}
		else if(_guiDice.EquipSelectState == 1) // 보조 칸 체크
		{
			if(_userItemDice.iteminfo_dice_ID == GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID) return;
		}

		if(true == GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice)) // 보유 여부 체크
		{
			// Sends the inventory seq and the slot state. This handler does not change the card's
			// UI.
			NetworkProcess.Instance().Send_CG_EQUIP_USER_DICE(_userItemDice.seq, _guiDice.EquipSelectState);
		}
	}

	/// <summary>
	/// Unequipping is allowed only for an owned dice while the non-zero slot state is active, and
	/// only if this dice is the one in the second slot.
	/// </summary>
	public void OnClick_btn_unmount(GameObject btnObj)
	{
		if(!GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice)) return;

		if(_guiDice.EquipSelectState == 0) // 주사위
		{
			return;
		}

		if(null == _userItemDice) return;
		
		if(_userItemDice.iteminfo_dice_ID == GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID) // 보조 * 스탯
		{
			// A seq of 0 is sent as the dice for the current slot state.
			NetworkProcess.Instance().Send_CG_EQUIP_USER_DICE(0L, _guiDice.EquipSelectState);
		}
	}

    public void OnClick_btnInfo(GameObject btnObj)
    {
        SetInfoPanel(true);
    }

	public void OnClick_TimeReward(GameObject btnObj)
	{
		// Returns early if a treasure popup is already open, so repeated clicks cannot stack
		// popups.
		if (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_TREASURE) != null)
		{
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo
		{ 
			popupType = PopupManager.POPUPTYPE.DICE_TREASURE,
			arg = _itemInfoID_Dice 
		});
	}
	/// <summary>
	/// Uses the same guard as OnClick_TimeReward, applied to the dust compose popup.
	/// </summary>
	public void OnClick_btnDiceDust(GameObject btnObj)
	{
		if (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_COMPOSE) != null)
		{
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo
		{ 
			popupType = PopupManager.POPUPTYPE.DICE_DUST_COMPOSE,
			arg = _itemInfoID_Dice 
		});
	}
	#endregion

	#region UI Function
	/// <summary>
	/// Star layout is delegated to the screen, which receives this card's grid, guider and six star
	/// textures.
	/// </summary>
	void SetUI_StarCount(int grade)
	{
        _guiDice.SetUIFormat_StarCount(grade, _textureGuider, _txtrStar, _gridStar);
	}

	/// <summary>
	/// Checks run in order: not owned, grade below the unlock grade, timer never started, still
	/// charging. For example, enchant_value 2 with rewardUnlockGrade 4 gives 3 &lt; 4, so the card
	/// shows CAUTION.
	/// </summary>
	void SetUI_TimeReward()
	{
		// 선택 여부 체크하여 잠그기
		if(GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice) == false)
		{
			SetTimeRewardActive(TIME_REWARD_UI_TYPE.CAUTION);
			return;
		}
		// 체크할 필요는 없어도 보수적으로 상태 체크도 나쁘지 않음
		if(_userItemDice.enchant_value + 1 < _itemDice.rewardUnlockGrade)
		{
			SetTimeRewardActive(TIME_REWARD_UI_TYPE.CAUTION);
			return;
		}

		// A reward_limittime of zero or less means no charge is pending, so the reward is ready.
		if(0 >= _userItemDice.reward_limittime)
		{
			SetTimeRewardActive(TIME_REWARD_UI_TYPE.ON);
			return;
		}
		// Charge end equals limit time plus charge time minus the VIP discount. With limit 1000,
		// charge 3600, discount 600 and now 3500, the result is 1000 + 3000 - 3500 = 500, so the
		// card shows COUNT.
		long remainTime = (_userItemDice.reward_limittime + (_itemDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice)) - TimeManager.GetCurrntUTCTime();
		if(0 < remainTime)
		{
			SetTimeRewardActive(TIME_REWARD_UI_TYPE.COUNT);
			return;
		}

		SetTimeRewardActive(TIME_REWARD_UI_TYPE.ON);
	}

	/// <summary>
	/// Follows the same decision chain as SetUI_TimeReward but only reports the state and changes
	/// no UI; the two must be changed together.
	/// </summary>
	public TIME_REWARD_UI_TYPE GetTimeRewardType()
	{
		// 선택 여부 체크하여 잠그기
		if(GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice) == false)
		{
			return TIME_REWARD_UI_TYPE.CAUTION;
		}
		// 체크할 필요는 없어도 보수적으로 상태 체크도 나쁘지 않음
		if(_userItemDice.enchant_value + 1 < _itemDice.rewardUnlockGrade)
		{
			return TIME_REWARD_UI_TYPE.CAUTION;
		}

		if(0 >= _userItemDice.reward_limittime)
		{
			return TIME_REWARD_UI_TYPE.ON;
		}
		long remainTime = (_userItemDice.reward_limittime + (_itemDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice)) - TimeManager.GetCurrntUTCTime();
		if(0 < remainTime)
		{
			return TIME_REWARD_UI_TYPE.COUNT;
		}

		return TIME_REWARD_UI_TYPE.ON;
	}

	/// <summary>
	/// Ends quietly when the entry is gone, its id is not positive, or the grade is below the
	/// unlock grade. Otherwise it rewrites the label every tick until the remaining time reaches
	/// zero.
	/// </summary>
	IEnumerator TimeReward_Timer()
	{
		long remainTime;

		while(true)
		{
			// check exception
			if(_userItemDice == null)
			{
				yield break;
			}
			if(_userItemDice.iteminfo_dice_ID <= 0)
			{
				yield break;
			}
			if(_userItemDice.enchant_value + 1 < _itemDice.rewardUnlockGrade)
			{
				yield break;
			}

			// Recomputed from the current clock on each tick, so a late frame does not add drift.
			remainTime = (_userItemDice.reward_limittime + (_itemDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice)) - TimeManager.GetCurrntUTCTime();

			_lblTimeRewardCount.text = StringManager.Instance().TimeToStrHMS(remainTime);

			if(remainTime <= 0)
			{
				// Switching to ON also stops and clears _timeRewardCoroutine through
				// SetTimeRewardActive.
				SetTimeRewardActive(TIME_REWARD_UI_TYPE.ON);

				// Refreshes the screen's buttons only when the current scene root is a GUIdice.
				GUIdice thisScreen = GameGlobal.Instance().currentSceneMsg._CurrentRoot as GUIdice;
				if(thisScreen != null)
				{
					thisScreen.SetEveryThingButton();
				}
				
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// An owned dice needs dust for its next grade (enchant), while an unowned one needs dust for
	/// its current grade (craft). A need of 0 means no further grade exists. Example: owned at
	/// grade 3 with 12 dust and a need of 10 for grade 4 shows the enchant button.
	/// </summary>
	void SetUI_DiceDust()
	{
		// dust image는 매번 설정할 필요없다. 바뀔일이 없기 때문.
		int diceDustItemInfoId = DataManager.instance.GetDiceDustItemInfoID(_itemInfoID_Dice);
		ITEM_DICE_DUST dustItemInfo;
		if(true == DataManager.instance.GetItemInfo(diceDustItemInfoId, out dustItemInfo))
		{
			string strTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, dustItemInfo.prefabName);
			UtilForNGUI.SetTexture2(_txtrDiceDust, strTextureName);
		}

		int dustCount = GameGlobal.Instance().Inventory.GetOwnDiceDustCount(_itemInfoID_Dice);
		int curGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice);
		bool ownDice = GameGlobal.Instance().Inventory.IsOwnDice(_itemInfoID_Dice);

		int targetItemGrade = ownDice ? curGrade + 1 : curGrade;
		long enchantNeedValue = DataManager.instance.GetDiceEnchantDustNeedValue(_itemInfoID_Dice, targetItemGrade);

		// A need of zero is treated as the maximum state: it shows the max label text and only the
		// max button.
		if ( enchantNeedValue == 0 )
		{
			_lblDiceDustCount.text = StringManager.Instance().GetString("s1657");
			_goButtonMax.SetActive(true);
			_goButtonOff.SetActive(false);
			_goButtonEnchantPossible.SetActive(false);
			_goButtonCraftPossible.SetActive(false);
		}
		else
		{
			// Wraps the owned count in an NGUI colour tag, giving for example "[FED841]12[-]/10".
			_lblDiceDustCount.text = string.Format("[FED841]{0:0}[-]/{1:0}", dustCount, enchantNeedValue);

			// button state 가능여부에 따라
			bool bEnoughDust = (dustCount >= enchantNeedValue);
			_goButtonOff.SetActive(false);
			_goButtonMax.SetActive(false);
			// In both the owned and unowned branches, too little dust leaves only the max button
			// object visible.
			if (ownDice)
			{
				if (bEnoughDust)
				{
					_goButtonEnchantPossible.SetActive(true);
					_goButtonCraftPossible.SetActive(false);
				}
				else
				{
					_goButtonCraftPossible.SetActive(false);
					_goButtonEnchantPossible.SetActive(false);
					_goButtonMax.SetActive(true);
				}
			}
			else
			{
				if (bEnoughDust)
				{
					_goButtonCraftPossible.SetActive(true);
					_goButtonEnchantPossible.SetActive(false);
				}
				else
				{
					_goButtonMax.SetActive(true);
					_goButtonCraftPossible.SetActive(false);
					_goButtonEnchantPossible.SetActive(false);						
				}
			}
		}

		// For a VIP dice, holding any dust sets a per-dice PlayerPrefs flag to 1.
		if (_itemDice.isVip == 1)
		{
			if (dustCount > 0)
			{
				PlayerPrefs.SetInt(PlayerPrefsKey.VIP_DICE_SHOWNED(_itemInfoID_Dice), 1);
			}
		}
	}
	#endregion

    #region Change Status

	/// <summary>
	/// COUNT and DISABLE show the same off node, but only COUNT starts the countdown and fills the
	/// VIP balloon.
	/// </summary>
	public enum TIME_REWARD_UI_TYPE
	{
		COUNT,
		ON,
		DISABLE,
		CAUTION
	}

	/// <summary>
	/// All four nodes are hidden first, so exactly one of them ends up active for any listed type.
	/// </summary>
	void SetTimeRewardActive(TIME_REWARD_UI_TYPE timeRewardType)
	{
		_goTimeRewardVip.SetActive(false);
		_goTimeRewardOn.SetActive(false);
		_goTimeRewardDisable.SetActive(false);
		_goTimeRewardCaution.SetActive(false);

		switch (timeRewardType)
		{
		case TIME_REWARD_UI_TYPE.COUNT:
			_goTimeRewardDisable.SetActive(true);
			break;
		case TIME_REWARD_UI_TYPE.ON:
			_goTimeRewardOn.SetActive(true);
			break;
		case TIME_REWARD_UI_TYPE.DISABLE:
			_goTimeRewardDisable.SetActive(true);
			break;
		case TIME_REWARD_UI_TYPE.CAUTION:
			_goTimeRewardCaution.SetActive(true);
			break;
		}

		// Stops any earlier countdown before a new state can start another one.
		if (_timeRewardCoroutine != null)
		{
			StopCoroutine(_timeRewardCoroutine);
			_timeRewardCoroutine = null;
		}
		if(timeRewardType == TIME_REWARD_UI_TYPE.COUNT)
		{
			string strTextureName = StringManager.Instance().GetTextureNameVIP(GameGlobal.Instance().curUserVipInfo.grade);
			UtilForNGUI.SetTexture2(_txtrVip, strTextureName);

			_lblVipBenefit.text = StringManager.Instance().GetSpecialString(
				"TREASURECUBE_VIP_BENEFITS",
				GameGlobal.Instance().curUserVipInfo.grade);

			// The VIP balloon shows only when the user's VIP grade gives a positive charge time
			// discount.
			if (0 < GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice)
			{
				_goTimeRewardVip.SetActive(true);
			}
			
			_timeRewardCoroutine = StartCoroutine(TimeReward_Timer());
		}
	}
    #endregion
 
}
