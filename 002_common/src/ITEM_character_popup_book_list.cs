/*
 * Fills one entry of the character book popup with a name, a description, a skill button and a
 * single character icon at the book's maximum grade. Initialize takes the owner and the item info
 * ID, then builds the components, the text and the icon in that order. Clicks on the icon go to
 * the owner together with the icon's position in _LstSmallItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Define;
using GodLib;

public class ITEM_character_popup_book_list : MonoBehaviour
{
	POPUP_character_popup_book _owner = null;
	int _itemInfoID = 0;

	UIGrid _grid = null;
	UILabel _lblName = null;
	UILabel _lblDesc = null;
    GameObject _goBtnSkill = null;

	public List<ITEM_character_small_list> _LstSmallItem = new List<ITEM_character_small_list>();

	void InitComponent()
	{
		_grid = util.GetComponent<UIGrid>(gameObject, "Panel/grid");
		_lblName = util.GetComponent<UILabel>(gameObject, "name");
		_lblDesc = util.GetComponent<UILabel>(gameObject, "character_info");
        _goBtnSkill = util.Find(gameObject, "icon_character_skill");

        UIEventListener.Get(util.Find(gameObject, "icon_character_skill/bg")).onClick = OnButton_btn_Skill;
	}

    public void Initialize(POPUP_character_popup_book owner, int characterInfoID)
	{
		InitComponent();

		_owner = owner;

		_itemInfoID = characterInfoID;
        var skill = Character.GetCharacterSkillID(_itemInfoID);
        // The skill button appears only when the skill ID is above 0.
        _goBtnSkill.SetActive(skill > 0);

		SetInfo();
		LoadItem();
	}

	void SetInfo()
	{
		// The ID must be a key of _itemCharacterMap; otherwise the indexer throws
		// KeyNotFoundException.
		var itemInfo = DataManager.instance._itemCharacterMap[_itemInfoID];
		_lblName.text = StringManager.Instance().GetString(itemInfo.nameIndex);
		_lblDesc.text = StringManager.Instance().GetString(itemInfo.explainIndex);
	}

	/// <summary>
	/// Reuses the first inactive grid child after activating it, and instantiates the prefab under
	/// the grid on the grid's layer only when no child is free.
	/// </summary>
	GameObject GetEmptyItem()
	{
		for (int ii = 0; ii < _grid.transform.childCount; ii++)
		{
			var go = _grid.transform.GetChild(ii).gameObject;
			if (go.activeSelf == false)
			{
				go.SetActive(true);
				return go;
			}
		}

		var prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
		var itemRoot = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer);

		return itemRoot;
	}
    
	void LoadItem()
	{
		// Every icon from an earlier call is hidden first, so GetEmptyItem can reuse it.
		for (int ii = 0; ii < _grid.transform.childCount; ii++)
		{
			var go = _grid.transform.GetChild(ii).gameObject;
			if (go.activeSelf)
			{
				go.SetActive(false);
			}
		}

		// Only the first book entry with this item info ID is used.
		CharacterBookInfo bookInfo = null;
		for (int ii = 0; ii < DataManager.instance._characterBookInfoList.Count; ++ii)
		{
			if (DataManager.instance._characterBookInfoList[ii].iteminfo_id != _itemInfoID) continue;
			bookInfo = DataManager.instance._characterBookInfoList[ii];
			break;
		}

		if (bookInfo == null)
		{
			MLog.LogError("CharacterBookInfo is null. _itemInfoID : " + _itemInfoID);
			return;
		}

		if(DataManager.instance._characterAbilityMap.ContainsKey(_itemInfoID) == false)
		{
			MLog.LogError("_characterAbilityMap is null. _itemInfoID : " + _itemInfoID);
			return;
		}

		// A max_grade of 11 or more is refused with a log entry and no icon.
		if (bookInfo.max_grade >= 11)
		{
			MLog.LogError("abilityInfo is null. index : " + bookInfo.max_grade);
			return;
		}

		// The character is built locally with seq -1, at the book's maximum grade, with the top
		// exp for that grade.
		USER_ITEM_CHARACTER userItem = new USER_ITEM_CHARACTER();
		userItem.seq = -1;
		userItem.iteminfo_char_ID = _itemInfoID;
		int equipGrade = bookInfo.max_grade;
		userItem.grade = equipGrade;
		userItem.exp = Character.MaxExp(_itemInfoID, (CHARACTER_GRADE_TYPE)userItem.grade);
		userItem.limittime = 0;

		var itemCharacter = Character.Create(userItem, false);

		var goItem = GetEmptyItem();
		var item = util.GetOrAddComponent<ITEM_character_small_list>(goItem);
		// The slot index is set to the maximum grade, and OnClickItem matches on that value.
		item.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, itemCharacter, bookInfo.max_grade);
		item._ShowEffect = false;
		item.SetState(ITEM_character_small_list.State.NORMAL);
		item.SetClickCb(OnClickItem);
		item.enabled = false;

		// _LstSmallItem grows by one item on each successful load.
		_LstSmallItem.Add(item);

		_grid.Reposition();
	}

    void OnClickItem(ITEM_character_small_list item)
    {
        // Finds the first entry with the same slot index and passes its position in the list, not
        // the slot index, to the owner.
        for (int ii = 0; ii < _LstSmallItem.Count; ++ii)
        {
            if (_LstSmallItem[ii]._SlotIndex == item._SlotIndex)
            {
                _owner.OnItemClick(_itemInfoID, ii);
                break;
            }
        }
    }

    void OnButton_btn_Skill(GameObject go)
    {
        // The popup receives the skill ID as its arg.
        int skillID = Character.GetCharacterSkillID(_itemInfoID);
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.CHARACTER_HIDDEN_CARD,
            arg = skillID,
        });
    }
}
