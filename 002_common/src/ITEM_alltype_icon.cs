/*
 * Shows any reward or inventory item as a single clickable icon. The Initialize overloads reduce
 * mail info, reward info or an item base to a type, an info ID and a grade; the grade is taken
 * from the item value only for characters. The main Initialize dispatches on the type to a setter
 * that creates its sub-icon prefab the first time, fills it, and sets the shared star row.
 * SetActiveChildren then decides which sub-icon, the star row or the plain texture is visible. A
 * click sends the stored type, ID and grade to util.OnPackageOrItemGetInfo.
 */
using GodLib;
using UnityEngine;

public class ITEM_alltype_icon : MonoBehaviour
{
	/// <summary>
	/// Each field except _texItem stays null until its setter first instantiates that prefab under
	/// a named child, so code outside those setters null-checks them.
	/// </summary>
	private struct Comp
	{
		public ITEM_alltype_icon_star _star;

		public ITEM_alltype_icon_goods _goods;

		public ITEM_alltype_icon_skillcard _skill;

		public ITEM_alltype_icon_character _character;

		public ITEM_alltype_icon_timebox _timeBox;

		public ITEM_alltype_icon_dice _dice;

		public UITexture _texItem;
	}

	/// <summary>
	/// Lets InitComponent run once per component, so reusing the icon for another item does not
	/// bind the click handler again.
	/// </summary>
	private bool _initialized;

	private int _itemType;

	private int _itemInfoID;

	private int _grade;

	private int _level;

	private Comp _c;

	/// <summary>
	/// Copied from the parent's PrefabInstance on every Initialize and added to each sub-icon when
	/// it is created; a sub-icon that already exists keeps the depth it was given then.
	/// </summary>
	public int _addDepth { get; private set; }

	private void InitComponent()
	{
		_c._texItem = util.GetComponent<UITexture>(base.gameObject, "item/img");
		UIEventListener.Get(base.gameObject).onClick = OnButton_btn_click;
	}

	public void Initialize(USER_MAIL_INFO userMailInfo)
	{
		REWARD_ITEM_INFO rewardInfo = new REWARD_ITEM_INFO();
		rewardInfo.reward_ItemType = userMailInfo.itemType;
		rewardInfo.reward_iteminfoID = userMailInfo.iteminfo_ID;
		rewardInfo.reward_iteminfo_value = userMailInfo.itemValue;
		Initialize(rewardInfo);
	}

	/// <summary>
	/// Only characters carry a grade, which is read from the reward value; every other type uses
	/// the default grade of -1.
	/// </summary>
	public void Initialize(REWARD_ITEM_INFO rewardInfo)
	{
		if (rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			Initialize(rewardInfo.reward_ItemType, rewardInfo.reward_iteminfoID, (int)rewardInfo.reward_iteminfo_value);
		}
		else
		{
			Initialize(rewardInfo.reward_ItemType, rewardInfo.reward_iteminfoID);
		}
	}

	public void Initialize(ITEM_BASE rewardInfo)
	{
		if (rewardInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			Initialize(rewardInfo.itemType, rewardInfo.itemInfoID, (int)rewardInfo.itemValue);
		}
		else
		{
			Initialize(rewardInfo.itemType, rewardInfo.itemInfoID);
		}
	}

