/*
 * Builds and shows the player's unexpired time box items in a reusable grid that can be sorted by
 * seq or by limit time. Initialize stores the owner, binds components once, then MakeList reads
 * the inventory and Sort orders the list and redraws; Remake repeats that pair after an equip or
 * an expiry. Clicking an item checks its expiry and opens an equip popup. The popup's callback
 * either sends the equip request to the server or, during the tutorial, builds the reply packet
 * locally and hands it to the owner. The view button groups identical items into counts for the
 * info popup.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using static Define;

public class GUITimeBoxRight : MonoBehaviour
{
	private struct Comp
	{
		public UIGridReuse _gridReuse;
		public UIDefine.SortButton _btnNew;
		public UIDefine.SortButton _btnDelete;
		public GameObject _goEmpty;
	}

	/// <summary>
	/// NONE is only the starting value; Sort treats it as NEW_DEC.
	/// </summary>
	public enum SORT_STATE
	{
		NONE,
		NEW_INC,
		NEW_DEC,
		DELETE_INC,
		DELETE_DEC,
	}

	private Comp _c = new Comp();

	private SORT_STATE _sortState;

	private GUItimebox _owner;
	private List<TimeBox> _lstTimeBox = new List<TimeBox>();
	private bool _initialized;

	private void InitComponent()
	{
		_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/grid"));
		_c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/TimeBox/ITEM_TIMEBOX_SMALL") as GameObject;
		_c._gridReuse.Initialize(OnGridItemActive, false);

		_c._btnNew = new UIDefine.SortButton();
		_c._btnDelete = new UIDefine.SortButton();
		_c._btnNew.Init(util.Find(gameObject, "tab/btn_new"));
		_c._btnDelete.Init(util.Find(gameObject, "tab/btn_delete"));
		_c._goEmpty = util.Find(gameObject, "empty_text");

		UIEventListener.Get(_c._btnNew._Go).onClick = OnButton_btn_sort_new;
		UIEventListener.Get(_c._btnDelete._Go).onClick = OnButton_btn_sort_delete;
	}

	public void Initialize(GUItimebox owner)
	{
		// The owner must be set before MakeList, which calls _owner.Refresh.
		_owner = owner;
		if(_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		MakeList();
		Sort();
	}

	public void AddTutorialItem(int itemInfoID)
	{
		ITEM_TIMEBOX item = DataManager.instance._itemTimeBoxMap.Values.FirstOrDefault(x => x.itemInfoID == itemInfoID);
		int endTime = item == null? 30 : item.endTime;
		USER_ITEM_OTHER uioTest = new USER_ITEM_OTHER();
		uioTest.itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX;
		// A seq of long.MaxValue makes the tutorial item the greatest seq, so it sorts first under
		// NEW_DEC.
		uioTest.seq = long.MaxValue;
		uioTest.iteminfo_ID = itemInfoID;
		// The limit is endTime minutes from now, with 30 used when no ITEM_TIMEBOX matches the id.
		uioTest.limittime = TimeManager.GetCurrntUTCTime() + (endTime * TimeManager.MIN_SEC);
		GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(uioTest);

		TimeBox testTB = TimeBox.Create(uioTest);
		// Inserted at the front directly rather than through MakeList, so the current sort is not
		// reapplied to it.
		_lstTimeBox.Insert(0, testTB);
		_owner.Refresh();
		Refresh();
	}
	
	public void SetScrollEnable(bool flag)
	{
		_c._gridReuse._ScrollView.enabled = flag;
	}

	private void MakeList()
	{
		_lstTimeBox.Clear();
		long current = TimeManager.GetCurrntUTCTime();
		var lstUserItemOther = GameGlobal.Instance().Inventory.GetOtherItemList(Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX);
		for(int i = 0; i < lstUserItemOther.Count; i++)
		{
			USER_ITEM_OTHER userItemOther = lstUserItemOther[i];
			// A limittime of -1 marks an item with no expiry and is always kept; any other limit
			// at or before now is dropped, e.g. a limittime equal to now is skipped.
			if(userItemOther.limittime != -1 && userItemOther.limittime <= current)
				continue;

			TimeBox timeBox = TimeBox.Create(userItemOther);
			_lstTimeBox.Add(timeBox);
		}

		_owner.Refresh();
	}

	private void OnGridItemActive(int index, GameObject go)
	{
		TimeBox timeBox = _lstTimeBox[index];
		ITEM_TimeBoxSmall timeBoxSmal = util.GetOrAddComponent<ITEM_TimeBoxSmall>(go);
		timeBoxSmal._cbView = OnClickItemView;
		timeBoxSmal._cbClick = OnClickItem;
		timeBoxSmal.Initiazlie(timeBox, index);
	}

	void OnClickItemView(ITEM_TimeBoxSmall item)
	{
		// These are parallel lists. lstCompineTimeBox holds the first item seen for each _id in
		// current list order, and lstCompineHaveCount holds its count. For example, ids [7,3,7]
		// give boxes [7,3] and counts [2,1].
		List<TimeBox> lstCompineTimeBox = new List<TimeBox>();
		List<int> lstCompineHaveCount = new List<int>();
		for(int i = 0; i < _lstTimeBox.Count; i++)
		{
			int index = lstCompineTimeBox.FindIndex(x => x._id == _lstTimeBox[i]._id);
			if(index >= 0)
			{
				lstCompineHaveCount[index]++;
				continue;
			}

			lstCompineTimeBox.Add(_lstTimeBox[i]);
			lstCompineHaveCount.Add(1);
		}
		POPUP_popup_timebox_info.ARG arg = new POPUP_popup_timebox_info.ARG();
		arg._isBook = false;
		// The selected index points at the group with the clicked item's id, not at the clicked
		// item's position in _lstTimeBox.
		arg._selectedIndex = lstCompineTimeBox.FindIndex(x => x._id == item._timeBox._id);
		arg._lstTimeBox = lstCompineTimeBox;
		arg._lstHaveCount = lstCompineHaveCount;

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.TIMEBOX_INFO;
		popupInfo.arg = arg;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private bool ProcessCanEquip(TimeBox timeBox)
	{
		USER_ITEM_OTHER uio = timeBox._userItemOther;
		if(uio.limittime != -1)
		{
			long leftSec = uio.limittime - TimeManager.GetCurrntUTCTime();
			if(leftSec <= 0)
			{
				PopupManager.ShowToastID("s2725");
				return false;
			}
		}

		return true;
	}

	void OnClickItem(ITEM_TimeBoxSmall item)
	{
		// An expired item rebuilds the list so that it disappears, instead of opening the popup.
		if(ProcessCanEquip(item._timeBox) == false)
		{
			Remake();
			return;
		}

		TimeBoxSceneMessage timeBoxSceneMessage = GameGlobal.Instance().currentSceneMsg as TimeBoxSceneMessage;

		POPUP_popup_timebox_equip.ARG arg = new POPUP_popup_timebox_equip.ARG();
		arg._timeBox = item._timeBox;
		if(timeBoxSceneMessage.IsPlayingTutorial() == true)
			arg._cb = SendEquipTimeBoxByTutorial;
		else
			arg._cb = SendEquipTimeBox;

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.TIMEBOX_EQUIP;
		popupInfo.arg = arg;
		PopupManager.ShowPopupEx(popupInfo);
	}

	void SendEquipTimeBoxByTutorial(TimeBox timeBox)
	{
		P_GC_USE_TIMEBOX p = new P_GC_USE_TIMEBOX();
		p.slotNo = 0;
		p.userItemOther.iteminfo_ID = timeBox._id;
		p.userItemOther.itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX;
		p.userItemOther.seq = timeBox._seq;
		p.userEquipTimeBox.useGPCount = GameGlobal.Instance().Inventory._userEquipTimeBox.useGPCount;
		p.userEquipTimeBox.useGPLimitTime = GameGlobal.Instance().Inventory._userEquipTimeBox.useGPLimitTime;

		TIMEBOX_GRADE timeBoxGrade = DataManager.instance._timeBoxGradeList.Find(x => x.itemInfoID == timeBox._id);
		int openMinute = timeBoxGrade == null? 30 : timeBoxGrade.openMinute;
		// The tutorial always fills slot 0 with grade 1 and an open time openMinute minutes ahead,
		// using 30 when no TIMEBOX_GRADE matches.
		p.userEquipTimeBox.timeBoxOpenSlot[0].itemInfoID = timeBox._id;
		p.userEquipTimeBox.timeBoxOpenSlot[0].grade = 1;
		p.userEquipTimeBox.timeBoxOpenSlot[0].openTime = TimeManager.GetCurrntUTCTime() + (openMinute * TimeManager.MIN_SEC);

		// The locally built packet is written into the inventory and then passed to the owner as
		// if it had come from the server.
		GameGlobal.Instance().Inventory._userEquipTimeBox = p.userEquipTimeBox;
		GameGlobal.Instance().Inventory.UpdateOtherItem(p.userItemOther);

		_owner.OnReceive_GC_USE_TIMEBOX(p);
	}

	void SendEquipTimeBox(TimeBox timeBox)
	{
		// Expiry is checked again at confirmation because time passes while the equip popup is
		// open.
		if(ProcessCanEquip(timeBox) == false)
		{
			Remake();
			return;
		}

		// Only the item seq is sent; the list is rebuilt when OnReceive_GC_USE_TIMEBOX arrives.
		NetworkProcess.Instance().Send_CG_USE_TIMEBOX(timeBox._userItemOther.seq);
	}

	private void Sort()
	{
		if(_sortState == SORT_STATE.NEW_INC || _sortState == SORT_STATE.NEW_DEC)
		{
			SortByNew(_sortState);
			return;
		}

		if(_sortState == SORT_STATE.DELETE_INC || _sortState == SORT_STATE.DELETE_DEC)
		{
			SortByDelete(_sortState);
			return;
		}

		// Reached only for NONE.
		SortByNew(SORT_STATE.NEW_DEC);
	}

	private void Refresh()
	{
		// Redraws the grid for the current count and shows the empty text only when the list is
		// empty.
		_c._gridReuse.ResetPosition(_lstTimeBox.Count);
		_c._goEmpty.SetActive(_lstTimeBox.Count == 0);
	}

	private void Remake()
	{
		MakeList();
		Sort();
	}

	private void SortByNew(SORT_STATE sortState)
	{
		_sortState = sortState;
		_c._btnDelete.SetEnable(false);
		_c._btnNew.SetEnable(true);
		_c._btnNew.SetArrowUp(_sortState == SORT_STATE.NEW_INC);
		// Orders by seq only, ascending for NEW_INC and descending otherwise; equal seqs compare
		// as equal.
		_lstTimeBox.Sort((lhs, rhs) =>
		{
			int result = lhs._seq.CompareTo(rhs._seq);
			if(result != 0)
			{
				if(_sortState == SORT_STATE.NEW_INC)
					return result;
				return -result;
			}

			return result;
		});

		Refresh();
	}

	private void SortByDelete(SORT_STATE sortState)
	{
		_sortState = sortState;
		_c._btnDelete.SetEnable(true);
		_c._btnNew.SetEnable(false);
		_c._btnDelete.SetArrowUp(_sortState == SORT_STATE.DELETE_INC);
		_lstTimeBox.Sort((lhs, rhs) =>
		{
			// Orders by limittime in the chosen direction, so unlimited items (-1) come first when
			// increasing and last when decreasing. Ties fall back to ascending seq in both
			// directions.
			int result = lhs._limitTime.CompareTo(rhs._limitTime);
			if(result != 0)
			{
				if(_sortState == SORT_STATE.DELETE_INC)
					return result;
				return -result;
			}
			
			result = lhs._seq.CompareTo(rhs._seq);
			return result;
		});
		
		Refresh();
	}

	public void OnReceive_GC_USE_TIMEBOX(P_GC_USE_TIMEBOX p)
	{
		util.Unused(p);
		Remake();
	}

	public void OnReceive_GC_REWARD_TIMEBOX(P_GC_REWARD_TIMEBOX p)
	{
		util.Unused(p);
	}

	void OnButton_btn_sort_new(GameObject goBtn)
	{
		// Pressing moves from NEW_DEC to NEW_INC; from any other state, including a delete sort,
		// it starts at NEW_DEC.
		SORT_STATE sortState = _sortState == SORT_STATE.NEW_DEC? SORT_STATE.NEW_INC : SORT_STATE.NEW_DEC;
		SortByNew(sortState);
	}

	void OnButton_btn_sort_delete(GameObject goBtn)
	{
		// Works the same way for the delete sort: only DELETE_DEC moves to DELETE_INC, and any
		// other state starts at DELETE_DEC.
		SORT_STATE sortState = _sortState == SORT_STATE.DELETE_DEC? SORT_STATE.DELETE_INC : SORT_STATE.DELETE_DEC;
		SortByDelete(sortState);
	}
}
