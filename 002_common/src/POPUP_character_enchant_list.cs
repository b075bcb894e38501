/*
 * Lists, in a reusable scrolling grid, the characters from the owning equip screen's enchant-feed
 * dictionary that have more than 3 stars. OnInitialized reads the owner from the popup argument,
 * filters its feed into _lst3OverCharacter and then sizes the grid. The grid calls
 * OnGridItemActive for each row index it shows, and that method fills the row from the list. Both
 * buttons close the popup, and OK then runs okAction if one was given.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_character_enchant_list : POPUP_Base
{
	GUICharacterEquip _owner;
	Comp _c;
	struct Comp
	{
		public UIGridReuse _gridReuse;

		public void Initialize(GameObject go)
		{
			_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "ScrollView/grid"));
			_gridReuse._Prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
		}
	}

	/// <summary>
	/// Filled once in OnInitialized and indexed directly by grid row, so row order follows the feed
	/// dictionary's enumeration order.
	/// </summary>
	List<Character> _lst3OverCharacter = new List<Character>();

	void InitComponent()
	{
		_c.Initialize(gameObject);
		_c._gridReuse.Initialize(OnGridItemActive);

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnButton_btn_cancel;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
		_cbClickBackBoard = OnButton_btn_cancel;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_owner = _PopupInfo.arg as GUICharacterEquip;

		foreach (var pair in _owner._dicEnchantFeed)
		{
			// The test is strictly greater than 3, so a 3-star feed is left out and a 4-star one
			// is listed.
			if (pair.Value._star > 3)
				_lst3OverCharacter.Add(pair.Value);
		}

		_c._gridReuse.ResetPosition(_lst3OverCharacter.Count);
	}

	void OnGridItemActive(int index, GameObject go)
	{
		Character c = _lst3OverCharacter[index];
		ITEM_character_small_list itemCharacter = util.GetOrAddComponent<ITEM_character_small_list>(go);
		itemCharacter._ShowEffect = false;
		itemCharacter.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, c, index);
		itemCharacter.SetState(ITEM_character_small_list.State.NORMAL);
		itemCharacter.enabled = false;
	}

	void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_cancel(GameObject go)
	{
		Close();
	}

	void OnButton_btn_ok(GameObject go)
	{
		Close();

		_PopupInfo.okAction?.Invoke();
	}
}
