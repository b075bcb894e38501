/*
 * Lets the player build a temporary test-mode loadout of nine skill cards, one character, a main
 * and a second dice and four goods, then save it and request a test match. Initialize restores the
 * last saved loadout from PlayerPrefs, converts it into a USER_EQUIP_INFO and draws it through
 * four nested panel components. Clicking a panel slot sets the shared _state, fills _lstItemList
 * with candidate item IDs and slides in the left list (skill cards) or the right list (everything
 * else), whose rows are TestModeItem cells. A row's equip button calls back into OnEquipItem,
 * which picks the matching Set method; that method edits _equipInfo and redraws its panel. Closing
 * or confirming turns _equipInfo back into USER_TEST_EQUIP_INFO and stores it as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class POPUP_common_popup_instance_testmode : POPUP_Base
{
	/// <summary>
	/// Carried in _PopupInfo.arg when this popup is opened with an argument. OnButton_btn_close
	/// hands it back inside a new settings ARG, so the settings popup receives these step fields
	/// again. When arg is null the popup just closes.
	/// </summary>
	public class ARG
	{
		public int _SettingPopupStep = 0;
		public GUIPopupSettingStep0.TYPE _Step0Type = GUIPopupSettingStep0.TYPE.INITIALIZE;
		public GUIPopupSettingStep0.SELECT_TYPE _Step0SelectType = GUIPopupSettingStep0.SELECT_TYPE.INITIALIZE;
		public GUIPopupSettingStep1.TYPE _Step1Type = GUIPopupSettingStep1.TYPE.INITIALIZE;
		public GUIPopupSettingStep1.SELECT_TYPE _Step1SelectType = GUIPopupSettingStep1.SELECT_TYPE.INITIALIZE;
		public GUIPopupSettingStep2.TYPE _Step2Type = GUIPopupSettingStep2.TYPE.INITIALIZE;
		public GUIPopupSettingStep3.TYPE _Step3Type = GUIPopupSettingStep3.TYPE.INITIALIZE;
		public POPUP_common_popup_setting.ARG _SettingPopupArg = null;
	}

	/// <summary>
	/// Row component for both list grids. OnGridItemActive adds or reuses it on each activated
	/// cell, then calls InitItem and SetIcon. The row reports equip clicks back through the
	/// callback given in SetIcon.
	/// </summary>
	public class TestModeItem : MonoBehaviour
	{
		ITEM_alltype_icon _icon;
		/// <summary>
		/// Category the row was filled for; it decides which info popup OnButton_View_Info opens.
		/// </summary>
		Define.TEST_MODE_SETTING_STATE _state;

		/// <summary>
		/// Item table ID of this candidate, read by the owner's Set methods when the equip button
		/// is pressed.
		/// </summary>
		public int _ItemID;

		GameObject _goSelect;
		GameObject _goEquipBtn;
		GameObject _goInfoBtn;
		UILabel _labelName;

		POPUP_common_popup_instance_testmode _owner;
		Action<TestModeItem> OnEquipItem;

		Animation _animation;

		/// <summary>
		/// Runs again each time a reused cell is activated. The click handlers are assigned with =
		/// rather than added, so each button keeps a single handler. The equip and info buttons are
		/// children of the select node, so they can only be reached while SelectedItem(true) has
		/// shown that node.
		/// </summary>
		public void InitItem(POPUP_common_popup_instance_testmode owner)
		{
			PrefabInstance _PI = util.GetComponent<PrefabInstance>(this.gameObject, "PI");
			_PI.Initialize();
			util.GetComponent<BoxCollider>(_PI.Instance).enabled = false;
			_icon = util.GetOrAddComponent<ITEM_alltype_icon>(_PI.Instance);

			_labelName = util.GetComponent<UILabel>(this.gameObject, "info_name/Label");

			_goSelect = util.Find(gameObject, "select");
			_goEquipBtn = util.Find(_goSelect, "btn_equip");
			_goInfoBtn = util.Find(_goSelect, "btn_info");

			UIEventListener.Get(this.gameObject).onClick = OnButton_Select_Item;
			UIEventListener.Get(_goEquipBtn).onClick = OnButton_Equip_Item;
			UIEventListener.Get(_goInfoBtn).onClick = OnButton_View_Info;

			_animation = util.GetComponent<Animation>(this.gameObject);
			_owner = owner;
		}

		/// <summary>
		/// Returns without any change if InitItem found no icon. Otherwise it stores the state, ID
		/// and callback, then fills the icon and name from the table for that state. Characters are
		/// shown at max_enchant and dice at enchantValueMax - 1 (a max of 10 shows 9). These are
		/// the same values that OnButton_View_Info and the owner's Set methods use. DICE and
		/// SECOND_DICE share one branch, and an unknown state leaves the icon and label as they
		/// were.
		/// </summary>
		public void SetIcon(Define.TEST_MODE_SETTING_STATE state, int itemID, Action<TestModeItem> onCallBack)
		{
			if (_icon == null)
				return;

			_state = state;
			_ItemID = itemID;
			OnEquipItem = onCallBack;
			switch (state)
			{
				case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
					_icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _ItemID, -1);
					_labelName.text = StringManager.Instance().GetString(DataManager.instance._itemSkillCardMap[_ItemID].nameStrID);
					break;
				case Define.TEST_MODE_SETTING_STATE.CHARACTER:
					_icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, _ItemID, DataManager.instance._itemCharacterMap[_ItemID].max_enchant);
					_labelName.text = StringManager.Instance().GetString(DataManager.instance._itemCharacterMap[_ItemID].nameIndex);
					break;
				case Define.TEST_MODE_SETTING_STATE.DICE:
				case Define.TEST_MODE_SETTING_STATE.SECOND_DICE:
					_icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_DICE, _ItemID, DataManager.instance._diceEnchantInfoMap[_ItemID].enchantValueMax - 1);
					_labelName.text = StringManager.Instance().GetString(DataManager.instance._itemDiceMap[_ItemID].nameIndex);
					break;
				case Define.TEST_MODE_SETTING_STATE.GOODS:
					_icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_GOODS, _ItemID, -1);
					_labelName.text = StringManager.Instance().GetString(DataManager.instance._itemGoodsMap[_ItemID].name);
					break;
				default:
					break;
			}
		}

		public void ResetSelect()
		{
			_goSelect.SetActive(false);
		}

		/// <summary>
		/// Marks this row as chosen. The UIGridReuseItem on the tapped object supplies the index,
		/// which is stored on the owner. Both grids are then refreshed with the current list count,
		/// so every visible row runs OnGridItemActive again and only the matching index shows its
		/// select node. PlayQueued lets any running clip finish before the select animation starts.
		/// </summary>
		void OnButton_Select_Item(GameObject go)
		{
			_animation.PlayQueued("testmode_btn_select");
			var gridItem = util.GetComponent<UIGridReuseItem>(go);
			_owner._select_GridReuseItem_Index = gridItem._Index;
			_owner._grid_Left.Refresh(_owner._lstItemList.Count);
			_owner._grid_Right.Refresh(_owner._lstItemList.Count);
		}

		public void SelectedItem(bool isSelect)
		{
			_goSelect.SetActive(isSelect);
		}

		/// <summary>
		/// Forwards the click to the owner's OnEquipItem; nothing happens before SetIcon has
		/// supplied a callback.
		/// </summary>
		void OnButton_Equip_Item(GameObject go)
		{
			if (OnEquipItem != null)
				OnEquipItem(this);
		}

		/// <summary>
		/// Opens a detail popup built from temporary item data with seq -1, using the same maxed
		/// values as SetIcon. Characters use max_enchant as grade and MaxLevel for that grade, dice
		/// use enchantValueMax - 1, and goods use Goods.MaxExp. Nothing is written to the owner's
		/// loadout. Only the skill branch checks that the opened popup carries the expected
		/// component.
		/// </summary>
		void OnButton_View_Info(GameObject go)
		{
			switch (_state)
			{
				case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
					var goSkillPopup = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SKILL_LARGE });
					SkillCard card = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = _ItemID, seq = -1, limittime = -1 });
					POPUP_common_popup_skill_large skillPopup = goSkillPopup.GetComponent<POPUP_common_popup_skill_large>();
					if (skillPopup != null)
					{
						skillPopup.Set(null, card);
					}
					break;
				case Define.TEST_MODE_SETTING_STATE.CHARACTER:
					var infoCharacter = new PopupInfo();
					infoCharacter.popupType = PopupManager.POPUPTYPE.COMPLETE_CHARACTER_INFO;
					var characterArg = new POPUP_complete_popup_character_alert_info.CharacterArgData();
					characterArg._char_item_info_id = _ItemID;
					characterArg._grade = DataManager.instance._itemCharacterMap[_ItemID].max_enchant;
					// The level is derived from the grade just set from max_enchant, so the
					// preview pairs the top grade with that grade's MaxLevel.
					characterArg._level = global::Character.MaxLevel((Define.CHARACTER_GRADE_TYPE)characterArg._grade);
					characterArg._showChangeSceneBtn = false;
                    characterArg._ignoreCharacterTitleBuff = false;
					characterArg._hiddenCardID = -1;
					infoCharacter.arg = characterArg;
					PopupManager.ShowPopupEx(infoCharacter);
					break;
				case Define.TEST_MODE_SETTING_STATE.DICE:
				case Define.TEST_MODE_SETTING_STATE.SECOND_DICE:
					USER_ITEM_DICE tempUserItemDice = new USER_ITEM_DICE();
					tempUserItemDice.iteminfo_dice_ID = _ItemID;
					tempUserItemDice.enchant_value = DataManager.instance._diceEnchantInfoMap[_ItemID].enchantValueMax - 1;
					POPUP_common_popup_dice_info.ARG diceArg = new POPUP_common_popup_dice_info.ARG();
					diceArg._userItemDice = tempUserItemDice;
					diceArg._showChangeSceneBtn = false;
					var infoDice = new PopupInfo();
					infoDice.popupType = PopupManager.POPUPTYPE.DICE_INFO;
					infoDice.arg = diceArg;
					PopupManager.ShowPopupEx(infoDice);
					break;
				case Define.TEST_MODE_SETTING_STATE.GOODS:
					var goods = Goods.Create(new USER_ITEM_GOODS { seq = -1, iteminfo_ID = _ItemID, exp = Goods.MaxExp(_ItemID) });
					var arg = new POPUP_goods_popup_info.PopupArg();
					arg._goods = goods;
					arg._isOnlyOkBtn = true;
					PopupManager.ShowPopupEx(new PopupInfo()
					{
						popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO,
						arg = arg
					});
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Character panel with an "on" view for an equipped character and an "off" placeholder. Both
	/// the placeholder and the portrait texture open the character list through OnClickItem.
	/// _goSelect, _goOffSelect and _goLeadIcon are public so the owner's ClearSelect can reset
	/// them.
	/// </summary>
	class GUICharacterInfo : MonoBehaviour
	{
		private Character _character;

		private UITexture _texImg;
		private UILabel _lblName;
		private UILabel _lblLevel;
		private GameObject _goFrameNormal;

		public GameObject _goSelect;

		private GameObject _goOn;
		private GameObject _goOff;
		public GameObject _goOffSelect;

		private ITEM_Star _itemStar;

		private CharacterHighGradeFrame _highGrade;

		private POPUP_common_popup_instance_testmode _owner;

		public GameObject _goLeadIcon;

		private UISprite _spGradeBox;

		/// <summary>
		/// Caches the child references used by Show and the Set helpers, so it must run before
		/// Show. InitComponent calls it once.
		/// </summary>
		public void Initialize()
		{
			_goOn = util.Find(this.gameObject, "on");
			_goOff = util.Find(this.gameObject, "off");
			UIEventListener.Get(_goOff).onClick = OnClickItem;

			_texImg = util.GetComponent<UITexture>(_goOn, "txt_img");
			_lblLevel = util.GetComponent<UILabel>(_goOn, "Lv/lb_level");
			_lblName = util.GetComponent<UILabel>(_goOn, "lb_name");
			_goFrameNormal = util.Find(_goOn, "frame_normal");
			_itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(_goOn, "PI_STAR").Instance);

			_highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(_goOn, "frame_high_grade"));

			UIEventListener.Get(_texImg.gameObject).onClick = OnClickItem;
			_goSelect = util.Find(_goOn, "select");

			_goOffSelect = util.Find(_goOff, "select");
			_goLeadIcon = util.Find(_goOff, "lead_icon");

			_spGradeBox = util.GetComponent<UISprite>(_goOn, "box_grade");
		}

		/// <summary>
		/// An ID above 0 builds a Character and fills the name, frame, stars and grade box on the
		/// "on" view. An ID of 0 or less shows only the placeholder and leaves the previous
		/// _character untouched. _owner is stored here, so OnClickItem depends on an earlier Show
		/// call.
		/// </summary>
		public void Show(USER_ITEM_CHARACTER userItemCharacter, POPUP_common_popup_instance_testmode owner)
		{
			if (userItemCharacter.iteminfo_char_ID > 0)
			{
				_character = global::Character.Create(userItemCharacter);

				_goOn.SetActive(true);
				_goOff.SetActive(false);

				SetInfo();
				SetNormalFrame();
				SetStar();
				SetGradeBox();
			}
			else
			{
				_goOn.SetActive(false);
				_goOff.SetActive(true);
			}

			_owner = owner;
		}

		void SetInfo()
		{
			_lblName.text = StringManager.Instance().GetString(_character.charaterInfo.nameIndex);
			_lblLevel.text = _character._level.ToString();

			// 유닛 아이콘 세팅.
			string _unit_sprite_name = string.Format("Sprite{0}", _character.charaterInfo.portraitName);
			UtilForNGUI.SetTexture2(_texImg, _unit_sprite_name);
		}

		/// <summary>
		/// The stars are highlighted when the character has a skill ID above 0 or a hidden card
		/// above 0.
		/// </summary>
		void SetStar()
		{
			bool isHighLight = _character._skillID > 0 || _character.userItemCharacter.hidden_card > 0;
			_itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)_character.grade, isHighLight, _character._isPlus);
		}

		/// <summary>
		/// The plain frame is hidden for high grades. The high-grade frame is initialized with ID,
		/// grade, level, hidden card and effects on for every grade.
		/// </summary>
		void SetNormalFrame()
		{
			bool isHighGrade = global::Character.IsHighGrade(_character.grade);
			_goFrameNormal.SetActive(!isHighGrade);

			CharacterHighGradeFrame.ARG _frameArg = new CharacterHighGradeFrame.ARG();
			_frameArg.characterID = _character.iteminfo_char_ID;

			_frameArg.grade = _character.grade;
			_frameArg.level = _character._level;
			_frameArg.showEffect = true;
			_frameArg.hiddenCardID = _character.userItemCharacter.hidden_card;
			_highGrade.Initialize(_frameArg);
		}

		/// <summary>
		/// Grades 9 to 12 each get a distinct box sprite. Every other grade falls back to the plain
		/// box, and so does a null character.
		/// </summary>
		void SetGradeBox()
		{
			if (_character != null)
			{
				if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9)
				{
					_spGradeBox.spriteName = "bg_char_6star";
				}
				else if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
				{
					_spGradeBox.spriteName = "bg_char_6star_gold";
				}
				else if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
				{
					_spGradeBox.spriteName = "bg_char_6star_platinum";
				}
				else if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
				{
					_spGradeBox.spriteName = "bg_char_6star_diamond";
				}
				else
				{
					_spGradeBox.spriteName = "bg_char";
				}
			}
			else
			{
				_spGradeBox.spriteName = "bg_char";
			}
		}

		/// <summary>
		/// Opens the character list. ClearSelect runs first because it turns off every slot marker
		/// and shows the lead icon again; this panel's markers are then turned on and the lead icon
		/// hidden at the end. Candidates are character table entries with equip_flag ON, minus the
		/// equipped one and those on the test-mode ban list. go is never read, so OnButton_btn_ok
		/// can pass null.
		/// </summary>
		public void OnClickItem(GameObject go)
		{
			_owner.ClearSelect();
			_owner._state = Define.TEST_MODE_SETTING_STATE.CHARACTER;
			_owner._lstItemList.Clear();
			foreach (KeyValuePair<int, ITEM_CHARACTER> keyValuePair in DataManager.instance._itemCharacterMap)
			{
				if (keyValuePair.Value.equip_flag != (int)Define.Character.EQUIP_FLAG.ON)
				{
					continue;
				}

				//장착된 아이템이면 리스트에 안넣음
				if (_owner._equipInfo.character.iteminfo_char_ID == keyValuePair.Value.itemInfoID)
				{
					continue;
				}

				//테스트 모드 밴 리스트에 있으면 리스트에 안넣음
				if (DataManager.instance._testModeCharacterBanList.Contains(keyValuePair.Value.itemInfoID))
				{
					continue;
				}

				_owner._lstItemList.Add(keyValuePair.Value.itemInfoID);
			}
			// SetItemList needs _state and _lstItemList to be set first, because it picks the grid
			// from _state and sizes it from the list count.
			_owner.SetItemList();
			_owner._lbListRight.text = StringManager.Instance().GetString("s_testMode_charLabel");

			_goSelect.SetActive(true);
			_goOffSelect.SetActive(true);
			_goLeadIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Panel for the main and second dice. Each is drawn by an ITEM_dice_small that reports clicks
	/// to OnClickItem, with a flag telling which of the two was tapped.
	/// </summary>
	class GUIDiceInfo : MonoBehaviour
	{
		private UITexture _texDice;
		private UILabel _lblName;

		private POPUP_common_popup_instance_testmode _owner;

		private UILabel _uiLabelMainDice;
		private UILabel _uiLabelSecondDice;

		private ITEM_dice_small _itemDiceSmall;
		private ITEM_dice_small _itemSecondDiceSmall;

		readonly Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

		/// <summary>
		/// Each dice icon is created only if its PI_DICE holder is found. Show uses both icons
		/// without checking, so the prefab is expected to contain both holders.
		/// </summary>
		public void Initialize()
		{
			var mainDiceObj = util.Find(this.gameObject, "dice_main/PI_DICE");
			if (mainDiceObj != null)
			{
				var _PI = mainDiceObj.GetComponent<PrefabInstance>();
				_PI.Initialize();
				_itemDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(_PI.Instance);
			}

			_uiLabelMainDice = util.GetComponent<UILabel>(this.gameObject, "dice_main/lb_name");

			var subDiceObj = util.Find(this.gameObject, "dice_second/PI_DICE");
			if (subDiceObj != null)
			{
				var _PI = subDiceObj.GetComponent<PrefabInstance>();
				_PI.Initialize();
				_itemSecondDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(_PI.Instance);
			}

			_uiLabelSecondDice = util.GetComponent<UILabel>(this.gameObject, "dice_second/lb_name");
		}

		/// <summary>
		/// Both icons are redrawn unselected, and an ID of 0 or less shows "-" as the name. The
		/// second dice is marked with a warning when util.IsEnableHiddenDiceEquip rejects the main
		/// dice's enchant value, so changing the main dice can add or clear that warning. The
		/// warning is reset before it is checked, so it does not carry over from an earlier call.
		/// </summary>
		public void Show(USER_ITEM_DICE dice, USER_ITEM_DICE secondDice, POPUP_common_popup_instance_testmode owner)
		{
			_itemDiceSmall.Init(dice, false, OnClickItem, false);
			_itemDiceSmall.SetSelect(false);
			if (dice.iteminfo_dice_ID > 0)
			{
				SetInfo(dice, _uiLabelMainDice);
			}
			else
			{
				_uiLabelMainDice.text = "-";
			}

			_itemSecondDiceSmall.Init(secondDice, true, OnClickItem, false);
			_itemSecondDiceSmall.SetSelect(false);
			_itemSecondDiceSmall.SetWarning(false);
			if (secondDice.iteminfo_dice_ID > 0)
			{
				SetInfo(secondDice, _uiLabelSecondDice);
				if (!util.IsEnableHiddenDiceEquip(dice.enchant_value))
				{
					_itemSecondDiceSmall.SetWarning(true);
				}
			}
			else
			{
				_uiLabelSecondDice.text = "-";
			}

			_owner = owner;
		}

		/// <summary>
		/// Looks up the display name in the dice table; Show calls it only for IDs above 0.
		/// </summary>
		void SetInfo(USER_ITEM_DICE dice, UILabel uiLabelDice)
		{
			ITEM_DICE _itemDiceData = DataManager.instance._itemDiceMap[dice.iteminfo_dice_ID];
			uiLabelDice.text = StringManager.Instance().GetString(_itemDiceData.nameIndex);
		}

		public void ClearSelect()
		{
			_itemDiceSmall.SetSelect(false);
			_itemSecondDiceSmall.SetSelect(false);
		}

		/// <summary>
		/// Opens the dice list for the main or the second slot. For the second slot the state
		/// becomes SECOND_DICE, and a toast warns when the main dice's enchant is too low, but the
		/// list still opens. A null userItemDice, as sent by OnButton_btn_ok, leaves both icons
		/// unselected.
		/// </summary>
		public void OnClickItem(USER_ITEM_DICE userItemDice, bool isSecondDice)
		{
			_owner.ClearSelect();

			_owner._state = Define.TEST_MODE_SETTING_STATE.DICE;

			if(isSecondDice == true)
			{
				_owner._state = Define.TEST_MODE_SETTING_STATE.SECOND_DICE;

				if(false == util.IsEnableHiddenDiceEquip(_owner._equipInfo.dice.enchant_value))
				{
					PopupManager.ShowToastID("lack_main_dice_grade");
				}
			}
			_owner._lstItemList.Clear();
			foreach (KeyValuePair<int, ITEM_DICE> keyValuePair in DataManager.instance._itemDiceMap)
			{
				//장착된 아이템이면 리스트에 안넣음
				if (_owner._equipInfo.dice.iteminfo_dice_ID == keyValuePair.Value.itemInfoID)
				{
					continue;
				}
				if (_owner._equipInfo.secondDice.iteminfo_dice_ID == keyValuePair.Value.itemInfoID)
				{
					continue;
				}
				// 서브 장착시에는 최대 강화가 6 이상인 주사위만 넣어준다.
				if (isSecondDice == true)
				{
					// A dice with no entry in the enchant map passes this filter. For example, an
					// enchantValueMax of 5 is dropped and 6 is kept.
					if(true == DataManager.instance._diceEnchantInfoMap.ContainsKey(keyValuePair.Value.itemInfoID))
					{
						if(DataManager.instance._diceEnchantInfoMap[keyValuePair.Value.itemInfoID].enchantValueMax < 6)
						{
							continue;
						}
					}
				}

				//테스트 모드 밴 리스트에 있으면 리스트에 안넣음
				if (DataManager.instance._testModeDiceBanList.Contains(keyValuePair.Value.itemInfoID))
				{
					continue;
				}


				_owner._lstItemList.Add(keyValuePair.Value.itemInfoID);
			}

			if(userItemDice != null)
			{
				_itemDiceSmall.SetSelect(!isSecondDice);
				_itemSecondDiceSmall.SetSelect(isSecondDice);
			}
			else
			{
				_itemDiceSmall.SetSelect(false);
				_itemSecondDiceSmall.SetSelect(false);
			}

			_owner.SetItemList();
			_owner._lbListRight.text = StringManager.Instance().GetString("s_testMode_diceLabel");

			// ClearSelect showed the lead icon again; it is hidden here, as in the character and
			// goods handlers.
			_owner._guiCharacterInfo._goLeadIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Panel of four goods slots. Each ITEM_goods_small_list keeps its slot index, so OnClickItem
	/// knows which slot the list should fill.
	/// </summary>
	class GUIGoodsInfo : MonoBehaviour
	{
		POPUP_common_popup_instance_testmode _owner;

		ITEM_goods_small_list[] _arrItemGoodsSmall = new ITEM_goods_small_list[4];

		/// <summary>
		/// Scratch map from goods type to that type's highest-grade candidates; OnClickItem clears
		/// and rebuilds it on every click.
		/// </summary>
		Dictionary<int, List<ITEM_GOODS>> _goodsMap = new Dictionary<int, List<ITEM_GOODS>>();

		public void Initialize()
		{
			for (int i = 0; i < 4; i++)
			{
				PrefabInstance goodsSmall = util.GetComponent<PrefabInstance>(gameObject, string.Format("goods_slot/PI_GOODS_0{0}", i + 1));
				goodsSmall.Initialize();
				_arrItemGoodsSmall[i] = util.GetOrAddComponent<ITEM_goods_small_list>(goodsSmall.Instance);
				_arrItemGoodsSmall[i]._clickCb = OnClickItem;
				_arrItemGoodsSmall[i]._slotIndex = i;
			}
		}

		/// <summary>
		/// Walks the loadout's goods array, which must not be longer than the four slots. A slot
		/// counts as empty when its entry is null, or when seq is 0 or less and the ID is below 1.
		/// Otherwise a Goods is built and shown as not equipped.
		/// </summary>
		public void Show(USER_EQUIP_ITEM_GOODS userEquipItemGoods, POPUP_common_popup_instance_testmode owner)
		{
			_owner = owner;

			for (var i = 0; i < userEquipItemGoods.goodsList.Length; i++)
			{
				USER_ITEM_GOODS goods = userEquipItemGoods.goodsList[i];
				if (goods == null || (goods.seq <= 0 && goods.iteminfo_ID < 1))
				{
					_arrItemGoodsSmall[i].OnInitialized_Empty();
				}
				else
				{
					global::Goods itemGoods = global::Goods.Create(goods);
					_arrItemGoodsSmall[i].OnInitialized(itemGoods);
					_arrItemGoodsSmall[i].SetEquip(false);
				}
			}
		}

		/// <summary>
		/// Opens the goods list for the tapped slot. An entry qualifies when its equipFlag is 1,
		/// its itemInfoID is 999 or less, and its type is neither banned nor equipped in any slot,
		/// the tapped slot included. The survivors go through a per-type grade filter and are then
		/// flattened into _lstItemList.
		/// </summary>
		private void OnClickItem(ITEM_goods_small_list item)
		{
			_owner.ClearSelect();
			_goodsMap.Clear();
			_owner._state = Define.TEST_MODE_SETTING_STATE.GOODS;
			_owner._lstItemList.Clear();
			_owner._selectIndex = item._slotIndex;
			// This slot's frame is shown after ClearSelect has hidden all four.
			util.Find(item.gameObject, "frame_select").SetActive(true);
			foreach (KeyValuePair<int, ITEM_GOODS> keyValuePair in DataManager.instance._itemGoodsMap)
			{
				if (keyValuePair.Value.equipFlag != 1)
					continue;

				if (keyValuePair.Value.itemInfoID > 999)
					continue;

				//장착된 아이템이 같은 타입이면 리스트에 안넣음
				bool isEquipedSameType = false;
				for (int i = 0; i < _owner._equipInfo.goodsList.goodsList.Length; i++)
				{
					if (_owner._equipInfo.goodsList.goodsList[i] == null || _owner._equipInfo.goodsList.goodsList[i].iteminfo_ID <= 0)
					{
						continue;
					}

					ITEM_GOODS equipedGoods = DataManager.instance._itemGoodsMap[_owner._equipInfo.goodsList.goodsList[i].iteminfo_ID];
					if (equipedGoods.type == keyValuePair.Value.type)
					{
						isEquipedSameType = true;
						break;
					}
				}

				if (isEquipedSameType)
				{
					continue;
				}

				if (DataManager.instance._testModeGoodsBanTypeList.Contains(keyValuePair.Value.type))
				{
					continue;
				}

				// Only the highest grade of each type is kept. For one type met in the order of
				// grades 3, 5, 5, 4, the list goes [3], then [5], then [5, 5], and the 4 is
				// skipped.
				if (!_goodsMap.ContainsKey(keyValuePair.Value.type))
				{
					_goodsMap.Add(keyValuePair.Value.type, new List<ITEM_GOODS>());
					_goodsMap[keyValuePair.Value.type].Add(keyValuePair.Value);
				}
				else if (_goodsMap[keyValuePair.Value.type].Count == 0)
				{
					_goodsMap[keyValuePair.Value.type].Add(keyValuePair.Value);
				}
				else if (_goodsMap[keyValuePair.Value.type][0].grade == keyValuePair.Value.grade)
				{
					_goodsMap[keyValuePair.Value.type].Add(keyValuePair.Value);
				}
				else if (_goodsMap[keyValuePair.Value.type][0].grade > keyValuePair.Value.grade)
				{
					continue;
				}
				else
				{
					_goodsMap[keyValuePair.Value.type] = new List<ITEM_GOODS>();
					_goodsMap[keyValuePair.Value.type].Add(keyValuePair.Value);
				}
			}

			// The IDs are added in the map's enumeration order, with the equal-grade items of one
			// type kept together.
			foreach (KeyValuePair<int, List<ITEM_GOODS>> keyValuePair in _goodsMap)
			{
				for (int i = 0; i < keyValuePair.Value.Count; i++)
				{
					_owner._lstItemList.Add(keyValuePair.Value[i].itemInfoID);
				}
			}

			_owner._lbListRight.text = StringManager.Instance().GetString("s_testMode_goodsLabel");
			_owner.SetItemList();

			_owner._guiCharacterInfo._goLeadIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Panel of nine skill slots: indices 0 to 2 under Start_deck and 3 to 8 under Add_deck, named
	/// SkillSlot_01 to SkillSlot_09. It has no Initialize; Show looks up and initializes the slots
	/// on every call and rebuilds _lstSmallList.
	/// </summary>
	class GUISkillInfo : MonoBehaviour
	{
		POPUP_common_popup_instance_testmode _owner;

		/// <summary>
		/// Slot components in index order. OnButton_btn_ok indexes this by slot number, so a Show
		/// call must have filled it first.
		/// </summary>
		public List<ITEM_skillcard_small_list> _lstSmallList;

		/// <summary>
		/// skillList.skillList must hold at least nine entries. A null entry or an ID of 0 or less
		/// gives a null card, which is drawn as an empty slot. The two branches differ only in the
		/// parent path, and each slot component is disabled after Initialize and given OnClickItem
		/// as its click callback.
		/// </summary>
		public void Show(USER_EQUIP_ITEM_SKILL_LIST skillList, POPUP_common_popup_instance_testmode owner)
		{
			_owner = owner;

			this._lstSmallList = new List<ITEM_skillcard_small_list>();
			for (int i = 0; i < 9; i++)
			{
				if (i < 3)
				{
					var _PI = util.GetComponent<PrefabInstance>(this.gameObject, string.Format("Start_deck/grid/SkillSlot_0{0}", i + 1));
					_PI.Initialize();
					var smallItem = util.GetOrAddComponent<ITEM_skillcard_small_list>(_PI.Instance);

					var itemSkill = skillList.skillList[i];
					SkillCard card = null;
					if (itemSkill != null && itemSkill.iteminfo_skill_ID > 0)
					{
						card = SkillCard.Create(itemSkill);
					}
					smallItem.Initialize(card, i);
					smallItem.enabled = false;
					smallItem.SetClickCb(OnClickItem);

					_lstSmallList.Add(smallItem);
				}
				else
				{
					var _PI = util.GetComponent<PrefabInstance>(this.gameObject, string.Format("Add_deck/grid/SkillSlot_0{0}", i + 1));
					_PI.Initialize();
					var smallItem = util.GetOrAddComponent<ITEM_skillcard_small_list>(_PI.Instance);

					var itemSkill = skillList.skillList[i];
					SkillCard card = null;
					if (itemSkill != null && itemSkill.iteminfo_skill_ID > 0)
					{
						card = SkillCard.Create(itemSkill);
					}
					smallItem.Initialize(card, i);
					smallItem.enabled = false;
					smallItem.SetClickCb(OnClickItem);

					_lstSmallList.Add(smallItem);
				}
			}
		}

		/// <summary>
		/// Stores the tapped slot index for SetSkillCardItem, then lists every ID from the
		/// test-mode skill card list that is not equipped in any slot, keeping that list's order.
		/// The highlight is set last, after ClearSelect has turned off the markers of every slot.
		/// </summary>
		public void OnClickItem(ITEM_skillcard_small_list item)
		{
			_owner.ClearSelect();
			_owner._selectIndex = item._equipSlotIndex;

			_owner._state = Define.TEST_MODE_SETTING_STATE.SKILLCARD;
			_owner._lstItemList.Clear();
			for (int i = 0; i < DataManager.instance._testModeSkillCardList.Count; i++)
			{
				//장착된 아이템이면 리스트에 안넣음
				bool isItemIn = false;
				for (int j = 0; j < _owner._equipInfo.skillList.skillList.Length; j++)
				{
					if (_owner._equipInfo.skillList.skillList[j] == null || _owner._equipInfo.skillList.skillList[j].iteminfo_skill_ID <= 0)
					{
						continue;
					}

					if (_owner._equipInfo.skillList.skillList[j].iteminfo_skill_ID == DataManager.instance._testModeSkillCardList[i])
					{
						isItemIn = true;
						break;
					}
				}

				if (isItemIn)
				{
					continue;
				}

				_owner._lstItemList.Add(DataManager.instance._testModeSkillCardList[i]);
			}
			_owner.SetItemList();
			item.SetHighlight(true);
		}
	}

	/// <summary>
	/// Panel components added in InitComponent. Through their _owner reference the panels also read
	/// and write the fields below.
	/// </summary>
	GUISkillInfo _guiSkillInfo;
	GUICharacterInfo _guiCharacterInfo;
	GUIDiceInfo _guiDiceInfo;
	GUIGoodsInfo _guiGoodsInfo;

	GameObject _goBtnOk;
	GameObject _goAutoPlaySettingPopup;
	GameObject _goBtnReset;
	GameObject _goBtnMyEquip;

	protected GameObject _goListRight;
	protected UIGridReuse _grid_Right;
	Animation _aniListRight;
	/// <summary>
	/// True while the right list is slid in. SetItemList and PlayOutAni check it so that the in and
	/// out animations play only on a real change.
	/// </summary>
	public bool _isShowRightList = false;
	protected UILabel _lbListRight;

	protected GameObject _goListLeft;
	protected UIGridReuse _grid_Left;
	Animation _aniListLeft;
	/// <summary>
	/// Same role as _isShowRightList, for the left list.
	/// </summary>
	public bool _isShowLeftList = false;

	/// <summary>
	/// Shown by SetItemList behind an open list and hidden by ClearSelect; tapping it closes the
	/// lists.
	/// </summary>
	protected GameObject _goBlackCover;

	/// <summary>
	/// Working loadout edited by the panels and Set methods. It is turned into _testEquipInfo only
	/// when the popup closes or OK is pressed.
	/// </summary>
	USER_EQUIP_INFO _equipInfo;
	/// <summary>
	/// Serializable form of the loadout: it is stored in PlayerPrefs under TESTMODE_JSON_DATA and
	/// sent with the match request.
	/// </summary>
	USER_TEST_EQUIP_INFO _testEquipInfo;

	/// <summary>
	/// Item IDs shown by whichever list grid is open; OnGridItemActive maps each row index into
	/// this list.
	/// </summary>
	protected List<int> _lstItemList = new List<int>();
	/// <summary>
	/// Category of the open list. The panel click handlers set it, and SetItemList,
	/// OnGridItemActive and OnEquipItem read it, so it must be set before the list is refreshed.
	/// </summary>
	protected Define.TEST_MODE_SETTING_STATE _state;
	/// <summary>
	/// Index of the slot being replaced: 0 to 8 for skill cards and 0 to 3 for goods. Character and
	/// dice do not use it.
	/// </summary>
	protected int _selectIndex;
	/// <summary>
	/// Index of the row whose select node is shown; the -1 written by SetItemList means no row is
	/// selected.
	/// </summary>
	protected int _select_GridReuseItem_Index;

	#region Initialize
	/// <summary>
	/// Adds the four panel components and caches controls. GUISkillInfo gets no Initialize call
	/// because its Show does that work. The back button is registered by a method name string,
	/// which must keep matching OnButton_btn_close. Close, prev, back and the back board all go
	/// through that handler, so every exit saves the loadout.
	/// </summary>
	private void InitComponent()
	{
		_guiSkillInfo = util.Find(this.gameObject, "skill").AddComponent<GUISkillInfo>();
		_guiCharacterInfo = util.Find(this.gameObject, "character").AddComponent<GUICharacterInfo>();
		_guiCharacterInfo.Initialize();
		_guiDiceInfo = util.Find(this.gameObject, "dice").AddComponent<GUIDiceInfo>();
		_guiDiceInfo.Initialize();
		_guiGoodsInfo = util.Find(this.gameObject, "goods").AddComponent<GUIGoodsInfo>();
		_guiGoodsInfo.Initialize();

		_goBtnOk = util.Find(this.gameObject, "btn_ok");

		UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(this.gameObject, "btn_prev")).onClick = OnButton_btn_close;
		UIEventListener.Get(_goBtnOk).onClick = OnButton_btn_ok;

		_goBtnOk.SetActive(true);

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

		_goListRight = util.Find(this.gameObject, "list_right");
		_grid_Right = util.GetOrAddComponent<UIGridReuse>(util.Find(_goListRight, "ScrollView/Grid"));
		_aniListRight = util.GetComponent<Animation>(_goListRight);
		_lbListRight = util.GetComponent<UILabel>(util.Find(_goListRight, "lb_title"));

		_goListLeft = util.Find(this.gameObject, "list_left");
		_grid_Left = util.GetOrAddComponent<UIGridReuse>(util.Find(_goListLeft, "ScrollView/Grid"));
		_aniListLeft = util.GetComponent<Animation>(_goListLeft);
		var skillType = util.GetComponent<UILabel>(util.Find(_goListLeft, "lb_title"));
		skillType.text = StringManager.Instance().GetString("s_testMode_skillcardLabel");

		_goBlackCover = util.Find(this.gameObject, "bg_black");

		UIEventListener.Get(util.Find(_goListRight, "btn_close")).onClick = OnButton_List_Close;
		UIEventListener.Get(util.Find(_goListLeft, "btn_close")).onClick = OnButton_List_Close;
		UIEventListener.Get(_goBlackCover).onClick = OnButton_List_Close;

		UIEventListener.Get(util.Find(this.gameObject, "btn_reset")).onClick = OnButton_btn_Reset;
		UIEventListener.Get(util.Find(this.gameObject, "btn_my_item")).onClick = OnButton_btn_MyEquip;
	}

	public void Initialize(Define.PLAY_TYPE playType, bool isGuest, bool isHost)
	{
		InitComponent();

		// The stored JSON is parsed once to test for null and parsed again to keep the result. A
		// null result starts from a new USER_TEST_EQUIP_INFO.
		if(JsonUtility.FromJson<USER_TEST_EQUIP_INFO>(PlayerPrefs.GetString("TESTMODE_JSON_DATA")) == null)
		{
			_testEquipInfo = new USER_TEST_EQUIP_INFO();
		}
		else
		{
			_testEquipInfo = JsonUtility.FromJson<USER_TEST_EQUIP_INFO>(PlayerPrefs.GetString("TESTMODE_JSON_DATA"));
		}

		// InitComponent has already run, so SetEquipInfo can draw the converted loadout into the
		// panels.
		TestEquip2EqupInfo();

		SetEquipInfo();

		// Both grids share the row prefab and OnGridItemActive, which reads _state to know what
		// kind of item the rows hold.
		_grid_Right._Prefab = ResourceManager.Load("Prefab/TESTMODE_ITEM_LIST") as GameObject;
		_grid_Right.Initialize(OnGridItemActive, true);
		_grid_Right.ResetPosition(0);

		_grid_Left._Prefab = ResourceManager.Load("Prefab/TESTMODE_ITEM_LIST") as GameObject;
		_grid_Left.Initialize(OnGridItemActive, true);
		_grid_Left.ResetPosition(0);
	}
	#endregion

	#region GUI
	/// <summary>
	/// Replaces the working loadout with the player's real equipment from GameGlobal. The character
	/// and both dice go through Clone. The skill and goods entries are assigned one by one into new
	/// arrays of 9 and 4, so the source arrays must not be longer. All four panels are redrawn at
	/// the end.
	/// </summary>
	void CopyMyEquipInfo()
	{
		_equipInfo = new USER_EQUIP_INFO();

		_equipInfo.skillList.skillList = new USER_ITEM_SKILL[9];
		for (int i = 0; i < GameGlobal.Instance().EquipInfo.skillList.skillList.Length; i++)
		{
			_equipInfo.skillList.skillList[i] = GameGlobal.Instance().EquipInfo.skillList.skillList[i];
		}

		_equipInfo.character = (USER_ITEM_CHARACTER)GameGlobal.Instance().EquipInfo.character.Clone();

		_equipInfo.dice = (USER_ITEM_DICE)GameGlobal.Instance().EquipInfo.dice.Clone();
		_equipInfo.secondDice = (USER_ITEM_DICE)GameGlobal.Instance().EquipInfo.secondDice.Clone();

		_equipInfo.goodsList.goodsList = new USER_ITEM_GOODS[4];
		for (int i = 0; i < GameGlobal.Instance().EquipInfo.goodsList.goodsList.Length; i++)
		{
			_equipInfo.goodsList.goodsList[i] = GameGlobal.Instance().EquipInfo.goodsList.goodsList[i];
		}

		_guiSkillInfo.Show(_equipInfo.skillList, this);
		_guiCharacterInfo.Show(_equipInfo.character, this);
		_guiDiceInfo.Show(_equipInfo.dice, _equipInfo.secondDice, this);
		_guiGoodsInfo.Show(_equipInfo.goodsList, this);
	}

	/// <summary>
	/// Rebuilds _equipInfo from the saved IDs, giving every item seq -1. The loop lengths come from
	/// the saved arrays, so the goods grade, exp and transcend arrays must be at least as long as
	/// goodsList, because they are read at the same index. A saved skill ID of -1 becomes an item
	/// with that ID, which the panels and the OK check treat as empty.
	/// </summary>
	void TestEquip2EqupInfo()
	{
		_equipInfo = new USER_EQUIP_INFO();

		for (int i = 0; i < _testEquipInfo.skillList.Length; i++)
		{
			USER_ITEM_SKILL item_skill = new USER_ITEM_SKILL();
			item_skill.iteminfo_skill_ID = _testEquipInfo.skillList[i];
			item_skill.seq = -1;
			item_skill.limittime = -1;
			_equipInfo.skillList.skillList[i] = item_skill;
		}

		USER_ITEM_CHARACTER ItemCharacter = new USER_ITEM_CHARACTER();
		ItemCharacter.seq = -1;
		ItemCharacter.iteminfo_char_ID = _testEquipInfo.characterID;
		ItemCharacter.grade = _testEquipInfo.characterGrade;
		ItemCharacter.exp = _testEquipInfo.characterExp;
		_equipInfo.character = ItemCharacter;

		USER_ITEM_DICE dice = new USER_ITEM_DICE();
		dice.seq = -1;
		dice.grade = 0;
		dice.enchant_value = _testEquipInfo.diceEnchantInfo;
		dice.iteminfo_dice_ID = _testEquipInfo.diceID;
		_equipInfo.dice = dice;

		USER_ITEM_DICE second_dice = new USER_ITEM_DICE();
		second_dice.seq = -1;
		second_dice.grade = 0;
		second_dice.enchant_value = _testEquipInfo.secondDiceEnchantInfo;
		second_dice.iteminfo_dice_ID = _testEquipInfo.secondDiceID;
		_equipInfo.secondDice = second_dice;

		for(int i =0; i< _testEquipInfo.goodsList.Length; i++)
		{
			USER_ITEM_GOODS goods = new USER_ITEM_GOODS();
			goods.seq = -1;
			goods.iteminfo_ID = _testEquipInfo.goodsList[i];
			goods.grade = _testEquipInfo.goodsGradeList[i];
			goods.exp = _testEquipInfo.goodsExpList[i];
			goods.transcend_ability = _testEquipInfo.goodsTranscendAbility[i];
			goods.transcend_grade = _testEquipInfo.goodsTranscendGrade[i];
			_equipInfo.goodsList.goodsList[i] = goods;
		}
	}

	/// <summary>
	/// Clears the row selection, then refreshes the grid for the current state: skill cards use the
	/// left list and every other category uses the right one. The slide-in plays only if that list
	/// is not already out, so switching categories while it is open just reloads the rows. The
	/// black cover is shown in every case, including an unknown state.
	/// </summary>
	private void SetItemList()
	{
		_select_GridReuseItem_Index = -1;

		switch (_state)
		{
			case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
				_grid_Left.Refresh(_lstItemList.Count);
				_grid_Left._ScrollView.ResetPosition();
				if (!_isShowLeftList)
				{
					_aniListLeft.Stop();
					_aniListLeft.Play("testmode_popup_left_in");
					_isShowLeftList = true;
				}
				break;

			case Define.TEST_MODE_SETTING_STATE.CHARACTER:
			case Define.TEST_MODE_SETTING_STATE.DICE:
			case Define.TEST_MODE_SETTING_STATE.SECOND_DICE:
			case Define.TEST_MODE_SETTING_STATE.GOODS:
				_grid_Right.Refresh(_lstItemList.Count);
				_grid_Right._ScrollView.ResetPosition();
				if (!_isShowRightList)
				{
					_aniListRight.Stop();
					_aniListRight.Play("testmode_popup_right_in");
					_isShowRightList = true;
				}
				break;

			default:
				break;
		}

		_goBlackCover.SetActive(true);
	}

	/// <summary>
	/// Called by UIGridReuse for each cell it activates. index picks the ID from _lstItemList, and
	/// the row is marked only when it matches the stored selection, so a refresh keeps the
	/// highlight on the chosen row.
	/// </summary>
	void OnGridItemActive(int index, GameObject go)
	{
		var item = util.GetOrAddComponent<TestModeItem>(go);
		item.InitItem(this);
		item.SetIcon(_state, _lstItemList[index], OnEquipItem);
		item.SelectedItem((index == _select_GridReuseItem_Index));
	}
	#endregion

	#region Item Select
	/// <summary>
	/// Dispatches by _state. Only the skill and goods setters can return false, on a same-type
	/// conflict; the character and dice setters always succeed. An unknown state leaves _success
	/// false and shows the failure toast. On success the selection is cleared and the lists slide
	/// out; on failure the list stays open.
	/// </summary>
	void OnEquipItem(TestModeItem selectItem)
	{
		bool _success = false;
		switch (_state)
		{
			case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
				_success = SetSkillCardItem(_selectIndex, selectItem._ItemID);
				break;
			case Define.TEST_MODE_SETTING_STATE.CHARACTER:
				_success = SetCharacterItem(selectItem._ItemID);
				break;
			case Define.TEST_MODE_SETTING_STATE.DICE:
				_success = SetDiceItem(selectItem._ItemID);
				break;
			case Define.TEST_MODE_SETTING_STATE.SECOND_DICE:
				_success = SetSecondDiceItem(selectItem._ItemID);
				break;
			case Define.TEST_MODE_SETTING_STATE.GOODS:
				_success = SetGoodsItem(_selectIndex, selectItem._ItemID);
				break;
			default:
				break;
		}

		if (!_success)
		{
			PopupManager.ShowToastID("s_testMode_Change_Fail");
		}
		else
		{
			ClearSelect();
			PlayOutAni();
			PopupManager.ShowToastID("s_testMode_Change_Success");
		}
	}

	/// <summary>
	/// Refuses a card whose type already sits in another slot. Slot index itself is skipped, so
	/// replacing a card with one of the same type is allowed. For example, with type X in slot 2, a
	/// type X card succeeds for slot 2 but fails for slot 4. The new entry uses seq -1 and
	/// limittime -1 like the other test items.
	/// </summary>
	public bool SetSkillCardItem(int index, int ItemID)
	{
		ITEM_SKILLCARD itemBase = DataManager.instance._itemSkillCardMap[ItemID];

		for (int i = 0; i < _equipInfo.skillList.skillList.Length; i++)
		{
			if (_equipInfo.skillList.skillList[i] == null || _equipInfo.skillList.skillList[i].iteminfo_skill_ID <= 0)
			{
				continue;
			}

			ITEM_SKILLCARD equipItemBase = DataManager.instance._itemSkillCardMap[_equipInfo.skillList.skillList[i].iteminfo_skill_ID];
			if (itemBase.type == equipItemBase.type && i != index)
			{
				return false;
			}
		}

		USER_ITEM_SKILL itemSkill = new USER_ITEM_SKILL();
		itemSkill.iteminfo_skill_ID = ItemID;
		itemSkill.seq = -1;
		itemSkill.limittime = -1;
		_equipInfo.skillList.skillList[index] = itemSkill;

		_guiSkillInfo.Show(_equipInfo.skillList, this);

		return true;
	}

	/// <summary>
	/// Equips the character at its max_enchant grade, with the exp Character.MaxExp gives for that
	/// grade, then redraws the character panel.
	/// </summary>
	public bool SetCharacterItem(int ItemID)
	{
		USER_ITEM_CHARACTER ItemCharacter = new USER_ITEM_CHARACTER();
		ItemCharacter.seq = -1;
		ItemCharacter.iteminfo_char_ID = ItemID;
		ItemCharacter.grade = DataManager.instance._itemCharacterMap[ItemID].max_enchant;
		ItemCharacter.exp = global::Character.MaxExp(ItemID, (Define.CHARACTER_GRADE_TYPE)ItemCharacter.grade);
		_equipInfo.character = ItemCharacter;

		_guiCharacterInfo.Show(_equipInfo.character, this);

		return true;
	}

	/// <summary>
	/// Sets the main dice at enchantValueMax - 1 and grade 0. Redrawing the dice panel also checks
	/// the second dice warning again against the new enchant value.
	/// </summary>
	public bool SetDiceItem(int ItemID)
	{
		USER_ITEM_DICE Item = new USER_ITEM_DICE();
		Item.seq = -1;
		Item.grade = 0;
		Item.enchant_value = DataManager.instance._diceEnchantInfoMap[ItemID].enchantValueMax - 1;
		Item.iteminfo_dice_ID = ItemID;
		_equipInfo.dice = Item;

		_guiDiceInfo.Show(_equipInfo.dice, _equipInfo.secondDice, this);

		return true;
	}
	/// <summary>
	/// Uses the same values as SetDiceItem but writes the second slot. A low main dice enchant does
	/// not refuse it; the panel only shows the warning.
	/// </summary>
	public bool SetSecondDiceItem(int ItemID)
	{
		USER_ITEM_DICE Item = new USER_ITEM_DICE();
		Item.seq = -1;
		Item.grade = 0;
		Item.enchant_value = DataManager.instance._diceEnchantInfoMap[ItemID].enchantValueMax - 1;
		Item.iteminfo_dice_ID = ItemID;
		_equipInfo.secondDice = Item;

		_guiDiceInfo.Show(_equipInfo.dice, _equipInfo.secondDice, this);

		return true;
	}
	/// <summary>
	/// Returns false when any filled slot, the target slot included, already holds the same goods
	/// type. On success the slot gets seq -1, the table grade and Goods.MaxExp, and its transcend
	/// fields stay at the new object's values.
	/// </summary>
	public bool SetGoodsItem(int index, int ItemID)
	{
		ITEM_GOODS itemBase = DataManager.instance._itemGoodsMap[ItemID];
		for (int i = 0; i < _equipInfo.goodsList.goodsList.Length; i++)
		{
			if (_equipInfo.goodsList.goodsList[i] == null || _equipInfo.goodsList.goodsList[i].iteminfo_ID <= 0)
			{
				continue;
			}

			ITEM_GOODS equipItemBase = DataManager.instance._itemGoodsMap[_equipInfo.goodsList.goodsList[i].iteminfo_ID];
			if (itemBase.type == equipItemBase.type)
			{
				return false;
			}
		}

		ITEM_GOODS itemGoodsBase = DataManager.instance._itemGoodsMap[ItemID];
		USER_ITEM_GOODS itemGoods = new USER_ITEM_GOODS();
		itemGoods.seq = -1;
		itemGoods.iteminfo_ID = ItemID;
		itemGoods.grade = itemGoodsBase.grade;
		itemGoods.exp = Goods.MaxExp(ItemID);
		_equipInfo.goodsList.goodsList[index] = itemGoods;

		_guiGoodsInfo.Show(_equipInfo.goodsList, this);

		return true;
	}
	#endregion

	#region OnButton
	/// <summary>
	/// Hides the auto-play settings child if it was ever created, then closes through PopupManager.
	/// </summary>
	void Close()
	{
		if (_goAutoPlaySettingPopup != null)
		{
			_goAutoPlaySettingPopup.SetActive(false);
		}

		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	/// <summary>
	/// The current loadout is saved as pretty-printed JSON before anything else, whether or not OK
	/// was pressed. When an ARG is present, this popup is replaced by the settings popup, which
	/// receives that ARG back with _IsInstanceTestModePopup set.
	/// </summary>
	void OnButton_btn_close(GameObject goBtn)
	{
		SetTestEquipInfo();
		PlayerPrefs.SetString("TESTMODE_JSON_DATA", JsonUtility.ToJson(_testEquipInfo, true));

		if (_PopupInfo.arg == null)
		{
			Close();
		}
		else
		{
			POPUP_common_popup_setting.ARG _arg = new POPUP_common_popup_setting.ARG();
			_arg._IsInstanceTestModePopup = true;
			_arg._instancePopup_TestModeArg = _PopupInfo.arg as POPUP_common_popup_instance_testmode.ARG;

			PopupInfo _info = new PopupInfo();
			_info.popupType = PopupManager.POPUPTYPE.SETTINGS;
			_info.arg = _arg;
			PopupManager.CloseAndShowPopupEx(_PopupInfo, this.gameObject, _info);
		}
	}

	/// <summary>
	/// SetTestEquipInfo runs first so the checks see the current choices. The character, the main
	/// dice and every skill slot must be above 0, checked in that order. The first gap shows a
	/// toast, opens the list for that slot and stops. The second dice and goods are optional, and
	/// only a complete loadout is saved and sent with the current map ID.
	/// </summary>
	public void OnButton_btn_ok(GameObject btnobj)
	{
		SetTestEquipInfo();

		if (_testEquipInfo.characterID <= 0)
		{
			PopupManager.ShowToastID("s_testMode_Check_Character");
			_guiCharacterInfo.OnClickItem(null);
			return;
		}

		if (_testEquipInfo.diceID <= 0)
		{
			PopupManager.ShowToastID("s_testMode_Check_Dice");
			_guiDiceInfo.OnClickItem(null, false);
			return;
		}

		bool isChecked = true;
		for (int i = 0; i < _testEquipInfo.skillList.Length; i++)
		{
			if (_testEquipInfo.skillList[i] <= 0)
			{
				PopupManager.ShowToastID("s_testMode_Check_Skillcard");
				// i also indexes _lstSmallList, so the saved skill array must not be longer than
				// the nine slots built by GUISkillInfo.Show.
				_guiSkillInfo.OnClickItem(_guiSkillInfo._lstSmallList[i]);
				isChecked = false;
				break;
			}
		}

		if (!isChecked)
		{
			return;
		}

		PlayerPrefs.SetString("TESTMODE_JSON_DATA", JsonUtility.ToJson(_testEquipInfo, true));

		NetworkProcess.Instance().Send_CG_TESTMODE_MATCH(GameGlobal.Instance().curMapID, _testEquipInfo);
	}

	/// <summary>
	/// Redraws each panel from _equipInfo and skips any panel component that is null.
	/// </summary>
	private void SetEquipInfo()
	{
		if (_guiSkillInfo != null)
		{
			_guiSkillInfo.Show(_equipInfo.skillList, this);
		}

		if (_guiCharacterInfo != null)
		{
			_guiCharacterInfo.Show(_equipInfo.character, this);
		}
		if (_guiDiceInfo != null)
		{
			_guiDiceInfo.Show(_equipInfo.dice, _equipInfo.secondDice, this);
		}
		if (_guiGoodsInfo != null)
		{
			_guiGoodsInfo.Show(_equipInfo.goodsList, this);
		}
	}

	/// <summary>
	/// Builds a fresh USER_TEST_EQUIP_INFO from _equipInfo, with array sizes taken from the new
	/// object. A null skill becomes -1. A null goods entry writes -1 for ID, grade and exp and
	/// leaves both transcend values at their defaults.
	/// </summary>
	void SetTestEquipInfo()
	{
		_testEquipInfo = new USER_TEST_EQUIP_INFO();
		_testEquipInfo.characterID = _equipInfo.character.iteminfo_char_ID;
		_testEquipInfo.characterGrade = _equipInfo.character.grade;
		_testEquipInfo.characterExp = _equipInfo.character.exp;
		_testEquipInfo.diceID = _equipInfo.dice.iteminfo_dice_ID;
		_testEquipInfo.diceEnchantInfo = _equipInfo.dice.enchant_value;
		_testEquipInfo.secondDiceID = _equipInfo.secondDice.iteminfo_dice_ID;
		_testEquipInfo.secondDiceEnchantInfo = _equipInfo.secondDice.enchant_value;
		for (int i = 0; i < _testEquipInfo.skillList.Length; i++)
		{
			if (_equipInfo.skillList.skillList[i] == null)
			{
				_testEquipInfo.skillList[i] = -1;
			}
			else
			{
				_testEquipInfo.skillList[i] = _equipInfo.skillList.skillList[i].iteminfo_skill_ID;
			}
		}

		for (int i = 0; i < _testEquipInfo.goodsList.Length; i++)
		{
			if (_equipInfo.goodsList.goodsList[i] == null)
			{
				_testEquipInfo.goodsList[i] = -1;
				_testEquipInfo.goodsGradeList[i] = -1;
				_testEquipInfo.goodsExpList[i] = -1;
			}
			else
			{
				_testEquipInfo.goodsList[i] = _equipInfo.goodsList.goodsList[i].iteminfo_ID;
				_testEquipInfo.goodsGradeList[i] = _equipInfo.goodsList.goodsList[i].grade;
				_testEquipInfo.goodsExpList[i] = _equipInfo.goodsList.goodsList[i].exp;
				_testEquipInfo.goodsTranscendGrade[i] = _equipInfo.goodsList.goodsList[i].transcend_grade;
				_testEquipInfo.goodsTranscendAbility[i] = _equipInfo.goodsList.goodsList[i].transcend_ability;
			}
		}

		// The instance item list gets these same four values on every call, whatever the loadout.
		_testEquipInfo.instanceItemList[0] = 1;
		_testEquipInfo.instanceItemList[1] = 3;
		_testEquipInfo.instanceItemList[2] = 4;
		_testEquipInfo.instanceItemList[3] = 5;
	}

	/// <summary>
	/// Resets every selection marker: the character markers (with the lead icon shown again), both
	/// dice icons, the four goods frames and the nine skill select nodes. It then hides the black
	/// cover. The lists are not slid out and _lstItemList is kept.
	/// </summary>
	protected void ClearSelect()
	{
		_guiCharacterInfo._goSelect.SetActive(false);
		_guiCharacterInfo._goOffSelect.SetActive(false);
		_guiCharacterInfo._goLeadIcon.SetActive(true);

		_guiDiceInfo.ClearSelect();

		for (int i = 0; i < 4; i++)
		{
			// These paths go through the instance names ITEM_GOODS_SMALL(Clone) and
			// SKILLCARD_SMALL_LIST(Clone), so they depend on those prefab names staying the same.
			util.Find(_guiGoodsInfo.gameObject, string.Format("goods_slot/PI_GOODS_0{0}/ITEM_GOODS_SMALL(Clone)/frame_select", i + 1)).SetActive(false);
		}
		for (int i = 0; i < 9; i++)
		{
			if (i < 3)
			{
				util.Find(_guiSkillInfo.gameObject, string.Format("Start_deck/grid/SkillSlot_0{0}/SKILLCARD_SMALL_LIST(Clone)/select", i + 1)).SetActive(false);
			}
			else
			{
				util.Find(_guiSkillInfo.gameObject, string.Format("Add_deck/grid/SkillSlot_0{0}/SKILLCARD_SMALL_LIST(Clone)/select", i + 1)).SetActive(false);
			}
		}

		_goBlackCover.SetActive(false);
	}

	/// <summary>
	/// 리스트 나가는 animation을 실행 합니다.
	/// </summary>
	private void PlayOutAni()
	{
		// Each side animates out only if its flag says it is shown. Clearing the flag lets the
		// next SetItemList play the in animation again.
		if (_isShowRightList)
		{
			_aniListRight.Stop();
			_aniListRight.Play("testmode_popup_right_out");
			_isShowRightList = false;
		}

		if (_isShowLeftList)
		{
			_aniListLeft.Stop();
			_aniListLeft.Play("testmode_popup_left_out");
			_isShowLeftList = false;
		}
	}

	/// <summary>
	/// 리스트 나가기 버튼 클릭 시, 리스트 아웃과 동시에 선택 목록을 해제합니다.
	/// </summary>
	/// <param name="go"></param>
	void OnButton_List_Close(GameObject go)
	{
		// The lists slide out first, then the markers and cover are cleared; the working loadout
		// is not changed.
		PlayOutAni();
		ClearSelect();
	}

	/// <summary>
	/// Instantiates the auto-play settings prefab as a child the first time only and reuses it
	/// afterwards; Close hides it again.
	/// </summary>
	void OnButton_btn_auto_game_setting(GameObject btn_obj)
	{
		if (_goAutoPlaySettingPopup == null)
		{
			_goAutoPlaySettingPopup = util.AddChild(this.gameObject, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_AUTOSETTING"));
		}

		_goAutoPlaySettingPopup.SetActive(true);
		_goAutoPlaySettingPopup.GetComponent<PopupAutoPlaySetting>().Show();
	}

	/// <summary>
	/// Starts an empty working loadout with a new skill list and redraws all panels. Nothing is
	/// saved until close or OK converts it.
	/// </summary>
	void OnButton_btn_Reset(GameObject go)
	{
		_equipInfo = new USER_EQUIP_INFO();
		_equipInfo.skillList = new USER_EQUIP_ITEM_SKILL_LIST();

		SetEquipInfo();
	}

	/// <summary>
	/// Loads the player's real equipment into the working loadout, then redraws the panels; it is
	/// saved only on close or OK.
	/// </summary>
	void OnButton_btn_MyEquip(GameObject go)
	{
		CopyMyEquipInfo();
		SetEquipInfo();
	}
	#endregion
}