	/// <summary>
	/// Reusable: every call overwrites the type and ID and reuses any sub-icons that already exist.
	/// </summary>
	public void Initialize(int itemType, int itemInfoID = -1, int grade = -1)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		// These must be set before the switch, because IsHotdealCharacterTicket,
		// IsHotdealSkillTicket and SetStar read them.
		_itemType = itemType;
		_itemInfoID = itemInfoID;
		// Requires the icon to have a parent transform; without a PrefabInstance on it the
		// previous _addDepth is kept.
		PrefabInstance prefabInstance = base.transform.parent.GetComponent<PrefabInstance>();
		if (prefabInstance != null)
		{
			_addDepth = prefabInstance._addDepth;
		}
		switch ((Define.ITEM_TYPE)itemType)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER:
			SetCharacter(itemInfoID, grade);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET:
			// A character ticket whose table entry points to a positive character ID is drawn as
			// that character; any other ticket falls back to the plain texture.
			if (DataManager.instance._itemCharacterTicketMap.ContainsKey(_itemInfoID) && 0 < DataManager.instance._itemCharacterTicketMap[_itemInfoID].itemCharacterID)
				SetHotdealCharacterTicket();
			else
				SetNormalTexture();
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD:
			SetSkill(_itemInfoID);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET:
			if (DataManager.instance._itemSkillcardTicketMap.ContainsKey(_itemInfoID) && 0 < DataManager.instance._itemSkillcardTicketMap[_itemInfoID].itemSkillcardID)
				SetHotdealSkillTicket();
			else
				SetNormalTexture();
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_DICE:
			SetDice(grade);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_GOODS:
			SetGoods();
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX:
			SetTimeBox();
			break;
		default:
			SetNormalTexture();
			break;
		}
		// Runs last so its visibility rules override whatever the setters switched on or off.
		SetActiveChildren();
	}

	private bool IsHotdealCharacterTicket()
	{
		return _itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET && DataManager.instance._itemCharacterTicketMap.ContainsKey(_itemInfoID) && 0 < DataManager.instance._itemCharacterTicketMap[_itemInfoID].itemCharacterID;
	}

	private bool IsHotdealSkillTicket()
	{
		return _itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET && DataManager.instance._itemSkillcardTicketMap.ContainsKey(_itemInfoID) && 0 < DataManager.instance._itemSkillcardTicketMap[_itemInfoID].itemSkillcardID;
	}

	/// <summary>
	/// Hides every sub-icon created so far and shows only the plain texture; SetNormalTexture and
	/// SetCustomItemTexture use this.
	/// </summary>
	private void SetActiveTrueNormalTexture()
	{
		if (_c._star != null)
			_c._star.gameObject.SetActive(false);
		if (_c._goods != null)
			_c._goods.gameObject.SetActive(false);
		if (_c._skill != null)
			_c._skill.gameObject.SetActive(false);
		if (_c._character != null)
			_c._character.gameObject.SetActive(false);
		if (_c._dice != null)
			_c._dice.gameObject.SetActive(false);
		if (_c._timeBox != null)
			_c._timeBox.gameObject.SetActive(false);
		_c._texItem.gameObject.SetActive(true);
	}

	private void SetNormalTexture()
	{
		SetActiveTrueNormalTexture();
		string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_itemType, _itemInfoID);
		UtilForNGUI.SetTexture2(_c._texItem, textureNameFromItemType);
	}

	/// <summary>
	/// Each sub-icon is visible only for its own type, with hot-deal tickets counted as characters
	/// or skill cards. For example, a goods item shows the goods and star views and hides _texItem,
	/// while an unlisted type shows only _texItem.
	/// </summary>
	private void SetActiveChildren()
	{
		if (_c._character != null)
			_c._character.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER || IsHotdealCharacterTicket());
		if (_c._goods != null)
			_c._goods.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS);
		if (_c._skill != null)
			_c._skill.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD || IsHotdealSkillTicket());
		if (_c._dice != null)
			_c._dice.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE);
		if (_c._timeBox != null)
			_c._timeBox.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX);
		if (_c._star != null)
			_c._star.gameObject.SetActive(_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE || _itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS || _itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD || _itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER || IsHotdealCharacterTicket() || IsHotdealSkillTicket());
		_c._texItem.gameObject.SetActive(_itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_DICE && _itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS && _itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD && _itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER && _itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX && !IsHotdealCharacterTicket() && !IsHotdealSkillTicket());
	}

	/// <summary>
	/// Callers must set _grade or _level first. Characters and hot-deal character tickets reset an
	/// existing star row to 0 and return without creating one.
	/// </summary>
	private void SetStar(string customStar = null)
	{
		if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER || IsHotdealCharacterTicket())
		{
			if (_c._star != null)
			{
				_c._star.Initialize(0, null);
			}
			return;
		}
		if (_c._star == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_STAR") as GameObject;
			GameObject parent = util.Find(base.gameObject, "star");
			GameObject goView = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(goView, _addDepth);
			_c._star = goView.AddComponent<ITEM_alltype_icon_star>();
		}
		// The count shown depends on the type: goods use grade + 2 (grade 1 gives 3), skill cards
		// use the card level, and dice use grade + 1. A dice that arrives through the reward
		// overloads has grade -1, so it asks for star 0.
		int star = _grade;
		if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
		{
			star = _grade + 2;
		}
		else if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD || IsHotdealSkillTicket())
		{
			star = _level;
		}
		else if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER || IsHotdealCharacterTicket())
		{
			star = _grade + 2;
		}
		else if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
		{
			star = _grade + 1;
		}
		if (_itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER && !IsHotdealCharacterTicket())
		{
			_c._star.Initialize(star, customStar);
			return;
		}
		if (_grade >= 4)
		{
			_c._star.Initialize(0, null);
			return;
		}
		_c._star.Initialize(star, customStar);
	}

	private void SetHotdealCharacterTicket()
	{
		// _itemInfoID keeps the ticket's ID, so a click reports the ticket, not the character it
		// shows.
		ITEM_CHARACTER_TICKET characterTicket = DataManager.instance._itemCharacterTicketMap[_itemInfoID];
		SetCharacter(characterTicket.itemCharacterID, characterTicket.itemCharacterGrade);
	}

	private void SetCharacter(int itemInfoID, int grade)
	{
		USER_ITEM_CHARACTER userItem = new USER_ITEM_CHARACTER
		{
			grade = grade,
			iteminfo_char_ID = itemInfoID
		};
		_grade = grade;
		if (_c._character == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_CHARACTER") as GameObject;
			GameObject parent = util.Find(base.gameObject, "character");
			GameObject goView = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(goView, _addDepth);
			_c._character = goView.AddComponent<ITEM_alltype_icon_character>();
		}
		_c._character.Initialize(Character.Create(userItem));
		SetStar();
	}

	private void SetDice(int grade)
	{
		_grade = grade;
		SetStar();
		// The dice ID must exist in _itemDiceMap, because this lookup has no ContainsKey check.
		ITEM_DICE itemDice = DataManager.instance._itemDiceMap[_itemInfoID];
		if (_c._dice == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_DICE") as GameObject;
			GameObject parent = util.Find(base.gameObject, "dice");
			GameObject goView = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(goView, _addDepth);
			_c._dice = goView.AddComponent<ITEM_alltype_icon_dice>();
		}
		_c._dice.Initialize(itemDice);
	}

	private void SetGoods()
	{
		// The grade comes from the goods table rather than the caller, so the grade argument is
		// ignored for goods.
		_grade = DataManager.instance._itemGoodsMap[_itemInfoID].grade;
		SetStar();
		ITEM_GOODS itemGoods = DataManager.instance._itemGoodsMap[_itemInfoID];
		USER_ITEM_GOODS userItem = new USER_ITEM_GOODS
		{
			iteminfo_ID = _itemInfoID,
			grade = _grade,
			exp = 0L,
			trial_IteminfoID = itemGoods.trialID
		};
		if (itemGoods.trialTime > 0)
		{
			// trialTime is in days and becomes seconds from now, minus one. For example, trialTime
			// 2 gives the current time + 172799.
			userItem.trialtime = TimeManager.GetCurrntUTCTime() + itemGoods.trialTime * 86400 - 1;
		}
		if (_c._goods == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_GOODS") as GameObject;
			GameObject parent = util.Find(base.gameObject, "goods");
			GameObject gameObject = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(gameObject, _addDepth);
			_c._goods = gameObject.AddComponent<ITEM_alltype_icon_goods>();
		}
		_c._goods.Initialize(Goods.Create(userItem));
	}

	private void SetHotdealSkillTicket()
	{
		ITEM_SKILLCARD_TICKET skillcardTicket = DataManager.instance._itemSkillcardTicketMap[_itemInfoID];
		SetSkill(skillcardTicket.itemSkillcardID);
	}

	private void SetSkill(int itemInfoID)
	{
		// The skill-card ID must exist in the table. The card's customStar is passed on so the
		// star row can show a custom texture instead of a count.
		ITEM_SKILLCARD itemSkillcard = DataManager.instance._itemSkillCardMap[itemInfoID];
		_level = DataManager.instance._itemSkillCardMap[itemInfoID].level;
		SetStar(itemSkillcard.customStar);
		USER_ITEM_SKILL userItem = new USER_ITEM_SKILL
		{
			seq = -1,
			iteminfo_skill_ID = itemInfoID
		};
		if (_c._skill == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_SKILLCARD") as GameObject;
			GameObject parent = util.Find(base.gameObject, "skillcard");
			GameObject goView = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(goView, _addDepth);
			_c._skill = goView.AddComponent<ITEM_alltype_icon_skillcard>();
		}
		_c._skill.Initialize(SkillCard.Create(userItem));
	}

	private void SetTimeBox()
	{
		USER_ITEM_OTHER userItem = new USER_ITEM_OTHER
		{
			iteminfo_ID = _itemInfoID,
			itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX
		};
		if (_c._timeBox == null)
		{
			GameObject original = ResourceManager.Load("Prefab/ITEM_ALLTYPE_ICON_TIMEBOX") as GameObject;
			GameObject parent = util.Find(base.gameObject, "timebox");
			GameObject goView = ResourceManager.Instantiate(original, parent.transform, parent.layer);
			UtilForNGUI.AddDepth(goView, _addDepth);
			_c._timeBox = goView.AddComponent<ITEM_alltype_icon_timebox>();
		}
		_c._timeBox.Initialize(TimeBox.Create(userItem));
	}

	public void SetCustomItemTexture(string texturePath)
	{
		SetActiveTrueNormalTexture();
		UtilForNGUI.SetTexture2(_c._texItem, texturePath);
	}

	/// <summary>
	/// Only valid after a character or hot-deal character ticket has been shown; until then
	/// _c._character is null.
	/// </summary>
	public int GetCharacterDepth()
	{
		return _c._character.GetDepth();
	}

	private void OnButton_btn_click(GameObject go)
	{
		// Type 0 means the icon was never initialized, so the click is ignored. Only characters
		// send a grade, which matches how the reward overload reads it back from the value.
		if (_itemType > 0)
		{
			REWARD_ITEM_INFO rewardInfo = new REWARD_ITEM_INFO();
			rewardInfo.reward_ItemType = _itemType;
			rewardInfo.reward_iteminfoID = _itemInfoID;
			if (_itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
			{
				rewardInfo.reward_iteminfo_value = _grade;
			}
			util.OnPackageOrItemGetInfo(rewardInfo);
		}
	}
}
