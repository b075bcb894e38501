/*
 * Shows the time boxes in ARG one at a time, starting at _selectedIndex. The left and right
 * buttons wrap around the list and call Refresh on every move. Refresh rebuilds the current box's
 * reward list from DataManager and fills the left panel: icon, name, description and the open-time
 * range from grade data. It then resets the reusable grid, which pulls each row through
 * OnGridItemActive. _isBook picks the bottom area: book position, or owned count plus page.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_popup_timebox_info : POPUP_Base
{
	public class ARG
	{
		public bool					_isBook;
		public List<TimeBox>		_lstTimeBox;
		public int					_selectedIndex;
		public List<int>			_lstHaveCount;		// 보유 보석함 개수
	}
	private ARG _arg;

	struct Comp
	{
		public UIGridReuse			_gridReuse;
		public MojitoLocalize		_mllTopTitle;

		public GameObject			_goBottomInfoBook;
		public GameObject			_goBottomInfo;
		public MojitoLocalize		_mllBottomInfoBookCount;
		public MojitoLocalize		_mllBottomInfoTotalCount;
		public UILabel				_lblBottomInfoPageCount;

		public ITEM_TimeBoxIcon		_itemIcon;
		public UILabel				_lblName;
		public UILabel				_lblDesc;
		public UILabel				_lblOpenTime;
		public GameObject			_goRight;
		public GameObject			_goLeft;
	}
	Comp _c = new Comp ();

	int							_curIndex = 0;

	/// <summary>
	/// This is valid only after OnInitialized has set _arg, and while _curIndex lies inside
	/// _lstTimeBox.
	/// </summary>
	TimeBox	_curTimeBox
	{
		get
		{
			return _arg._lstTimeBox[_curIndex];
		}
	}

	List<TIMEBOX_REWARD>		_lstTimeBoxReward = new List<TIMEBOX_REWARD> ();

	void InitComponent()
	{
		_c._mllTopTitle = util.GetComponent<MojitoLocalize> (gameObject, "top/inven/title");
		_c._goBottomInfo = util.Find(gameObject, "bottom/inven");
		_c._goBottomInfoBook = util.Find(gameObject, "bottom/book");
		_c._mllBottomInfoTotalCount = util.GetComponent<MojitoLocalize> (_c._goBottomInfo, "count/txt");
		_c._lblBottomInfoPageCount = util.GetComponent<UILabel> (_c._goBottomInfo, "page/num");
		_c._mllBottomInfoBookCount = util.GetComponent<MojitoLocalize> (_c._goBottomInfoBook, "text");

		_c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon> (util.GetComponent<PrefabInstance>(util.Find (gameObject, "item/PI_ICON")).Instance);
		_c._lblName = util.GetComponent<UILabel> (gameObject, "left/info/name");
		_c._lblDesc = util.GetComponent<UILabel> (gameObject, "left/info/desc");
		_c._lblOpenTime = util.GetComponent<UILabel> (gameObject, "left/info/remain_time/time");

		_c._gridReuse = util.GetOrAddComponent<UIGridReuse> (util.Find (gameObject, "right/ScrollView/grid"));
		_c._gridReuse._Prefab = ResourceManager.Load ("Prefab/GUI/TimeBox/ITEM_TIMEBOX_NORMAL") as GameObject;
		_c._gridReuse.Initialize (OnGridItemActive, false);

		_c._goRight = util.Find (gameObject, "btn_right");
		_c._goLeft = util.Find (gameObject, "btn_left");

		UIEventListener.Get (_c._goRight).onClick = OnButton_btn_right;
		UIEventListener.Get (_c._goLeft).onClick = OnButton_btn_left;
		UIEventListener.Get (util.Find (gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void OnInitialized ()
	{
		base.OnInitialized();
		InitComponent ();

		_arg = _PopupInfo.arg as ARG;
		// _selectedIndex must be a valid index into _lstTimeBox, because Refresh reads the box at
		// this index right away.
		_curIndex = _arg._selectedIndex;

		_c._goBottomInfo.SetActive (_arg._isBook == false);
		_c._goBottomInfoBook.SetActive (_arg._isBook);

		Refresh ();
	}

	void Refresh()
	{
		// With a single box there is nothing to page through, so both arrows are hidden.
		_c._goRight.SetActive (_arg._lstTimeBox.Count > 1);
		_c._goLeft.SetActive (_arg._lstTimeBox.Count > 1);
		// The reward list must be rebuilt before ResetPosition below, which takes its count.
		MakeTimeBoxRewardList ();
		SetLeftInfo ();

		_c._mllTopTitle.Set (_curTimeBox._name);

		_c._gridReuse.gameObject.SetActive (true);
		_c._gridReuse.ResetPosition (_lstTimeBoxReward.Count);

		if (_arg._isBook)
		{
			_c._mllBottomInfoBookCount.Set (_curIndex + 1, _arg._lstTimeBox.Count);
		}
		else
		{
			// _lstHaveCount is read at the same index as _lstTimeBox, so the two lists must line
			// up one to one.
			_c._mllBottomInfoTotalCount.Set (_arg._lstHaveCount[_curIndex]);
			_c._lblBottomInfoPageCount.text = string.Format ("{0}/{1}", (_curIndex + 1), _arg._lstTimeBox.Count);
		}
	}

	#region Init
	void SetLeftInfo()
	{
		_c._itemIcon.Initialize (_curTimeBox, true);
		_c._lblName.text = _curTimeBox._name;
		_c._lblDesc.text = _curTimeBox._desc;

		// minTime starts at MaxValue and maxTime at 0, so the first matching grade sets both. For
		// example, grades of 60 and 180 minutes show as a range, while a single grade shows one
		// time.
		long	minTime = long.MaxValue;
		long	maxTime = 0;
		for (int i = 0; i < DataManager.instance._timeBoxGradeList.Count; ++i)
		{
			TIMEBOX_GRADE tbg = DataManager.instance._timeBoxGradeList[i];
			if (tbg.itemInfoID != _curTimeBox._id)
			{
				continue;
			}
			if (tbg.openMinute < minTime)
			{
				minTime = tbg.openMinute;
			}
			if (tbg.openMinute > maxTime)
			{
				maxTime = tbg.openMinute;
			}
		}
		// openMinute is in minutes, so it is multiplied by 60 to get seconds.
		string sMinOpenTime = StringManager.Instance().TimeToStrHM(minTime * 60);
		string sMaxOpenTime = StringManager.Instance().TimeToStrHM(maxTime * 60);
		if (minTime == maxTime)
		{
			_c._lblOpenTime.text = sMinOpenTime;
		}
		else
		{
			_c._lblOpenTime.text = string.Format("{0}~{1}", sMinOpenTime, sMaxOpenTime);
		}
	}
	void OnGridItemActive(int index, GameObject go)
	{
		// The grid's index points into _lstTimeBoxReward, which MakeTimeBoxRewardList filled for
		// the current box.
		TIMEBOX_REWARD tbr = _lstTimeBoxReward [index];
		ITEM_TimeBoxNormal itbn = util.GetOrAddComponent<ITEM_TimeBoxNormal> (go);
		itbn.Initiazlie (tbr);
	}

	void MakeTimeBoxRewardList()
	{
		// The list is cleared first so rewards from the previously shown box are not carried over.
		_lstTimeBoxReward.Clear ();
		for (int i = 0; i < DataManager.instance._timeBoxRewardList.Count; ++i)
		{
			TIMEBOX_REWARD tbr = DataManager.instance._timeBoxRewardList [i];
			if (tbr.boxID != _curTimeBox._id)
			{
				continue;
			}
			_lstTimeBoxReward.Add (tbr);
		}
	}
	#endregion


	void OnButton_btn_right(GameObject go)
	{
		// Moving past the last box wraps to the first. For example, with 3 boxes, index 2 goes to
		// 0.
		_curIndex++;
		if (_arg._lstTimeBox.Count <= _curIndex)
		{
			_curIndex = 0;
		}
		Refresh ();
	}
	void OnButton_btn_left(GameObject go)
	{
		// Moving below 0 wraps to the last box.
		_curIndex--;
		if (0 > _curIndex)
		{
			_curIndex = _arg._lstTimeBox.Count - 1;
		}
		Refresh ();
	}
	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}
}
