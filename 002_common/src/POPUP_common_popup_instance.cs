/*
 * Builds the pre-game popup that shows the player's equipped skill cards, character, dice and
 * goods. It lets the player toggle four consumable slot items and five guild-shop buffs, totals
 * their cost, and on confirm either enters the room scene or sends an auto-match request.
 * Initialize runs InitComponent, which binds every nested view to its prefab child path, and then
 * Refresh, which redraws from GameGlobal's equip info, restores selections from PlayerPrefs and
 * reprices. Click handlers toggle selections, save them to PlayerPrefs and reprice.
 * OnButton_btn_ok checks currencies, then RegistInstanceItem and RegistGuildItem write the choices
 * into GameGlobal dictionaries before the scene change or match request.
 */
using GodLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_instance : POPUP_Base
{
	/// <summary>
	/// Settings-step state carried in _PopupInfo.arg. When it is present, closing this popup
	/// reopens the settings popup with it instead of simply closing.
	/// </summary>
	public class ARG
	{
		public int _SettingPopupStep;

		public GUIPopupSettingStep0.TYPE _Step0Type;

		public GUIPopupSettingStep0.SELECT_TYPE _Step0SelectType;

		public GUIPopupSettingStep1.TYPE _Step1Type;

		public GUIPopupSettingStep1.SELECT_TYPE _Step1SelectType;

		public GUIPopupSettingStep2.TYPE _Step2Type;

		public GUIPopupSettingStep3.TYPE _Step3Type;

		public POPUP_common_popup_setting.ARG _SettingPopupArg;
	}

	/// <summary>
	/// Plain wrapper, not a MonoBehaviour, around one consumable slot's GameObject. It caches the
	/// resolved item ID, price, currency type, owned count and owned sequence, which SetPrice,
	/// ProcessItemClick, RegistInstanceItem and ProcessCanBuyInstanceItem read. Both _ItemInfoID
	/// and _OtherItemSeq use -1 for "none".
	/// </summary>
	private class SlotItem
	{
		private UITexture _texImg;

		private UILabel _lblName;

		private UILabel _lblCount;

		private UILabel _lblPrice;

		private UILabel _lblLockDesc;

		private UITexture _texPriceIcon;

		private GameObject _goCount;

		private GameObject _goPrice;

		private GameObject _goFree;

		private GameObject _goSelected;

		private GameObject _goArrow;

		private GameObject _goLock;

		public GameObject _Go
		{
			get;
			private set;
		}

		public int _ItemInfoID
		{
			get;
			private set;
		}

		public long _OtherItemSeq
		{
			get;
			private set;
		}

		public bool _Selected
		{
			get;
			private set;
		}

		public int _PriceType
		{
			get;
			private set;
		}

		public long _Price
		{
			get;
			private set;
		}

		public int _Count
		{
			get;
			private set;
		}

		public string _Desc
		{
			get;
			private set;
		}

		/// <summary>
		/// Reads the lock object's active flag, which SetSlot sets, so the value is only meaningful
		/// after SetSlot has run.
		/// </summary>
		public bool _IsLock
		{
			get
			{
				return _goLock.activeSelf;
			}
		}

		/// <summary>
		/// All child paths must exist under go. Selection and arrow start hidden, and the -1
		/// sentinels mean a slot that never reaches SetSlot registers nothing.
		/// </summary>
		public void Init(GameObject go)
		{
			_Go = go;
			_texImg = util.GetComponent<UITexture>(go, "Texture", false);
			_lblName = util.GetComponent<UILabel>(go, "Label", false);
			_lblCount = util.GetComponent<UILabel>(go, "count/Label", false);
			_lblPrice = util.GetComponent<UILabel>(go, "price/Label", false);
			_lblLockDesc = util.GetComponent<UILabel>(go, "lock/Label", false);
			_texPriceIcon = util.GetComponent<UITexture>(go, "price/ico", false);
			_goCount = util.Find(go, "count", false);
			_goPrice = util.Find(go, "price", false);
			_goFree = util.Find(go, "free", false);
			_goSelected = util.Find(go, "select", false);
			_goArrow = util.Find(go, "ico_arrow", false);
			_goLock = util.Find(go, "lock", false);
			_goSelected.SetActive(false);
			_goArrow.SetActive(false);
			_OtherItemSeq = -1L;
			_ItemInfoID = -1;
		}

		/// <summary>
		/// Resolves which item a slot shows. If the user's VIP entry has -1 for this slot, it scans
		/// _vipInfoList in list order for the first entry offering an item here. That item is
		/// displayed and its grade goes into the lock text, but it becomes _ItemInfoID only if the
		/// player already owns at least one. Example: the user has -1 and the first offering entry
		/// has grade 3 and ID 12 with none owned, so _ItemInfoID stays -1, ID 12 is displayed and
		/// the slot locks with grade 3.
		/// </summary>
		public void SetSlot(int num)
		{
			VIP_ITEM_INSTANCE_INFO instanceItem = GameGlobal.Instance().curUserVipInfo.instanceItem[num];
			_ItemInfoID = instanceItem.iteminfoID_instance;
			// num2 is the ID used for display and num3 the grade shown in the lock text. num3
			// stays 0 when no scan happens.
			int num2 = _ItemInfoID;
			int num3 = 0;

			if (_ItemInfoID == -1)
			{
				for (int i = 0; i < DataManager.instance._vipInfoList.Count; i++)
				{
					if (DataManager.instance._vipInfoList[i].instanceItem[num].iteminfoID_instance != -1)
					{
						num3 = DataManager.instance._vipInfoList[i].grade;
						num2 = DataManager.instance._vipInfoList[i].instanceItem[num].iteminfoID_instance;

						if (GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, num2, false) > 0)
						{
							_ItemInfoID = num2;
						}

						// Stops at the first entry that offers the slot even when the player owns
						// none, so later grades are never considered.
						break;
					}
				}
			}

			// Neither the user nor any VIP entry has an item for this slot. An error is logged and
			// the slot's visuals are left as they were.
			if (num2 == -1)
			{
				MLog.LogError("get displayItemInfoID failed. slot num : " + num);
			}
			else
			{
				bool flag = GameGlobal.Instance().privileageInfo.freeInstanceItemIAP;

				// ID 5 is never treated as free, even under the free-item privilege.
				if (_ItemInfoID == 5)
				{
					flag = false;
				}

				// The lock shows only when items are not free and the player has neither access
				// nor a stock of the item.
				if (!flag && _ItemInfoID == -1)
				{
					string @string = StringManager.Instance().GetString("s_viplevel4");
					_lblLockDesc.text = string.Format(@string, num3);
					_goLock.SetActive(true);
				}
				else
				{
					_goLock.SetActive(false);
				}

				// Indexed by the display ID, so a locked slot still shows its item's picture and
				// name. The ID must be present in the map.
				ITEM_INSTANCE iTEM_INSTANCE = DataManager.instance._itemInstanceMap[num2];
				string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, iTEM_INSTANCE.displayResource);
				UtilForNGUI.SetTexture2(_texImg, fullTextureName);
				_lblName.text = StringManager.Instance().GetString(iTEM_INSTANCE.nameIndex);
				_Desc = StringManager.Instance().GetString(iTEM_INSTANCE.descIndex);
				// Price and currency come from the user's own VIP slot entry, not from the entry
				// found by the scan.
				_Price = instanceItem.sell_value;
				_PriceType = instanceItem.sell_ItemType;
				fullTextureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)instanceItem.sell_ItemType, 0);
				UtilForNGUI.SetTexture2(_texPriceIcon, fullTextureName);
				// The "N0" format gives group separators and no decimals, for example 12500
				// becomes "12,500" under an English culture.
				_lblPrice.text = _Price.ToString("N0", ResourceManager.GetCultureInfo());
				_lblCount.text = "x0";
				_OtherItemSeq = -1L;
				// The count is looked up by the display item's ID, while the owned-item lookup
				// below uses _ItemInfoID.
				_Count = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, iTEM_INSTANCE.itemInfoID, false);
				USER_ITEM_OTHER other = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, _ItemInfoID);

				// _OtherItemSeq stays -1 when nothing is found, and registration then skips the
				// owned-item path.
				if (other != null)
				{
					_OtherItemSeq = other.seq;
				}

				// Exactly one badge shows: "free" under the privilege, otherwise the count when
				// owned, otherwise the price.
				_goFree.SetActive(flag);
				_goCount.SetActive(!flag && _Count > 0);
				_goPrice.SetActive(!flag && _Count <= 0);
				_lblCount.text = string.Format("x{0}", _Count);
			}
		}

		/// <summary>
		/// Keeps _Selected and the highlight in step. Pricing and registration read only _Selected.
		/// </summary>
		public void SetSelected(bool flag)
		{
			_Selected = flag;
			_goSelected.SetActive(flag);
		}

		/// <summary>
		/// The arrow marks the slot whose description is currently shown in _lblDesc.
		/// </summary>
		public void SetArrow(bool flag)
		{
			_goArrow.SetActive(flag);
		}
	}

	/// <summary>
	/// Added at runtime to the character area. It draws the equipped character's portrait, name,
	/// level, stars, frame and grade background, and a portrait tap opens the character info popup.
	/// </summary>
	private class GUICharacterInfo : MonoBehaviour
	{
		private Character _character;

		private UITexture _texImg;

		private UILabel _lblName;

		private UILabel _lblLevel;

		private GameObject _goFrameNormal;

		private ITEM_Star _itemStar;

		private CharacterHighGradeFrame _highGrade;

		private POPUP_common_popup_instance _owner;

		private UISprite _spGradeBox;

		public void Initialize()
		{
			_texImg = util.GetComponent<UITexture>(base.gameObject, "img", false);
			_lblLevel = util.GetComponent<UILabel>(base.gameObject, "Lv/level", false);
			_lblName = util.GetComponent<UILabel>(base.gameObject, "name", false);
			_goFrameNormal = util.Find(base.gameObject, "frame_normal", false);
			// The star display is driven through an ITEM_Star on the PI_STAR prefab's instance,
			// which is added if missing.
			_itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(base.gameObject, "PI_STAR", false).Instance);
			_highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(base.gameObject, "frame_high_grade", false));
			_spGradeBox = util.GetComponent<UISprite>(base.gameObject, "box_grade", false);
			UIEventListener.Get(_texImg.gameObject).onClick = OnClickItem;
		}

		/// <summary>
		/// _character must be built first because every Set* call below reads it.
		/// </summary>
		public void Show(USER_ITEM_CHARACTER userItemCharacter, POPUP_common_popup_instance owner)
		{
			_character = Character.Create(userItemCharacter, false);
			SetInfo();
			SetNormalFrame();
			SetStar();
			SetGradeBox();
			_owner = owner;
			util.Unused(_owner);
		}

		private void SetInfo()
		{
			_lblName.text = StringManager.Instance().GetString(_character.charaterInfo.nameIndex);
			_lblLevel.text = _character._level.ToString();
			// The portrait texture name is "Sprite" followed by the character's portraitName.
			string textureName = string.Format("Sprite{0}", _character.charaterInfo.portraitName);
			UtilForNGUI.SetTexture2(_texImg, textureName);
		}

		private void SetStar()
		{
			// Stars include the skill mark when the character has a skill ID above 0 or a nonzero
			// hidden card.
			bool withSkill = _character._skillID > 0 || _character.userItemCharacter.hidden_card > 0L;
			_itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)_character.grade, withSkill, _character._isPlus);
		}

		private void SetNormalFrame()
		{
			// High grades hide the normal frame. The high-grade frame component is always
			// initialized with the character's data.
			bool isHighGrade = Character.IsHighGrade(_character.grade);
			_goFrameNormal.SetActive(!isHighGrade);
			CharacterHighGradeFrame.ARG aRG = default(CharacterHighGradeFrame.ARG);
			aRG.characterID = _character.iteminfo_char_ID;
			aRG.grade = _character.grade;
			aRG.level = _character._level;
			aRG.showEffect = true;
			aRG.hiddenCardID = _character.userItemCharacter.hidden_card;
			CharacterHighGradeFrame.ARG arg = aRG;
			_highGrade.Initialize(arg);
		}

		/// <summary>
		/// Grades 9 to 12 each get their own background sprite. Every other grade, and a missing
		/// character, gets "bg_char".
		/// </summary>
		private void SetGradeBox()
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
		/// The grade passed to the popup is taken from the user item rather than from the Character
		/// object.
		/// </summary>
		private void OnClickItem(GameObject go)
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.COMPLETE_CHARACTER_INFO;
			POPUP_complete_popup_character_alert_info.CharacterArgData characterArgData = new POPUP_complete_popup_character_alert_info.CharacterArgData();
			characterArgData._char_item_info_id = _character.iteminfo_char_ID;
			characterArgData._grade = _character.userItemCharacter.grade;
			characterArgData._level = _character._level;
			characterArgData._showChangeSceneBtn = true;
			characterArgData._ignoreCharacterTitleBuff = false;
			characterArgData._hiddenCardID = _character.userItemCharacter.hidden_card;
			popupInfo.arg = characterArgData;
			PopupManager.ShowPopupEx(popupInfo);
		}
	}

	/// <summary>
	/// Shows the main and second dice names and small icons. Tapping an icon opens dice info, or
	/// for an empty slot offers a jump to the dice scene.
	/// </summary>
	private class GUIDiceInfo : MonoBehaviour
	{
		private UITexture _texDice;

		private UILabel _lblName;

		private USER_ITEM_DICE _userItemDice;

		private USER_ITEM_DICE _userItemSecondDice;

		private POPUP_common_popup_instance _owner;

		private UILabel _uiLabelMainDice;

		private UILabel _uiLabelSecondDice;

		private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

		private ITEM_dice_small _itemDiceSmall;

		private ITEM_dice_small _itemSecondDiceSmall;

		/// <summary>
		/// Each PI_DICE prefab instance is initialized before its Instance is read. If a child path
		/// is missing, the matching small-dice field stays null.
		/// </summary>
		public void Initialize()
		{
			GameObject goMainDice = util.Find(base.gameObject, "dice_main/PI_DICE", false);

			if (goMainDice != null)
			{
				PrefabInstance piMainDice = goMainDice.GetComponent<PrefabInstance>();
				piMainDice.Initialize();
				_itemDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(piMainDice.Instance);
			}

			_uiLabelMainDice = util.GetComponent<UILabel>(base.gameObject, "dice_main/lb_name", false);
			GameObject goSecondDice = util.Find(base.gameObject, "dice_second/PI_DICE", false);

			if (goSecondDice != null)
			{
				PrefabInstance piSecondDice = goSecondDice.GetComponent<PrefabInstance>();
				piSecondDice.Initialize();
				_itemSecondDiceSmall = util.GetOrAddComponent<ITEM_dice_small>(piSecondDice.Instance);
			}

			_uiLabelSecondDice = util.GetComponent<UILabel>(base.gameObject, "dice_second/lb_name", false);
		}

		/// <summary>
		/// Both labels are reset to "-" first, so a dice with ID 0 or below keeps the dash. The
		/// second dice gets a warning when util.IsEnableHiddenDiceEquip rejects the main dice's
		/// enchant value.
		/// </summary>
		public void Show(USER_ITEM_DICE dice, USER_ITEM_DICE secondDice, POPUP_common_popup_instance owner)
		{
			_userItemDice = dice;
			_userItemSecondDice = secondDice;
			_uiLabelMainDice.text = "-";
			_uiLabelSecondDice.text = "-";
			_itemDiceSmall.Init(dice, false, OnClickItem, false);

			if (dice.iteminfo_dice_ID > 0)
			{
				SetInfo(dice, _uiLabelMainDice);
			}

			_itemSecondDiceSmall.Init(secondDice, true, OnClickItem, false);

			if (secondDice.iteminfo_dice_ID > 0)
			{
				SetInfo(secondDice, _uiLabelSecondDice);

				if (!util.IsEnableHiddenDiceEquip(_userItemDice.enchant_value))
				{
					_itemSecondDiceSmall.SetWarning(true);
				}
			}

			util.Unused(_owner);
			_owner = owner;
		}

		/// <summary>
		/// Looks up the dice name through _itemDiceMap, so the dice ID must exist there.
		/// </summary>
		private void SetInfo(USER_ITEM_DICE dice, UILabel uiLabelDice)
		{
			ITEM_DICE iTEM_DICE = DataManager.instance._itemDiceMap[dice.iteminfo_dice_ID];
			uiLabelDice.text = StringManager.Instance().GetString(iTEM_DICE.nameIndex);
		}

		/// <summary>
		/// Activates only the star object whose key equals enchantValue and hides every other one.
		/// </summary>
		private void SetStar(int enchantValue)
		{
			Dictionary<int, GameObject>.Enumerator starIter = _dicGoStar.GetEnumerator();

			while (starIter.MoveNext())
			{
				bool active = starIter.Current.Key == enchantValue;
				starIter.Current.Value.SetActive(active);
			}
		}

		/// <summary>
		/// A real dice opens its info popup. An empty slot opens an OK/Cancel prompt whose OK
		/// closes every popup and switches to the dice scene.
		/// </summary>
		private void OnClickItem(USER_ITEM_DICE dice, bool isSecondDice)
		{
			if (dice.iteminfo_dice_ID > 0)
			{
				POPUP_common_popup_dice_info.ARG aRG = new POPUP_common_popup_dice_info.ARG();
				aRG._userItemDice = dice;
				aRG._showChangeSceneBtn = true;
				aRG._isSecondDice = isSecondDice;
				PopupInfo popupInfo = new PopupInfo();
				popupInfo.popupType = PopupManager.POPUPTYPE.DICE_INFO;
				popupInfo.arg = aRG;
				PopupManager.ShowPopupEx(popupInfo);
			}
			else
			{
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetString("do_go_equip_second_dice"),
					okAction = delegate
					{
						GUIManager.Instance.DestroyAllPopup();
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE, false, false);
					}
				});
			}
		}
	}

	/// <summary>
	/// Four goods slots bound to children PI_GOODS_01 to PI_GOODS_04. A tap on a filled slot opens
	/// the goods info popup.
	/// </summary>
	private class GUIGoodsInfo : MonoBehaviour
	{
		private ITEM_goods_small_list[] _arrItemGoodsSmall = new ITEM_goods_small_list[4];

		private POPUP_common_popup_instance _owner;

		public void Initialize()
		{
			for (int i = 0; i < 4; i++)
			{
				// The "0{0}" pattern yields the names 01 to 04 for this four-slot loop.
				PrefabInstance piGoods = util.GetComponent<PrefabInstance>(base.gameObject, string.Format("PI_GOODS_0{0}", i + 1), false);
				piGoods.Initialize();
				_arrItemGoodsSmall[i] = util.GetOrAddComponent<ITEM_goods_small_list>(piGoods.Instance);
				_arrItemGoodsSmall[i]._clickCb = OnClickItem;
			}
		}

		/// <summary>
		/// goodsList must not be longer than the four slots.
		/// </summary>
		public void Show(USER_EQUIP_ITEM_GOODS userEquipItemGoods, POPUP_common_popup_instance owner)
		{
			_owner = owner;
			util.Unused(_owner);

			for (int i = 0; i < userEquipItemGoods.goodsList.Length; i++)
			{
				USER_ITEM_GOODS uSER_ITEM_GOODS = userEquipItemGoods.goodsList[i];

				// A null entry, or a sequence of 0 or below, counts as empty. Its click callback
				// is cleared so tapping it opens nothing.
				if (uSER_ITEM_GOODS == null || uSER_ITEM_GOODS.seq <= 0)
				{
					_arrItemGoodsSmall[i].OnInitialized_Empty();
					_arrItemGoodsSmall[i]._clickCb = null;
				}
				else
				{
					Goods goods = Goods.Create(uSER_ITEM_GOODS, false);
					_arrItemGoodsSmall[i].OnInitialized(goods);
					_arrItemGoodsSmall[i].SetEquip(false);
				}
			}
		}

		/// <summary>
		/// Opens the goods info popup with only an OK button, and only for a slot that holds goods.
		/// </summary>
		private void OnClickItem(ITEM_goods_small_list item)
		{
			if (!(item == null) && item._goods != null)
			{
				POPUP_goods_popup_info.PopupArg aRG = new POPUP_goods_popup_info.PopupArg();
				aRG._goods = item._goods;
				aRG._isOnlyOkBtn = true;
				PopupInfo popupInfo = new PopupInfo();
				popupInfo.popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO;
				popupInfo.arg = aRG;
				PopupManager.ShowPopupEx(popupInfo);
			}
		}
	}

	/// <summary>
	/// Nine skill cards in a scrollable grid plus the three-deck preset selector. Tapping a card
	/// opens a large skill popup.
	/// </summary>
	private class GUISkillInfo : MonoBehaviour
	{
		/// <summary>
		/// Three deck tabs named deck_1 to deck_3. A tap either switches deck through the server or
		/// explains why it cannot.
		/// </summary>
		private class GUISkillPresetInfo : MonoBehaviour
		{
			/// <summary>
			/// The on, off and lock visuals of one deck tab, chosen from its index and the player's
			/// VIP grade.
			/// </summary>
			private class GUISkillPresetInfoItem : MonoBehaviour
			{
				private int _index;

				private GameObject _goOn;

				private GameObject _goOff;

				private GameObject _goLock;

				private void InitComponent()
				{
					_goOn = util.Find(base.gameObject, "on", false);
					_goOff = util.Find(base.gameObject, "off", false);
					_goLock = util.Find(base.gameObject, "lock", false);
				}

				/// <summary>
				/// A tab starts selected when its index equals the current SkillDeckInfo.index.
				/// </summary>
				public void Initialize(int index)
				{
					_index = index;
					InitComponent();
					SetLock();
					SetSelect(_index == GameGlobal.Instance().SkillDeckInfo.index);
				}

				/// <summary>
				/// A locked tab hides both the on and off states, so only the lock shows.
				/// </summary>
				public void SetSelect(bool flag)
				{
					if (!IsLock())
					{
						_goOn.SetActive(flag);
						_goOff.SetActive(!flag);
					}
					else
					{
						_goOn.SetActive(false);
						_goOff.SetActive(false);
					}
				}

				/// <summary>
				/// Returns the grade of the first VIP_INFO, in list order, whose skillcardDeckCount
				/// covers deckIndex+1 decks, or -1 if none does. Example: deckIndex 2 needs a count
				/// of at least 3. Because any grade is at least -1, a -1 result leaves the tab
				/// unlocked.
				/// </summary>
				public int GetDeckOpenVipGrade(int deckIndex)
				{
					VIP_INFO vIP_INFO = DataManager.instance._vipInfoList.Find((VIP_INFO x) => x.skillcardDeckCount >= deckIndex + 1);
					return (vIP_INFO != null) ? vIP_INFO.grade : (-1);
				}

				public bool IsLock()
				{
					int deckOpenVipGrade = GetDeckOpenVipGrade(_index);
					bool flag = GameGlobal.Instance().curUserVipInfo.grade >= deckOpenVipGrade;
					return !flag;
				}

				private void SetLock()
				{
					int deckOpenVipGrade = GetDeckOpenVipGrade(_index);

					if (GameGlobal.Instance().curUserVipInfo.grade >= deckOpenVipGrade)
					{
						_goLock.SetActive(false);
					}
					else
					{
						_goLock.SetActive(true);
					}
				}
			}

			/// <summary>
			/// Matches the three-element _items array and the three click handlers.
			/// </summary>
			private const int PRESET_COUNT = 3;

			private bool _initialized;

			private GUISkillPresetInfoItem[] _items = new GUISkillPresetInfoItem[3];
			
			private void InitComponent()
			{
				for (int i = 0; i < _items.Length; i++)
				{
					_items[i] = util.GetOrAddComponent<GUISkillPresetInfoItem>(util.Find(base.gameObject, string.Format("deck_{0}", i + 1), false));
					_items[i].Initialize(i);
				}

				UIEventListener.Get(_items[0].gameObject).onClick = OnClickItem1;
				UIEventListener.Get(_items[1].gameObject).onClick = OnClickItem2;
				UIEventListener.Get(_items[2].gameObject).onClick = OnClickItem3;
			}

			/// <summary>
			/// The _initialized flag makes the component lookup and handler binding happen only
			/// once.
			/// </summary>
			public void Initialize()
			{
				if (!_initialized)
				{
					InitComponent();
					_initialized = true;
				}
			}
			
			/// <summary>
			/// A locked deck shows a toast with the required VIP grade. A deck other than 0 whose
			/// first seq is 0 or below is sent deck 0's list and returns without updating tabs.
			/// Otherwise a different deck sends an equip request, the current deck shows a toast,
			/// and the tabs are marked locally without waiting for a reply.
			/// </summary>
			private void ProcessItemClick(int deckIndex)
			{
				if (_items[deckIndex].IsLock())
				{
					PopupManager.ShowToastID("s_skill_preset_VIP", _items[deckIndex].GetDeckOpenVipGrade(deckIndex));
					return;
				}

				if (deckIndex > 0 && GameGlobal.Instance().SkillDeckInfo.seq_list[deckIndex][0] <= 0L)
				{
					NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD_DECK(deckIndex, GameGlobal.Instance().SkillDeckInfo.seq_list[0]);
					return;
				}

				if (deckIndex != GameGlobal.Instance().SkillDeckInfo.index)
				{
					NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD(deckIndex);
				}
				else
				{
					string text = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", (object)(deckIndex + 1));
					PopupManager.ShowToastID("SKILL_PRESET_EQUIP", text);
				}

				for (int i = 0; i < _items.Length; i++)
				{
					_items[i].SetSelect(i == deckIndex);
				}
			}

			private void OnClickItem1(GameObject go)
			{
				ProcessItemClick(0);
			}

			private void OnClickItem2(GameObject go)
			{
				ProcessItemClick(1);
			}

			private void OnClickItem3(GameObject go)
			{
				ProcessItemClick(2);
			}
		}

		private GUISkillPresetInfo _guiSkillPresetInfo;

		private UIGrid _grid;

		private UILabel _lblPresetName;

		private GameObject _goPivotLarge;

		private List<ITEM_skillcard_small_list> _lstItem = new List<ITEM_skillcard_small_list>();

		/// <summary>
		/// Instantiates nine SKILLCARD_SMALL_LIST prefabs under the grid. Each one gets a
		/// UIDragScrollView so dragging a card scrolls the view.
		/// </summary>
		public void Initialize()
		{
			_goPivotLarge = util.Find(base.gameObject, "pivotLarge", false);
			_guiSkillPresetInfo = util.Find(base.gameObject, "card_deck", false).AddComponent<GUISkillPresetInfo>();
			_guiSkillPresetInfo.Initialize();
			_grid = util.GetComponent<UIGrid>(base.gameObject, "ScrollView/Grid", false);
			_lblPresetName = util.GetComponent<UILabel>(base.gameObject, "label", false);
			GameObject prefab = ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST") as GameObject;
			
			for (int i = 0; i < 9; i++)
			{
				GameObject goSkillCard = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer);
				ITEM_skillcard_small_list iTEM_skillcard_small_list = goSkillCard.AddComponent<ITEM_skillcard_small_list>();
				iTEM_skillcard_small_list.Initialize(null, i, null, string.Empty);
				iTEM_skillcard_small_list.gameObject.AddComponent<UIDragScrollView>();
				_lstItem.Add(iTEM_skillcard_small_list);
			}
		}

		/// <summary>
		/// The label shows the current deck index plus one. skillList must hold at least as many
		/// entries as the nine list items, and the grid is repositioned after all cards are set.
		/// </summary>
		public void Show(USER_EQUIP_ITEM_SKILL_LIST skillList)
		{
			int index = GameGlobal.Instance().SkillDeckInfo.index;
			_lblPresetName.text = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", (object)(index + 1));

			for (int i = 0; i < _lstItem.Count; i++)
			{
				ITEM_skillcard_small_list iTEM_skillcard_small_list = _lstItem[i];
				USER_ITEM_SKILL skill = skillList.skillList[i];
				SkillCard skillCard = SkillCard.Create(skill);
				iTEM_skillcard_small_list.Initialize(skillCard, i, null, string.Empty);
				iTEM_skillcard_small_list.enabled = false;
				iTEM_skillcard_small_list.SetClickCb(OnClickItem);
			}

			_grid.Reposition();
		}
		
		/// <summary>
		/// Only cards that hold a SkillCard open the popup, which is anchored at _goPivotLarge.
		/// </summary>
		private void OnClickItem(ITEM_skillcard_small_list item)
		{
			if (item._SkillCard != null)
			{
				GameObject goPopup = PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.SKILL_LARGE
				});
				POPUP_common_popup_skill_large popupSkillLarge = goPopup.GetComponent<POPUP_common_popup_skill_large>();

				if (popupSkillLarge != null)
				{
					popupSkillLarge.Set(_goPivotLarge, item._SkillCard, true);
				}
			}
		}
	}

	/// <summary>
	/// One guild buff slot. It shows the buff icon, the guild-coin price or the owned count, and
	/// whether the buff is selected.
	/// </summary>
	private class GuildShopItem : MonoBehaviour
	{
		private bool _isInitailize;

		private GameObject _goPrice;

		private GameObject _goCount;

		private GameObject _goSelect;

		private GameObject _goSelectArrow;

		private UITexture _textureIcon;

		private UILabel _lblPrice;

		public bool _isUseSelect;

		public USER_GUILD_SHOP _userGuildShop;

		private GUILD_SHOP_INFO_BUFF _guildShopInfo;

		/// <summary>
		/// Child lookup runs once. The buff info is found by id in _guildShopInfoBuffList, and a
		/// missing id leaves _guildShopInfo null.
		/// </summary>
		public void Initialize(int id)
		{
			if (!_isInitailize)
			{
				Initcomponent();
				_isInitailize = true;
			}

			_guildShopInfo = DataManager.instance._guildShopInfoBuffList.Find(x => x.id == id);
			string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, _guildShopInfo.displayResource);
			UtilForNGUI.SetTexture2(_textureIcon, fullTextureName);
		}

		private void Initcomponent()
		{
			_goPrice = util.Find(base.gameObject, "price", false);
			_goCount = util.Find(base.gameObject, "count", false);
			_goSelect = util.Find(base.gameObject, "select", false);
			_goSelectArrow = util.Find(base.gameObject, "ico_arrow", false);
			_textureIcon = util.GetComponent<UITexture>(base.gameObject, "Texture", false);
			_lblPrice = util.GetComponent<UILabel>(base.gameObject, "price/Label", false);
		}

		/// <summary>
		/// Stores the selection and takes the first equipped guild-shop entry whose productID
		/// matches and whose count is positive. If owned, the count badge replaces the price.
		/// </summary>
		public void SetInfo(bool isSelect)
		{
			_isUseSelect = isSelect;
			_lblPrice.text = GuildManager.instance.GetGuildShopPrice(_guildShopInfo).ToString();

			for (int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; i++)
			{
				if (GameGlobal.Instance().EquipInfo.userGuildShop[i] != null && GameGlobal.Instance().EquipInfo.userGuildShop[i].productID == _guildShopInfo.id && GameGlobal.Instance().EquipInfo.userGuildShop[i].count > 0)
				{
					_userGuildShop = GameGlobal.Instance().EquipInfo.userGuildShop[i];
					break;
				}
			}

			_goSelect.SetActive(isSelect);

			if (_userGuildShop == null || _userGuildShop.count <= 0)
			{
				_goPrice.SetActive(true);
				_goCount.SetActive(false);
			}
			else if (_userGuildShop.count > 0)
			{
				_goPrice.SetActive(false);
				UILabel lblCount = util.GetComponent<UILabel>(_goCount, "Label", false);
				lblCount.text = "x" + _userGuildShop.count;
				_goCount.SetActive(true);
			}
		}

		/// <summary>
		/// The arrow marks the buff whose description is shown in _lblDesc_GuildItem.
		/// </summary>
		public void SetArrow(bool isFlag)
		{
			_goSelectArrow.SetActive(isFlag);
		}
	}

	private GUISkillInfo _guiSkillInfo;

	private GUICharacterInfo _guiCharacterInfo;

	private GUIDiceInfo _guiDiceInfo;

	private GUIGoodsInfo _guiGoodsInfo;

	/// <summary>
	/// Indices 0 to 2 are the regular slots item1 to item3 and index 3 is the special slot. An
	/// entry is null when its child object is missing.
	/// </summary>
	private POPUP_common_popup_instance.SlotItem[] _slotItems = new POPUP_common_popup_instance.SlotItem[4];

	/// <summary>
	/// Filled only when the player is in a guild. Index i is assumed to match
	/// _guildShopInfoBuffList[i] in pricing, registration and descriptions.
	/// </summary>
	private POPUP_common_popup_instance.GuildShopItem[] _guildShopItem = new POPUP_common_popup_instance.GuildShopItem[5];

	private List<ITEM_guild_instance_icon> _lstGuildInstanceIcon = new List<ITEM_guild_instance_icon>();

	private GameObject _goBtnOk;

	private GameObject _goAutoPlaySettingPopup;

	private GameObject _goGuildShop;

	private GameObject _goGuildCover;

	private Define.PLAY_TYPE _playType;

	private bool _isGuest;

	private bool _isHost;

	private UILabel _lblDesc;

	private UILabel _lblDesc_GuildItem;

	private UILabel _lblTotalPrice_Gold;

	private UILabel _lblTotalPrice_GuildCoin;

	/// <summary>
	/// Cost of the selected regular slots the player does not own. SetPrice recomputes it.
	/// </summary>
	private long _totalPrice;

	private long _totalPrice_GuildCoin;

	private GameObject _goTitle;

	private PrefabInstance _pi_Title;

	/// <summary>
	/// Copy of the equipped set that the Set*Item methods change for preview, without touching
	/// GameGlobal.
	/// </summary>
	private USER_EQUIP_INFO _equipInfo;

	/// <summary>
	/// Read on every access, so a privilege change is picked up the next time prices or
	/// registration run.
	/// </summary>
	private bool _isFree
	{
		get
		{
			return GameGlobal.Instance().privileageInfo.freeInstanceItemIAP;
		}
	}

	/// <summary>
	/// Builds the nested views in a fixed order, then sets up the slots, guild items and button
	/// handlers. SetSlot runs here and again in Refresh.
	/// </summary>
	private void InitComponent()
	{
		_guiSkillInfo = util.Find(base.gameObject, "skill_card", false).AddComponent<GUISkillInfo>();
		_guiSkillInfo.Initialize();
		_guiCharacterInfo = util.Find(base.gameObject, "user_detail_info/user_character", false).AddComponent<GUICharacterInfo>();
		_guiCharacterInfo.Initialize();
		_guiDiceInfo = util.Find(base.gameObject, "user_detail_info/user_dice", false).AddComponent<GUIDiceInfo>();
		_guiDiceInfo.Initialize();
		_guiGoodsInfo = util.Find(base.gameObject, "user_detail_info/goods_slot", false).AddComponent<GUIGoodsInfo>();
		_guiGoodsInfo.Initialize();
		_lblDesc = util.GetComponent<UILabel>(base.gameObject, "start_item/bg/bg/Label", false);
		_lblDesc_GuildItem = util.GetComponent<UILabel>(base.gameObject, "guild_item/bg/bg/Label", false);
		_lblTotalPrice_Gold = util.GetComponent<UILabel>(base.gameObject, "start_item/price/lb_price", false);
		_lblTotalPrice_GuildCoin = util.GetComponent<UILabel>(base.gameObject, "guild_item/price/lb_price", false);

		for (int i = 0; i < 3; i++)
		{
			GameObject goItem = util.Find(base.gameObject, string.Format("start_item/item/item{0}", i + 1), false);

			if (null == goItem)
			{
				_slotItems[i] = null;
			}
			else
			{
				_slotItems[i] = new SlotItem();
				_slotItems[i].Init(goItem);
				_slotItems[i].SetSlot(i);
			}
		}

		GameObject goSpecialItem = util.Find(base.gameObject, "start_item/special_item/item", false);

		if (goSpecialItem != null)
		{
			int specialSlot = 3;
			_slotItems[specialSlot] = new SlotItem();
			_slotItems[specialSlot].Init(goSpecialItem);
			_slotItems[specialSlot].SetSlot(specialSlot);
		}

		_goGuildShop = util.Find(base.gameObject, "guild_item", false);
		_goGuildCover = util.Find(base.gameObject, "guild_empty", false);

		// This three-part guild check appears again in Refresh, RegistGuildItem and
		// ProcessCanBuyGuildItem. _guildShopItem is only used behind it.
		if (GameGlobal.Instance().OwnerGuildSeq != 0L && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null)
		{
			for (int j = 0; j < _guildShopItem.Length; j++)
			{
				_guildShopItem[j] = util.GetOrAddComponent<GuildShopItem>(util.Find(base.gameObject, string.Format("guild_item/item/item{0}", j + 1), false));
				_guildShopItem[j].Initialize(DataManager.instance._guildShopInfoBuffList[j].id);
			}
		}

		_goBtnOk = util.Find(base.gameObject, "btn_start", false);
		// Binding needs all four slot objects, including the special slot, to exist.
		UIEventListener.Get(_slotItems[0]._Go).onClick = OnButton_btn_item_0;
		UIEventListener.Get(_slotItems[1]._Go).onClick = OnButton_btn_item_1;
		UIEventListener.Get(_slotItems[2]._Go).onClick = OnButton_btn_item_2;
		UIEventListener.Get(_slotItems[3]._Go).onClick = OnButton_btn_item_3;
		UIEventListener.Get(util.Find(base.gameObject, "btn_close", false)).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(base.gameObject, "btn_prev", false)).onClick = OnButton_btn_close;
		UIEventListener.Get(_goBtnOk).onClick = OnButton_btn_ok;
		_goBtnOk.SetActive(true);
		// The back button, the backboard, btn_close and btn_prev all go through the same close
		// handler.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

		GameObject goAutoSetting = util.Find(base.gameObject, "Button_AutoSettiing", false);
		UIEventListener.Get(goAutoSetting).onClick = OnButton_btn_auto_game_setting;
		_goTitle = util.Find(base.gameObject, "user_detail_info/user_character/PI_TITLE", false);
		_pi_Title = util.GetComponent<PrefabInstance>(_goTitle);
		_pi_Title.Initialize();
	}

	/// <summary>
	/// _playType and the host/guest flags are stored before Refresh. IsAlone reads them later when
	/// the OK button is pressed.
	/// </summary>
	public void Initialize(Define.PLAY_TYPE playType, bool isGuest = false, bool isHost = false)
	{
		InitComponent();
		_playType = playType;
		_isGuest = isGuest;
		_isHost = isHost;
		Refresh();

		IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.SHOW_POPUP);
	}

	/// <summary>
	/// Rebuilds _equipInfo, copying the skill and goods references and cloning the character and
	/// dice, then redraws from GameGlobal. It restores slot and guild selections and reprices. The
	/// source skill and goods arrays must not be longer than 9 and 4.
	/// </summary>
	public void Refresh()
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

		for (int j = 0; j < GameGlobal.Instance().EquipInfo.goodsList.goodsList.Length; j++)
		{
			_equipInfo.goodsList.goodsList[j] = GameGlobal.Instance().EquipInfo.goodsList.goodsList[j];
		}

		_lblTotalPrice_Gold.text = "0";
		_lblDesc.text = string.Empty;
		_lblDesc_GuildItem.text = string.Empty;
		_guiSkillInfo.Show(GameGlobal.Instance().EquipInfo.skillList);
		_guiCharacterInfo.Show(GameGlobal.Instance().EquipInfo.character, this);
		_guiDiceInfo.Show(GameGlobal.Instance().EquipInfo.dice, GameGlobal.Instance().EquipInfo.secondDice, this);
		_guiGoodsInfo.Show(GameGlobal.Instance().EquipInfo.goodsList, this);
		ITEM_character_title itemCharacterTitle = util.GetOrAddComponent<ITEM_character_title>(_pi_Title.Instance);
		CHARACTER_TITLE_DETAIL_INFO characterTitleInfo = DataManager.instance.GetCharacterTitleInfo(GameGlobal.Instance().EquipInfo.titleID);

		if (characterTitleInfo != null)
		{
			itemCharacterTitle.Initialize(characterTitleInfo, false, false);
		}
		else
		{
			itemCharacterTitle.Initialize(null, true, false);
		}

		for (int k = 0; k < _slotItems.Length; k++)
		{
			if (_slotItems[k] != null)
			{
				_slotItems[k].SetSlot(k);
			}
		}

		SceneMessageEx currentSceneMsg = GameGlobal.Instance().currentSceneMsg;

		// When this call returns true, slot selections keep their current state and SetPrice is
		// not run here.
		if (!currentSceneMsg.ProcessTutorial<DirectionTutorialOutGame>("tutorial_instance_item"))
		{
			for (int l = 0; l < _slotItems.Length; l++)
			{
				if (_slotItems[l] != null)
				{
					SlotItem slotItem = _slotItems[l];

					if (slotItem._ItemInfoID > 0)
					{
						// ID 5 is selected only if the main dice enchant allows a second dice, a
						// second dice is equipped and one is owned. The saved preference is
						// ignored for it.
						if (slotItem._ItemInfoID == 5)
						{
							slotItem.SetSelected(false);

							if (util.IsEnableHiddenDiceEquip(GameGlobal.Instance().EquipInfo.dice.enchant_value) && GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID > 0 && slotItem._Count > 0)
							{
								slotItem.SetSelected(true);
							}
						}
						else
						{
							// Other slots restore the saved choice from PlayerPrefs, which
							// defaults to 1, meaning selected.
							bool useInstance = PlayerPrefs.GetInt(PlayerPrefsKey.USE_INSTANCE(l), 1) == 1;
							slotItem.SetSelected(useInstance);
						}
					}
				}
			}

			SetPrice();

			// With main dice enchant 5, a second dice equipped, the
			// "tutorial_instance_hidden_dice" call returning false and pending work in
			// DirectMoveManager, that work is run.
			if (GameGlobal.Instance().EquipInfo.dice.enchant_value == 5 && GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID > 0 && !currentSceneMsg.ProcessTutorial("tutorial_instance_hidden_dice") && DirectMoveManager.Instance.HasWork())
			{
				DirectMoveManager.Instance.DoWork();
			}
		}

		if (GameGlobal.Instance().OwnerGuildSeq != 0L && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null)
		{
			_goGuildCover.SetActive(false);
			_goGuildShop.SetActive(true);

			// When guild activity is not possible, every buff is shown unselected regardless of
			// saved preferences. The click handler is still bound because it repeats the check.
			if (!GuildManager.instance.ProcessIsGuildActivityPossible(false))
			{
				for (int m = 0; m < _guildShopItem.Length; m++)
				{
					_guildShopItem[m].SetInfo(false);
					UIEventListener.Get(_guildShopItem[m].gameObject).onClick = OnButton_btn_guildItem;
				}
			}
			else
			{
				for (int n = 0; n < _guildShopItem.Length; n++)
				{
					bool useGuildItem = PlayerPrefs.GetInt(PlayerPrefsKey.USE_GUILD_ITEM(n), 1) == 1;
					_guildShopItem[n].SetInfo(useGuildItem);
					UIEventListener.Get(_guildShopItem[n].gameObject).onClick = OnButton_btn_guildItem;
				}
			}

			SetPrice_GuildCoin();
		}
		else
		{
			_goGuildCover.SetActive(true);
			_goGuildShop.SetActive(false);
		}
	}

	/// <summary>
	/// Turns on the alert icon for every listed icon whose productID matches the clicked one and
	/// turns it off for all others.
	/// </summary>
	private void OnClickGuildShopItem(ITEM_guild_instance_icon item)
	{
		for (int i = 0; i < _lstGuildInstanceIcon.Count; i++)
		{
			if (_lstGuildInstanceIcon[i]._userGuildShopInfo.productID == item._userGuildShopInfo.productID)
			{
				_lstGuildInstanceIcon[i].SetAlertShopIcon(true);
			}
			else
			{
				_lstGuildInstanceIcon[i].SetAlertShopIcon(false);
			}
		}
	}

	/// <summary>
	/// Handles the server reply to a deck switch. It shows the preset name toast and redraws the
	/// cards from the updated GameGlobal equip info.
	/// </summary>
	public void OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD(P_GC_EQUIP_USER_ITEM_SKILLCARD packet)
	{
		string specialString = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", packet.index + 1);
		PopupManager.ShowToastID("SKILL_PRESET_EQUIP", specialString);
		_guiSkillInfo.Show(GameGlobal.Instance().EquipInfo.skillList);
	}

	/// <summary>
	/// Adds up the prices of selected slots that are not ID 5 and have a count of 0. Example: slots
	/// 0 and 2 at 1000 and 2500 give 3500. The label turns red when the total exceeds gold_value.
	/// Under the free privilege it shows 0 in white.
	/// </summary>
	private void SetPrice()
	{
		_totalPrice = 0L;

		for (int i = 0; i < _slotItems.Length; i++)
		{
			if (_slotItems[i] != null && _slotItems[i]._ItemInfoID != 5 && _slotItems[i]._Selected && _slotItems[i]._Count == 0)
			{
				_totalPrice += _slotItems[i]._Price;
			}
		}

		if (!_isFree)
		{
			_lblTotalPrice_Gold.text = _totalPrice.ToString("N0", ResourceManager.GetCultureInfo());

			if (_totalPrice > GameGlobal.Instance().WalletInfo.gold_value)
			{
				_lblTotalPrice_Gold.color = new Color(1f, 0f, 0f);
			}
			else
			{
				_lblTotalPrice_Gold.color = new Color(1f, 1f, 1f);
			}
		}
		else
		{
			_lblTotalPrice_Gold.text = "0";
			_lblTotalPrice_Gold.color = new Color(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Adds up the price of every selected buff not already owned. The price is read from
	/// _guildShopInfoBuffList by index. The label turns red when the total exceeds the guild coin
	/// count.
	/// </summary>
	private void SetPrice_GuildCoin()
	{
		_totalPrice_GuildCoin = 0L;

		for (int i = 0; i < _guildShopItem.Length; i++)
		{
			if (_guildShopItem[i]._isUseSelect && (_guildShopItem[i]._userGuildShop == null || _guildShopItem[i]._userGuildShop.count <= 0))
			{
				_totalPrice_GuildCoin += GuildManager.instance.GetGuildShopPrice(DataManager.instance._guildShopInfoBuffList[i]);
			}
		}

		if (_totalPrice_GuildCoin > GameGlobal.Instance().Inventory.GetGuildCoinCount())
		{
			_lblTotalPrice_GuildCoin.color = new Color(1f, 0f, 0f);
		}
		else
		{
			_lblTotalPrice_GuildCoin.color = new Color(1f, 1f, 1f);
		}

		_lblTotalPrice_GuildCoin.text = _totalPrice_GuildCoin.ToString("N0", ResourceManager.GetCultureInfo());
	}

	/// <summary>
	/// Moves the arrow and description to the clicked slot. ID 5 toggles only if a second dice is
	/// equipped, its enchant_value plus 1 is at least 6 (enchant 4 gives 5 and fails), and the main
	/// dice qualifies. Otherwise it is deselected with a toast. Other slots toggle when free or
	/// when _ItemInfoID is not -1. The result is repriced and saved.
	/// </summary>
	private void ProcessItemClick(int num)
	{
		for (int i = 0; i < _slotItems.Length; i++)
		{
			if (_slotItems[i] != null)
			{
				_slotItems[i].SetArrow(false);
			}
		}

		SlotItem slotItem = _slotItems[num];
		_lblDesc.text = slotItem._Desc;
		slotItem.SetArrow(true);

		if (slotItem._ItemInfoID == 5)
		{
			if (GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID <= 0)
			{
				PopupManager.ShowToastID("need_equip_second_dice");
				slotItem.SetSelected(false);
			}
			else if (GameGlobal.Instance().EquipInfo.secondDice.enchant_value + 1 < 6)
			{
				PopupManager.ShowToastID("lack_second_dice_grade");
				slotItem.SetSelected(false);
			}
			else if (!util.IsEnableHiddenDiceEquip(GameGlobal.Instance().EquipInfo.dice.enchant_value))
			{
				PopupManager.ShowToastID("lack_main_dice_grade");
				slotItem.SetSelected(false);
			}
			else if (slotItem._ItemInfoID != -1)
			{
				slotItem.SetSelected(!slotItem._Selected);
			}
		}
		else if (_isFree || slotItem._ItemInfoID != -1)
		{
			slotItem.SetSelected(!slotItem._Selected);
		}

		SetPrice();
		int value = slotItem._Selected ? 1 : 0;
		PlayerPrefs.SetInt(PlayerPrefsKey.USE_INSTANCE(num), value);
	}

	/// <summary>
	/// Returns true when a team mode has neither host nor guest, or when a non-team mode is not
	/// standalone. True sends the player into auto-match rather than the room scene.
	/// </summary>
	private bool IsAlone()
	{
		PlayTypeHelper.PlayTypeCategory playTypeCategory = PlayTypeHelper.Instance().GetPlayTypeCategory(_playType, false);
		if (playTypeCategory.isTeam)
		{
			if (!_isHost && !_isGuest)
			{
				return true;
			}
		}
		else if (!playTypeCategory.isStandAlone)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Items are registered before the match request so GameGlobal's dictionaries are filled when
	/// it is sent. If the send fails, false is returned and no match popup appears.
	/// </summary>
	private bool RequestAutoMatch()
	{
		RegistInstanceItem();
		RegistGuildItem();
		bool sent = NetworkProcess.Instance().Send_CG_AUTO_MATCH(_playType, GameGlobal.Instance().curMapID, -1, -1);

		if (!sent)
		{
			return sent;
		}
		else
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.COMMON_MATCH
			});

			return true;
		}
	}

	/// <summary>
	/// Rebuilds _curInstanceDic keyed by slot index. (true, seq) uses an owned item and (false,
	/// item ID) is the alternative. Outside ID 5, an owned item is used by seq only when not free.
	/// When free, or when none is owned, the ID is registered unless it is -1. Unselected slots add
	/// nothing.
	/// </summary>
	private void RegistInstanceItem()
	{
		GameGlobal.Instance()._curInstanceDic.Clear();

		for (int i = 0; i < 4; i++)
		{
			if (_slotItems[i] != null)
			{
				SlotItem slotItem = _slotItems[i];

				if (slotItem._Selected)
				{
					if (slotItem._ItemInfoID == 5)
					{
						if (slotItem._Count > 0)
						{
							if (slotItem._OtherItemSeq != -1L)
							{
								GameGlobal.Instance()._curInstanceDic.Add(i, new KeyValuePair<bool, long>(true, slotItem._OtherItemSeq));
							}
						}
						else if (slotItem._ItemInfoID != -1)
						{
							GameGlobal.Instance()._curInstanceDic.Add(i, new KeyValuePair<bool, long>(false, slotItem._ItemInfoID));
						}
					}
					else if (!_isFree && slotItem._Count > 0)
					{
						if (slotItem._OtherItemSeq != -1L)
						{
							GameGlobal.Instance()._curInstanceDic.Add(i, new KeyValuePair<bool, long>(true, slotItem._OtherItemSeq));
						}
					}
					else if (slotItem._ItemInfoID != -1)
					{
						GameGlobal.Instance()._curInstanceDic.Add(i, new KeyValuePair<bool, long>(false, slotItem._ItemInfoID));
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds _curGuildShopItemDic keyed by buff index. An unselected buff gets (0, buff id). A
	/// selected buff not owned gets (1, buff id). A selected owned buff gets (2, owned seq).
	/// Nothing is registered outside a guild.
	/// </summary>
	private void RegistGuildItem()
	{
		GameGlobal.Instance()._curGuildShopItemDic.Clear();

		if (GameGlobal.Instance().OwnerGuildSeq != 0L && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null)
		{
			for (int i = 0; i < _guildShopItem.Length; i++)
			{
				GuildShopItem guildShopItem = _guildShopItem[i];
				GUILD_SHOP_INFO_BUFF gUILD_SHOP_INFO_BUFF = DataManager.instance._guildShopInfoBuffList[i];

				if (!guildShopItem._isUseSelect)
				{
					GameGlobal.Instance()._curGuildShopItemDic.Add(i, new KeyValuePair<int, long>(0, gUILD_SHOP_INFO_BUFF.id));
				}
				else if (guildShopItem._userGuildShop == null || guildShopItem._userGuildShop.count <= 0)
				{
					if (gUILD_SHOP_INFO_BUFF.id != -1)
					{
						GameGlobal.Instance()._curGuildShopItemDic.Add(i, new KeyValuePair<int, long>(1, gUILD_SHOP_INFO_BUFF.id));
					}
				}
				else if (guildShopItem._userGuildShop != null && guildShopItem._userGuildShop.count > 0 && gUILD_SHOP_INFO_BUFF.id != -1)
				{
					GameGlobal.Instance()._curGuildShopItemDic.Add(i, new KeyValuePair<int, long>(2, guildShopItem._userGuildShop.seq));
				}
			}
		}
	}

	/// <summary>
	/// When not free, the prices of selected unowned slots other than ID 5 are summed per currency,
	/// then each currency is checked with util.CheckWallet. Example: two gold slots at 1000 and 500
	/// make one check of 1500. ID 5 is then checked separately even under the free privilege, and
	/// the first failure returns false.
	/// </summary>
	private bool ProcessCanBuyInstanceItem()
	{
		if (!GameGlobal.Instance().privileageInfo.freeInstanceItemIAP)
		{
			Dictionary<int, long> dictionary = new Dictionary<int, long>();

			for (int i = 0; i < 4; i++)
			{
				if (_slotItems[i] != null)
				{
					SlotItem slotItem = _slotItems[i];

					if (slotItem._Selected)
					{
						if (slotItem._Count <= 0)
						{
							if (slotItem._ItemInfoID != 5)
							{
								if (!dictionary.ContainsKey(slotItem._PriceType))
								{
									dictionary.Add(slotItem._PriceType, slotItem._Price);
								}
								else
								{
									Dictionary<int, long> dictionary2 = dictionary;
									int priceType = slotItem._PriceType;
									dictionary2[priceType] += slotItem._Price;
								}
							}
						}
					}
				}
			}

			Dictionary<int, long>.Enumerator enumerator = dictionary.GetEnumerator();

			while (enumerator.MoveNext())
			{
				if (!util.CheckWallet((Define.ITEM_TYPE)enumerator.Current.Key, enumerator.Current.Value, this, false))
				{
					return false;
				}
			}
		}

		for (int j = 0; j < 4; j++)
		{
			if (_slotItems[j] != null)
			{
				SlotItem slotItem2 = _slotItems[j];

				if (slotItem2._Selected)
				{
					if (slotItem2._Count <= 0)
					{
						if (slotItem2._ItemInfoID == 5 && !util.CheckWallet((Define.ITEM_TYPE)slotItem2._PriceType, slotItem2._Price, this, false))
						{
							return false;
						}
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Fails only when the player is in a guild and holds fewer guild coins than
	/// _totalPrice_GuildCoin. Outside a guild it always passes.
	/// </summary>
	private bool ProcessCanBuyGuildItem()
	{
		if (GameGlobal.Instance().OwnerGuildSeq != 0L && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null && GameGlobal.Instance().Inventory.GetGuildCoinCount() < _totalPrice_GuildCoin)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Rejects the card if any equipped card, including the one in the target slot, has the same
	/// type. Every entry must be non-null with an ID in the map. Accepted cards go into the preview
	/// as placeholders with seq and limittime -1.
	/// </summary>
	public bool SetSkillCardItem(int index, int ItemID)
	{
		ITEM_SKILLCARD iTEM_SKILLCARD = DataManager.instance._itemSkillCardMap[ItemID];

		for (int i = 0; i < _equipInfo.skillList.skillList.Length; i++)
		{
			ITEM_SKILLCARD iTEM_SKILLCARD2 = DataManager.instance._itemSkillCardMap[_equipInfo.skillList.skillList[i].iteminfo_skill_ID];

			if (iTEM_SKILLCARD.type == iTEM_SKILLCARD2.type)
			{
				return false;
			}
		}

		USER_ITEM_SKILL uSER_ITEM_SKILL = new USER_ITEM_SKILL();
		uSER_ITEM_SKILL.iteminfo_skill_ID = ItemID;
		uSER_ITEM_SKILL.seq = -1L;
		uSER_ITEM_SKILL.limittime = -1L;
		_equipInfo.skillList.skillList[index] = uSER_ITEM_SKILL;
		_guiSkillInfo.Show(_equipInfo.skillList);
		return true;
	}

	/// <summary>
	/// Puts a placeholder character with seq -1, grade 6 and the maximum experience for grade type
	/// 8 into the preview, then redraws it.
	/// </summary>
	public bool SetCharacterItem(int ItemID)
	{
		USER_ITEM_CHARACTER uSER_ITEM_CHARACTER = new USER_ITEM_CHARACTER();
		uSER_ITEM_CHARACTER.seq = -1L;
		uSER_ITEM_CHARACTER.iteminfo_char_ID = ItemID;
		uSER_ITEM_CHARACTER.grade = 6;
		uSER_ITEM_CHARACTER.exp = Character.MaxExp(ItemID, Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8);
		_equipInfo.character = uSER_ITEM_CHARACTER;
		_guiCharacterInfo.Show(_equipInfo.character, this);
		return true;
	}

	/// <summary>
	/// The preview dice gets an enchant value one below the maximum from _diceEnchantInfoMap, which
	/// must contain ItemID.
	/// </summary>
	public bool SetDiceItem(int ItemID)
	{
		USER_ITEM_DICE uSER_ITEM_DICE = new USER_ITEM_DICE();
		uSER_ITEM_DICE.seq = -1L;
		uSER_ITEM_DICE.grade = 0;
		uSER_ITEM_DICE.enchant_value = DataManager.instance._diceEnchantInfoMap[ItemID].enchantValueMax - 1;
		uSER_ITEM_DICE.iteminfo_dice_ID = ItemID;
		_equipInfo.dice = uSER_ITEM_DICE;
		_guiDiceInfo.Show(_equipInfo.dice, _equipInfo.secondDice, this);
		return true;
	}

	/// <summary>
	/// Skips null entries and entries with ID 0. Rejects goods whose type is already equipped, then
	/// places a grade 3, maximum-experience placeholder at index and redraws.
	/// </summary>
	public bool SetGoodsItem(int index, int ItemID)
	{
		ITEM_GOODS iTEM_GOODS = DataManager.instance._itemGoodsMap[ItemID];

		for (int i = 0; i < _equipInfo.goodsList.goodsList.Length; i++)
		{
			if (_equipInfo.goodsList.goodsList[i] != null && _equipInfo.goodsList.goodsList[i].iteminfo_ID != 0)
			{
				ITEM_GOODS iTEM_GOODS2 = DataManager.instance._itemGoodsMap[_equipInfo.goodsList.goodsList[i].iteminfo_ID];

				if (iTEM_GOODS.type == iTEM_GOODS2.type)
				{
					return false;
				}
			}
		}

		USER_ITEM_GOODS uSER_ITEM_GOODS = new USER_ITEM_GOODS();
		uSER_ITEM_GOODS.seq = -1L;
		uSER_ITEM_GOODS.iteminfo_ID = ItemID;
		uSER_ITEM_GOODS.grade = 3;
		uSER_ITEM_GOODS.exp = Goods.MaxExp(ItemID);
		_equipInfo.goodsList.goodsList[index] = uSER_ITEM_GOODS;
		_guiGoodsInfo.Show(_equipInfo.goodsList, this);
		return true;
	}

	/// <summary>
	/// The auto-setting child popup is hidden before this popup is closed through PopupManager.
	/// </summary>
	private void Close()
	{
		if (_goAutoPlaySettingPopup != null)
		{
			_goAutoPlaySettingPopup.SetActive(false);
		}

		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
	}

	/// <summary>
	/// With no arg the popup just closes. Otherwise it closes and opens the settings popup, passing
	/// this popup's ARG back so settings can return to the same step.
	/// </summary>
	private void OnButton_btn_close(GameObject goBtn)
	{
		if (_PopupInfo.arg == null)
		{
			Close();
		}
		else
		{
			POPUP_common_popup_setting.ARG aRG = new POPUP_common_popup_setting.ARG();
			aRG._IsInstancePopup = true;
			aRG._InstancePopupArg = (_PopupInfo.arg as POPUP_common_popup_instance.ARG);
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.SETTINGS;
			popupInfo.arg = aRG;
			PopupManager.CloseAndShowPopupEx(_PopupInfo, base.gameObject, popupInfo, null);
		}
	}

	/// <summary>
	/// Checks run in order: currency for slot items, guild coins (toast on failure), then play
	/// mode. Non-alone play registers items and moves to the room scene. Alone play requests
	/// auto-match and closes only if the request was sent.
	/// </summary>
	private void OnButton_btn_ok(GameObject btnobj)
	{
		if (ProcessCanBuyInstanceItem())
		{
			if (!ProcessCanBuyGuildItem())
			{
				PopupManager.ShowToastID("s_guild_donate_less");
			}
			else if (!IsAlone())
			{
				RegistInstanceItem();
				RegistGuildItem();
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_ROOM, false, false);
				Close();
			}
			else
			{
				bool sent = RequestAutoMatch();

				if (sent)
				{
					Close();
				}
			}
		}
	}

	/// <summary>
	/// Goes through ProcessItemClick for every unlocked, unselected slot, so the same rules,
	/// pricing and saving apply. The arrow ends on the last slot processed. Every slot must be
	/// non-null.
	/// </summary>
	private void OnButton_btn_all_select(GameObject goBtn)
	{
		for (int i = 0; i < _slotItems.Length; i++)
		{
			if (!_slotItems[i]._IsLock && !_slotItems[i]._Selected)
			{
				ProcessItemClick(i);
			}
		}
	}

	private void OnButton_btn_item_0(GameObject goBtn)
	{
		ProcessItemClick(0);
	}

	private void OnButton_btn_item_1(GameObject goBtn)
	{
		ProcessItemClick(1);
	}

	private void OnButton_btn_item_2(GameObject goBtn)
	{
		ProcessItemClick(2);
	}

	private void OnButton_btn_item_3(GameObject goBtn)
	{
		ProcessItemClick(3);
	}

	/// <summary>
	/// The auto-setting popup prefab is instantiated as a child on first use, then reused and
	/// reshown.
	/// </summary>
	private void OnButton_btn_auto_game_setting(GameObject btn_obj)
	{
		if (_goAutoPlaySettingPopup == null)
		{
			GameObject prefab = ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_AUTOSETTING");
			_goAutoPlaySettingPopup = util.AddChild(base.gameObject, prefab);
		}

		_goAutoPlaySettingPopup.SetActive(true);
		_goAutoPlaySettingPopup.GetComponent<PopupAutoPlaySetting>().Show(null);
	}

	private void OnButton_btn_guildItem(GameObject go)
	{
		// The buff index comes from the GameObject name: "item3" becomes 3, minus one gives 2.
		// Names must follow the "itemN" form.
		int index = Convert.ToInt32(go.name.Replace("item", string.Empty)) - 1;

		for (int i = 0; i < _guildShopItem.Length; i++)
		{
			_guildShopItem[i].SetArrow(false);
		}

		// Arrows are cleared before this check, so a refused click leaves no buff marked.
		if (GuildManager.instance.ProcessIsGuildActivityPossible(true))
		{
			_guildShopItem[index].SetArrow(true);
			_guildShopItem[index].SetInfo(!_guildShopItem[index]._isUseSelect);

			if (!_guildShopItem[index]._isUseSelect)
			{
				PlayerPrefs.SetInt(PlayerPrefsKey.USE_GUILD_ITEM(index), 0);
			}
			else
			{
				PlayerPrefs.SetInt(PlayerPrefsKey.USE_GUILD_ITEM(index), 1);
			}

			GUILD_SHOP_INFO_BUFF gUILD_SHOP_INFO_BUFF = DataManager.instance._guildShopInfoBuffList[index];
			// Takes the buff-index row matching the current guild level from
			// _guildShopBuffIndexMap.
			GUILD_SHOP_BUFF_INDEX gUILD_SHOP_BUFF_INDEX = DataManager.instance._guildShopBuffIndexMap[gUILD_SHOP_INFO_BUFF.buffIndex].Find(x => x.level == GuildManager.instance.GetGuildLevel());

			// When sys_Buff_ID is -1, the ability value is scaled by type: type 0 times 0.5, type
			// 3 times 0.2, type 5 times 0.1, each with "%" appended, and other types unscaled.
			// Example: type 0 with value 10 gives "5%". Otherwise sys_Value is shown.
			if (gUILD_SHOP_BUFF_INDEX.sys_Buff_ID == -1)
			{
				string abilityText = string.Empty;

				if (gUILD_SHOP_BUFF_INDEX.ability_Type == 0)
				{
					abilityText = gUILD_SHOP_BUFF_INDEX.ability_Value * 0.5f + "%";
				}
				else if (gUILD_SHOP_BUFF_INDEX.ability_Type == 3)
				{
					abilityText = gUILD_SHOP_BUFF_INDEX.ability_Value * 0.2f + "%";
				}
				else if (gUILD_SHOP_BUFF_INDEX.ability_Type == 5)
				{
					abilityText = gUILD_SHOP_BUFF_INDEX.ability_Value * 0.1f + "%";
				}
				else
				{
					abilityText = gUILD_SHOP_BUFF_INDEX.ability_Value.ToString();
				}

				_lblDesc_GuildItem.text = StringManager.Instance().Format(gUILD_SHOP_INFO_BUFF.descStringIndex, abilityText);
			}
			else
			{
				_lblDesc_GuildItem.text = StringManager.Instance().Format(gUILD_SHOP_INFO_BUFF.descStringIndex, gUILD_SHOP_BUFF_INDEX.sys_Value);
			}

			SetPrice_GuildCoin();
		}
	}
}
