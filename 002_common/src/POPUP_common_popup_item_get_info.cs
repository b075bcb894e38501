/*
 * Shows where an item can be obtained. The left side previews the item according to its type; the
 * right side shows a description and a list of places to get it. OnInitialized reads ARG and then
 * calls Comp.Initialize, which caches widgets and turns each grid child into a row component.
 * RefreshLeft builds the preview, and RefreshRight fills the rows from GetItemPlaceInfo. Rows
 * bound to place data call back OnClickItem, which passes the place ID to DirectMoveManager if a
 * move is allowed. Rows built from plain string keys show text only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class POPUP_common_popup_item_get_info : POPUP_Base
{
	/// <summary>
	/// itemType holds a Define.ITEM_TYPE value as an int. For characters, grade and level are used
	/// directly. For dice, grade becomes enchant_value. For goods, grade is kept and level is
	/// turned into minimum exp.
	/// </summary>
	public class ARG
	{
		public int itemType;
		public int itemInfoID;
		public int grade;
		public int level;
	}

	private ARG _arg;
	/// <summary>
	/// Filled by Initialize inside InitComponent; both Refresh methods read it, so InitComponent
	/// must run first.
	/// </summary>
	private Comp _c = new Comp();

	public class InfoItem
	{
		public GameObject owner;
		public UILabel lblItemName;
		public UITexture txtrItem;
		public REWARD_ITEM_INFO reward;
	}

	private void InitComponent()
	{
		_c.Initialize(this);
		UIEventListener.Get(util.Find(gameObject, "main/btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
	}

	/// <summary>
	/// _arg is cast with a direct cast, so an arg of another type throws here rather than leaving
	/// _arg null.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		_arg = (ARG)_PopupInfo.arg;

		InitComponent();
		RefreshLeft();
		RefreshRight();
	}

	/// <summary>
	/// Exactly one of the five dedicated pivots is active for their types. Any other type, such as
	/// dice dust or tickets, falls through to the final else, which switches on the common pivot.
	/// </summary>
	private void RefreshLeft()
	{
		_c._goPivotCharacter.SetActive(_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER);
		_c._goPivotSkillCard.SetActive(_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD);
		_c._goPivotDice.SetActive(_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE);
		_c._goPivotGoods.SetActive(_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS);
		_c._goPivotSelection.SetActive(_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX);
		_c._goPivotCommon.SetActive(false);

		// character
		if (_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			// Instantiates the character info prefab under the pivot on the pivot's layer and
			// hides its background. It then drives the added component directly with a synthetic
			// PopupInfo instead of opening it through PopupManager, calling InitComponent before
			// Refresh(false).
			UnityEngine.GameObject goPrefab = ResourceManager.Load("Prefab/COMPLETE_POPUP_CHARACTER_ALERT_INFO") as UnityEngine.GameObject;
			UnityEngine.GameObject goItem = ResourceManager.Instantiate(goPrefab, _c._goPivotCharacter.transform, _c._goPivotCharacter.layer);
			GUIManager.Instance.ChangePanelDepth(goItem, _c._goPivotCharacter.layer, 0);
			util.Find(goItem, "background").SetActive(false);
			POPUP_complete_popup_character_alert_info item_character = goItem.AddComponent<POPUP_complete_popup_character_alert_info>();
			POPUP_complete_popup_character_alert_info.CharacterArgData arg = new POPUP_complete_popup_character_alert_info.CharacterArgData();
			arg._char_item_info_id = _arg.itemInfoID;
			arg._grade = _arg.grade;
			arg._level = _arg.level;
			
			item_character._PopupInfo = new PopupInfo();
			item_character._PopupInfo.arg = arg;
			item_character.InitComponent();
			item_character.Refresh(false);
		}
		// skillcard
		else if (_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
		{
			UnityEngine.GameObject goPrefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as UnityEngine.GameObject;

			UnityEngine.GameObject goItem = ResourceManager.Instantiate(goPrefab, _c._goPivotSkillCard.transform, _c._goPivotSkillCard.layer);
			ITEM_skillcard_large_list skillcard = goItem.AddComponent<ITEM_skillcard_large_list>();
			ITEM_SKILLCARD cd = DataManager.instance._itemSkillCardMap[_arg.itemInfoID];
			// The card is built from a user-item record with seq -1 and only the info ID set.
			SkillCard cd2 = SkillCard.Create(new USER_ITEM_SKILL
			{
				seq = -1
				, iteminfo_skill_ID = _arg.itemInfoID
			});

			skillcard.Initialize(cd2);
		}
		// dice
		else if (_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
		{
			// Same pattern as the character preview: the prefab goes under the dice pivot, its
			// background is hidden, and it is fed a built USER_ITEM_DICE.
			UnityEngine.GameObject goPrefab = ResourceManager.Load("Prefab/COMMON_POPUP_DICE_INFO") as UnityEngine.GameObject;
			UnityEngine.GameObject goItem = ResourceManager.Instantiate(goPrefab, _c._goPivotDice.transform, _c._goPivotDice.layer);
			util.Find(goItem, "background").SetActive(false);
			
			POPUP_common_popup_dice_info item_dice = goItem.AddComponent<POPUP_common_popup_dice_info>();
			POPUP_common_popup_dice_info.ARG arg = new POPUP_common_popup_dice_info.ARG();
			USER_ITEM_DICE dice = new USER_ITEM_DICE();
			dice.iteminfo_dice_ID = _arg.itemInfoID;
			dice.enchant_value = _arg.grade;
			arg._userItemDice = dice;
			
			item_dice._PopupInfo = new PopupInfo();
			item_dice._PopupInfo.arg = arg;
			item_dice.InitComponent();
			item_dice.Refresh();
		}
		// goods
		else if (_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
		{
			// Goods preview: exp is the minimum exp for the requested level. The trial end is set
			// when trialTime is positive, treating trialTime as days. For example, trialTime 3
			// gives now + 259200 - 1 = now + 259199 seconds.
			long exp = Goods.LevelToExpMin(_arg.itemInfoID, _arg.level);
			ITEM_GOODS itemGoods = DataManager.instance._itemGoodsMap[_arg.itemInfoID];

			USER_ITEM_GOODS uig = new USER_ITEM_GOODS();
			uig.iteminfo_ID = _arg.itemInfoID;
			uig.grade = _arg.grade;
			uig.exp = exp;
			uig.trial_IteminfoID = itemGoods.trialID;
			if (itemGoods.trialTime > 0)
				uig.trialtime = TimeManager.GetCurrntUTCTime() + itemGoods.trialTime * 24 * 60 * 60 - 1;

			Goods goods = Goods.Create(uig);
			_c._itemGoodsSmallList.OnInitialized(goods);
			_c._lblGoodsDesc.text = goods._desc;
			_c._lblGoodsName.text = goods._name;
		}
		else if (_arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
		{
			// Selection boxes replace the right-hand info panel with info_selection, so the
			// description RefreshRight writes sits in a hidden panel.
			util.Find(gameObject, "main/right/info").SetActive(false);
			util.Find(gameObject, "main/right/info_selection").SetActive(true);

			ITEM_SELECTION_BOX data = DataManager.instance._itemSelectionBoxMap[_arg.itemInfoID];
			_c._lblSelectionName.text = StringManager.Instance().GetString(data.nameIndex);
			_c._lblSelectionDesc.text = string.Empty;

			// Reward names are joined with newlines and no leading newline; three rewards A, B and
			// C give "A\nB\nC".
			bool isFirst = true;
			foreach(SELECTION_BOX_PROB d in DataManager.instance.GetSelectionBoxProbMap(_arg.itemInfoID).Values)
			{
				if (isFirst)
					isFirst = false;
				else
					_c._lblSelectionDesc.text += "\n";

				_c._lblSelectionDesc.text += StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)d.rewardItemInfo.reward_ItemType, d.rewardItemInfo.reward_iteminfoID);
			}

			// The collider is sized to the label and centred half its height below the pivot; a
			// height of 200 gives a centre of (0, -100).
			util.GetComponent<BoxCollider>(_c._lblSelectionDesc.gameObject).size = _c._lblSelectionDesc.localSize;
			util.GetComponent<BoxCollider>(_c._lblSelectionDesc.gameObject).center = new Vector2(0.0f, -(_c._lblSelectionDesc.localSize.y / 2.0f));

			string tex = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_arg.itemType, _arg.itemInfoID);
			UtilForNGUI.SetTexture2(_c._texSelectionIco, tex);
		}
		else
		{
			// Fallback for every type without its own pivot: only a name and an icon, both looked
			// up from the item type and ID.
			_c._goPivotCommon.SetActive(true);
			_c._lblCommonName.text = StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)_arg.itemType, _arg.itemInfoID);
			
			string tex = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_arg.itemType, _arg.itemInfoID);
			UtilForNGUI.SetTexture2(_c._texCommonIco, tex);
		}
	}

	/// <summary>
	/// Holds the localised description and the raw comma-separated tokens. A token may be a numeric
	/// place ID, a string key or empty.
	/// </summary>
	private class ItemPlaceInfo
	{
		public string _itemGetPlaceInfoDesc;
		public List<string> _lstItemGetPlaceInfoID = new List<string>();
	}

	/// <summary>
	/// With no info, the row grid and the link section are hidden and the description stays empty.
	/// Otherwise rows are filled in order. A numeric token binds a clickable place row, or is
	/// skipped if that place ID is unknown. An empty token is skipped. Any other token becomes a
	/// text-only row. For example, "5,abc,,7" with place 7 unknown gives two rows, 5 and abc, and
	/// hides the rest.
	/// </summary>
	private void RefreshRight()
	{
		_c._lblDesc.text = string.Empty;

		ItemPlaceInfo itemPlaceInfo = GetItemPlaceInfo((Define.ITEM_TYPE)_arg.itemType, _arg.itemInfoID);
		if (itemPlaceInfo == null)
		{
			_c._grid.gameObject.SetActive(false);
			util.Find(gameObject, "main/right/link").SetActive(false);
			return;
		}

		_c._lblDesc.text = itemPlaceInfo._itemGetPlaceInfoDesc;

		int index = 0;
		for (int i = 0; i < itemPlaceInfo._lstItemGetPlaceInfoID.Count; i++)
		{
			int dataID = 0;
			// int.TryParse accepts surrounding spaces, so " 5" counts as an ID even though Split
			// does not trim.
			if (int.TryParse(itemPlaceInfo._lstItemGetPlaceInfoID[i], out dataID))
			{
				ITEM_GET_PLACE_INFO itemGetInfo = DataManager.instance.GetItemGetPlaceInfo(dataID);
				if (itemGetInfo != null)
				{
					POPUP_common_popup_item_get_info_item item = _c._lstItem[index];
					item.gameObject.SetActive(true);
					item.Refresh(itemGetInfo);
					index++;
				}
			}
			else
			{
				if (string.IsNullOrEmpty(itemPlaceInfo._lstItemGetPlaceInfoID[i]))
					continue;

				POPUP_common_popup_item_get_info_item item = _c._lstItem[index];
				item.gameObject.SetActive(true);
				item.Refresh(itemPlaceInfo._lstItemGetPlaceInfoID[i]);
				index++;
			}
		}

		// index now counts the rows used, so every row from there to the end is hidden.
		for (int i = index; i < _c._lstItem.Count; i++)
		{
			_c._lstItem[i].gameObject.SetActive(false);
		}

		// The grid is repositioned after the rows are toggled, and its parent scroll view is reset
		// so the list starts at its beginning.
		_c._grid.Reposition();
		_c._grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

		// The link section is shown only if at least one row was filled.
		util.Find(gameObject, "main/right/link").SetActive(index > 0);
	}

	/// <summary>
	/// The database lookups use _arg's fields while the switch uses the parameters; the only caller
	/// passes _arg's values, so both agree. Sources are tried in order: DataManager's get-info
	/// table, then WebDataManager's, then the item type's own table. A missing ID in that table
	/// returns null, and a type outside the switch leaves both values null.
	/// </summary>
	private ItemPlaceInfo GetItemPlaceInfo(Define.ITEM_TYPE itemType, int itemInfoID)
	{
		string itemDesc = null;
		string itemGetPlaceInfo = null;
		ITEM_GET_INFO itemGetInfo = DataManager.instance.GetItemGetInfo(_arg.itemType, _arg.itemInfoID);
		if (itemGetInfo == null)
		{
			itemGetInfo = WebDataManager.instance.GetItemGetInfo(_arg.itemType, _arg.itemInfoID);
			if (itemGetInfo == null)
			{
				switch (itemType)
				{
					case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD:
						{
							if (DataManager.instance._itemSkillCardMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemSkillCardMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemSkillCardMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET:
						{
							if (DataManager.instance._itemSkillcardTicketMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemSkillcardTicketMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemSkillcardTicketMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER:
						{
							if (DataManager.instance._itemCharacterMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemCharacterMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemCharacterMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET:
						{
							if (DataManager.instance._itemCharacterTicketMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemCharacterTicketMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemCharacterTicketMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_DICE:
						{
							if (DataManager.instance._itemDiceMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemDiceMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemDiceMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST:
						{
							if (DataManager.instance._itemDiceDustMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemDiceDustMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemDiceDustMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_GOODS:
						{
							if (DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemGoodsMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemGoodsMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET:
						{
							if (DataManager.instance._itemGoodsTicketMap.ContainsKey(itemInfoID) == false)
								return null;

							itemDesc = DataManager.instance._itemGoodsTicketMap[itemInfoID].itemGetPlaceInfoDesc;
							itemGetPlaceInfo = DataManager.instance._itemGoodsTicketMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
                    case Define.ITEM_TYPE.ITEM_TYPE_CRAFT:
                        {
                            if (DataManager.instance._item_craft_map.ContainsKey(itemInfoID) == false)
                                return null;

                            itemDesc = DataManager.instance._item_craft_map[itemInfoID].itemGetPlaceInfoDesc;
                            itemGetPlaceInfo = DataManager.instance._item_craft_map[itemInfoID].itemGetPlaceInfoID;
                        }
                        break;
					case Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX:
						{
							if (DataManager.instance._itemTimeBoxMap.ContainsKey(itemInfoID) == false)
								return null;

							// Time boxes supply their desc field as the description instead of
							// itemGetPlaceInfoDesc.
							itemDesc = DataManager.instance._itemTimeBoxMap[itemInfoID].desc;
							itemGetPlaceInfo = DataManager.instance._itemTimeBoxMap[itemInfoID].itemGetPlaceInfoID;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX:
						{
							if (DataManager.instance._itemRandomBoxtMap.ContainsKey(itemInfoID) == false)
								return null;

							itemGetPlaceInfo = DataManager.instance._itemRandomBoxtMap[itemInfoID].itemGetPlaceInfoID;
							itemDesc = DataManager.instance._itemRandomBoxtMap[itemInfoID].itemGetPlaceInfoDesc;
						}
						break;
					case Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX:
						{
							if (DataManager.instance._itemSelectionBoxMap.ContainsKey(itemInfoID) == false)
								return null;

							itemGetPlaceInfo = DataManager.instance._itemSelectionBoxMap[itemInfoID].itemGetPlaceInfoID;
							itemDesc = DataManager.instance._itemSelectionBoxMap[itemInfoID].itemGetPlaceInfoDesc;
						}
						break;
				}
			}
			else
			{
				itemDesc = itemGetInfo.itemDesc;
				itemGetPlaceInfo = itemGetInfo.itemGetPlaceInfoID;
			}
		}

		// This block is also how a DataManager hit is used: the first branch assigns nothing in
		// that case, so both values are still empty and are filled here. After a per-type fallback
		// that leaves both empty, the same lookups miss again and the method returns null.
		if (string.IsNullOrEmpty(itemDesc) && string.IsNullOrEmpty(itemGetPlaceInfo))
		{
			itemGetInfo = DataManager.instance.GetItemGetInfo(_arg.itemType, _arg.itemInfoID);
			if (itemGetInfo == null)
			{
				itemGetInfo = WebDataManager.instance.GetItemGetInfo(_arg.itemType, _arg.itemInfoID);
				if (itemGetInfo == null)
				{
					return null;
				}
			}

			itemDesc = itemGetInfo.itemDesc;
			itemGetPlaceInfo = itemGetInfo.itemGetPlaceInfoID;
		}

		ItemPlaceInfo itemPlaceInfo = new ItemPlaceInfo();
		itemPlaceInfo._itemGetPlaceInfoDesc = StringManager.Instance().GetString(itemDesc);

		if (string.IsNullOrEmpty(itemGetPlaceInfo) == false)
		{
			// Split keeps empty entries, such as those from ",," or a trailing comma; RefreshRight
			// skips them.
			string[] split = itemGetPlaceInfo.Split(',');
			for (int i = 0; i < split.Length; i++)
			{
				itemPlaceInfo._lstItemGetPlaceInfoID.Add(split[i]);
			}
		}

		return itemPlaceInfo;
	}

	#region DIRECT UI CALLBACK FUNCTION
	/// <summary>
	/// Null data comes from text-only rows, so tapping them does nothing. This popup is not closed
	/// when a move starts.
	/// </summary>
	public void OnClickItem(ITEM_GET_PLACE_INFO data)
	{
        if (data == null)
        {
            return;
        }

        if (DirectMoveManager.Instance.ProcessCanMove(data.ID) == false)
        {
            return;
        }

		DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, data.ID);
	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion

	#region COMPONENT
	/// <summary>
	/// Added at runtime to each grid child. Initialize must run before either Refresh, since it
	/// caches the label and the owner the click calls back.
	/// </summary>
	public class POPUP_common_popup_item_get_info_item : MonoBehaviour
	{
		private ITEM_GET_PLACE_INFO _data;
		private POPUP_common_popup_item_get_info _owner;

		private UILabel _lblName;

		private void InitComponent()
		{
			_lblName = util.GetComponent<UILabel>(gameObject, "lb_name");
			UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
		}

		public void Initialize(POPUP_common_popup_item_get_info owner)
		{
			_owner = owner;
			InitComponent();
		}

		public void Refresh(ITEM_GET_PLACE_INFO data)
		{
			_data = data;
			_lblName.text = StringManager.Instance().GetString(data.stringIndex);
		}

		/// <summary>
		/// Clears _data so that a tap on this row is ignored by OnClickItem.
		/// </summary>
		public void Refresh(string strKey)
		{
			_data = null;
			_lblName.text = StringManager.Instance().GetString(strKey);
		}

		private void OnButton_btn_click(GameObject go)
		{
			_owner.OnClickItem(_data);
		}
	}

	/// <summary>
	/// Caches the widgets by fixed child paths under the popup root; the paths must match the
	/// prefab.
	/// </summary>
	private class Comp
	{
		public GameObject _goPivotCommon;
		public GameObject _goPivotCharacter;
		public GameObject _goPivotSkillCard;
		public GameObject _goPivotDice;
		public GameObject _goPivotGoods;
		public GameObject _goPivotSelection;

		public UITexture _texCommonIco;
		public UILabel _lblCommonName;

		public UILabel _lblGoodsName;
		public UILabel _lblGoodsDesc;
		public ITEM_goods_small_list _itemGoodsSmallList;

		public UITexture _texSelectionIco;
		public UILabel _lblSelectionName;
		public UILabel _lblSelectionDesc;

		public UILabel _lblDesc;
		public UIGrid _grid;
		public List<POPUP_common_popup_item_get_info_item> _lstItem = new List<POPUP_common_popup_item_get_info_item>();

		public void Initialize(POPUP_common_popup_item_get_info owner)
		{
			GameObject goWindow = owner.gameObject;
			this._goPivotCommon = util.Find(goWindow, "main/left/common_pivot");
			this._goPivotCharacter = util.Find(goWindow, "main/left/character_pivot");
			this._goPivotSkillCard = util.Find(goWindow, "main/left/skill_pivot");
			this._goPivotDice = util.Find(goWindow, "main/left/dice_pivot");
			this._goPivotGoods = util.Find(goWindow, "main/left/goods_pivot");
			this._goPivotSelection = util.Find(goWindow, "main/left/selection_pivot");

			this._lblCommonName = util.GetComponent<UILabel>(_goPivotCommon, "lb_name");
			this._texCommonIco = util.GetComponent<UITexture>(_goPivotCommon, "ico");

			this._lblGoodsName = util.GetComponent<UILabel>(_goPivotGoods, "info/lb_name");
			this._lblGoodsDesc = util.GetComponent<UILabel>(_goPivotGoods, "info/lb_desc");
			PrefabInstance piGoods = util.GetComponent<PrefabInstance>(_goPivotGoods, "PI_ICON");
			// Initialize is called on the PrefabInstance before its Instance is read and given the
			// goods list component.
			piGoods.Initialize();
			this._itemGoodsSmallList = util.GetOrAddComponent<ITEM_goods_small_list>(piGoods.Instance);

			this._texSelectionIco = util.GetComponent<UITexture>(_goPivotSelection, "ico");
			this._lblSelectionName = util.GetComponent<UILabel>(_goPivotSelection, "lb_name");
			// The selection description label lives under the right-side info_selection scroll
			// view, not under the selection pivot.
			this._lblSelectionDesc = util.GetComponent<UILabel>(util.Find(goWindow, "main/right/info_selection/ScrollView/grid/lb_info"));

			this._lblDesc = util.GetComponent<UILabel>(goWindow, "main/right/info/lb_info");

			GameObject goGrid = util.Find(goWindow, "main/right/link/ScrollView/grid");
			this._grid = goGrid.GetComponent<UIGrid>();
			// Every grid child becomes a row that starts hidden, so the number of children is the
			// number of place rows available.
			for (int i = 0; i < goGrid.transform.childCount; i++)
			{
				UnityEngine.Transform tr = goGrid.transform.GetChild(i);
				POPUP_common_popup_item_get_info_item item = tr.gameObject.AddComponent<POPUP_common_popup_item_get_info_item>();
				item.Initialize(owner);
				item.gameObject.SetActive(false);
				_lstItem.Add(item);
			}
		}
	}
	#endregion
}
