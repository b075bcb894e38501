/*
 * Shows a paged picker of skill-card edition rewards that are running now, and reports the chosen
 * one to the GUISkillEditionMix passed as the popup argument. SortCompleteItemInfo groups active
 * entries by end time into pages ordered from the earliest end. CreateCompleteItemList turns one
 * page into ItemInfo rows, which the reusable grid draws through OnGridItemActive. Clicking a row
 * toggles a selection shared by all rows and reports it through OnSelectedItem. Confirm, close and
 * the back button all leave through one path, which sends the selection, or nulls, to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GodLib;

public class POPUP_skillcard_popup_edition_mix_select : POPUP_Base
{
	/// <summary>
	/// Data and view state for one reward row. Refresh binds it to a grid cell and hooks the click
	/// that toggles selection.
	/// </summary>
	public class ItemInfo 
	{
        public delegate void OnSelectedItem(bool isSelected, ItemInfo info);
        OnSelectedItem _callback_selected_item;

        public MAKE_ITEM_PARTS_INFO				_item_parts_info	= null;

		public COMPLETE_ITEM_INFO				_complete_item_info	= null;

		GameObject								_selfObject			= null;
		GameObject								_select_object		= null;
		GameObject								_num_object			= null;

		UIToggle								_toggle				= null;
		COMPLETE_complete_item					_item = null;
		UIToggledObjects						_toggle_object		= null;

		bool 									_selected			= false;

		/// <summary>
		/// Static, so it is shared by every row of every instance of this popup. Selecting one row
		/// replaces the previous selection, and clicking the selected row again clears it.
		/// </summary>
		static ItemInfo							_current_selected	= null;

		// 아이템 아이콘
		public void Refresh( GameObject self, COMPLETE_complete_item item, OnSelectedItem callback )
		{
            _item = item;
			_item.SetInfo(_item_parts_info);
            
            string item_name = StringManager.Instance().GetItemTypeString( (Define.ITEM_TYPE)_item_parts_info.itemType, _item_parts_info.itemInfoID );
            _item.SetName(item_name);

			_selfObject		= self;
			_select_object	= util.Find( self, "select" );
			_select_object.SetActive(false);

			_num_object = util.Find(self, "num");
			_num_object.SetActive(false);

			_item.ItemDeactive.SetActive (false);

			// Group 1 puts every row's toggle in one NGUI radio group, and UIToggledObjects shows
			// the row's select marker while its toggle is on.
			_toggle			= util.GetOrAddComponent<UIToggle>( self );
			_toggle.group	= 1;

			_toggle_object = util.GetOrAddComponent<UIToggledObjects>( _selfObject );

			if( _toggle_object.activate == null )
				_toggle_object.activate = new List<GameObject>();

			if( _toggle_object.deactivate == null )
				_toggle_object.deactivate = new List<GameObject>();

			_toggle_object.activate.Add( _select_object );

			UIEventListener.Get( self ).onClick		= OnButton_btn_Select;

            _callback_selected_item = callback;
		}

		void OnButton_btn_Select( GameObject btn )
		{
			MLog.Log( "[ItemInfo::OnButton_btn_Select] btn : " + btn.name );

			// The selection flag belongs to this ItemInfo, not to the row object, and is set unless
			// this entry is the one currently selected.
			_selected = _current_selected != this;
			_current_selected = _selected ? this : null;

			_select_object.SetActive( _selected );

			// The callback receives the new state so the popup can remember or forget this row.
			if( _callback_selected_item != null )
				_callback_selected_item( _selected, this );
		}
	};

	private UIGrid				_grid				= null;
	private UIGridReuse			_grid_reuse			= null;

	private List<ItemInfo>		_item_info_list			= new List<ItemInfo>();

	// 보상 조커 편 스킬카드
	private UILabel _time_label=null;
	private UILabel _title_label=null;


	Dictionary<long,List<COMPLETE_ITEM_INFO>> _sort_complete_item_info = new Dictionary<long, List<COMPLETE_ITEM_INFO>>();
	List<long> _page_complete_item_info = new List<long>();

	ItemInfo _selected_item = null;

	int _page=0;
	public override void Initialize()
	{
		base.Initialize();
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
	}


    /// <summary>
    /// Ascending order of end times, so page 0 holds the group that ends soonest.
    /// </summary>
    static Comparison<long> blc = (long lhs, long rhs) => { return lhs.CompareTo(rhs); };   // 비교 일관성 용도   

	public override void OnInitialized()
	{
		base.OnInitialized();

        _grid			= util.Find( gameObject, "Anchor/ScrollView/Grid" ).GetComponent<UIGrid>();
		_time_label		= util.Find( gameObject, "Anchor/card_title/time" ).GetComponent<UILabel>();
		_title_label	= util.Find( gameObject, "Anchor/card_title/label" ).GetComponent<UILabel>();

		// The reusable grid builds cells from the COMPLETE_ITEM_LIST prefab and calls
		// OnGridItemActive with a cell index and object to fill each cell.
		_grid_reuse		= util.GetOrAddComponent<UIGridReuse>( _grid.gameObject );

		_grid_reuse._Prefab = ResourceManager.Load( "Prefab/GUI/Complete/COMPLETE_ITEM_LIST" ) as GameObject;

        _grid_reuse.Initialize( OnGridItemActive, true );

		// Pages must exist before the first list is built, because CreateCompleteItemList reads
		// its page key from them.
		SortCompleteItemInfo ();


		CreateCompleteItemList(_page);

		UIEventListener.Get( util.Find( gameObject, "Anchor/btn_ok" ) ).onClick			= OnButton_btn_Comfirm;
		UIEventListener.Get( util.Find( gameObject, "Anchor/btn_arrow_R" ) ).onClick	= OnButton_btn_Next;
		UIEventListener.Get( util.Find( gameObject, "Anchor/btn_arrow_L" ) ).onClick	= OnButton_btn_Prev;
		UIEventListener.Get( util.Find( gameObject, "Anchor/btn_close" ) ).onClick		= OnButton_btn_close;
	}


	/// <summary>
	/// Keeps only entries whose window contains the current UTC time (startTime &lt;= now &lt;=
	/// startEnd) and groups them by startEnd; each distinct end time becomes one page key. For
	/// example, entries ending at 300, 100 and 300 give page 0 with the entry ending at 100, then
	/// page 1 with both entries ending at 300. Also resets the page to 0.
	/// </summary>
	void SortCompleteItemInfo()
	{
		_page_complete_item_info.Clear ();
		_sort_complete_item_info.Clear ();
		_page = 0;


		for(int i = 0 ; i < DataManager.instance._completeSkillCardEdition.Count; ++i )
		{
			COMPLETE_ITEM_INFO comple_info = DataManager.instance._completeSkillCardEdition[i];

			if(comple_info.startTime > TimeManager.GetCurrntUTCTime())
			{
				continue;
			}

			if(TimeManager.GetCurrntUTCTime() > comple_info.startEnd)
			{
				continue;
			}
			// day key 가 존재
			if(_sort_complete_item_info.ContainsKey(comple_info.startEnd))
			{
				_sort_complete_item_info[comple_info.startEnd].Add(comple_info);
			}
			else
			{
				List<COMPLETE_ITEM_INFO> list = new List<COMPLETE_ITEM_INFO>();

				list.Add(comple_info);

				_sort_complete_item_info.Add(comple_info.startEnd, list);
				_page_complete_item_info.Add(comple_info.startEnd);

			}
		}

		_page_complete_item_info.Sort(blc);
	}


	/// <summary>
	/// Rebuilds the rows for one page. A page past the end, including page 0 when nothing is
	/// active, leaves the list empty and returns before the grid is reset. Entries whose reward
	/// item GetItemInfo cannot find are dropped, and the grade comes from that item's level.
	/// </summary>
	void CreateCompleteItemList(int page)
	{
		
		_item_info_list.Clear();
		if(page >= _page_complete_item_info.Count)
		{
			return;
		}

		long day_key = _page_complete_item_info [page];

		if (_sort_complete_item_info.ContainsKey (day_key)) 
		{
			for(int j = 0; j < _sort_complete_item_info[day_key].Count;++j)
			{
				ItemInfo item_info = new ItemInfo();

				COMPLETE_ITEM_INFO c_item_info = _sort_complete_item_info[day_key][j];

				ITEM_SKILLCARD t_iteminfo = new ITEM_SKILLCARD();
				bool is_available = DataManager.instance.GetItemInfo(c_item_info.rewardInfo.reward_iteminfoID, out t_iteminfo);

				if(is_available)
				{
					item_info._item_parts_info = new MAKE_ITEM_PARTS_INFO();
					item_info._item_parts_info.itemType = c_item_info.rewardInfo.reward_ItemType;
					item_info._item_parts_info.itemInfoID = c_item_info.rewardInfo.reward_iteminfoID;
					item_info._item_parts_info.itemValue = c_item_info.rewardInfo.reward_iteminfo_value;
					item_info._item_parts_info.grade = t_iteminfo.level;
					item_info._item_parts_info.enchantValue = -1;
					item_info._item_parts_info.decideFlag= 1;
					
					item_info._complete_item_info = c_item_info;

					_item_info_list.Add(item_info);
				}
			}
		}

		if(_item_info_list.Count > 0)
		{
			// The title comes from the page's first row. All rows of a page share one end time, so
			// that row also drives the countdown in LateUpdate.
			_title_label.text = StringManager .Instance().GetString( _item_info_list[0]._complete_item_info.nameIndex);
		}

		_grid_reuse.ResetPosition( _item_info_list.Count );
	}

	/// <summary>
	/// Each frame, shows the time left until the current page's end time, held at 0 once that time
	/// has passed.
	/// </summary>
	void LateUpdate()
	{
		if(_item_info_list.Count>0)
		{

			long remain_time = _item_info_list[0]._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

			if(remain_time < 0)
				remain_time = 0;

			_time_label.text =  StringManager .Instance().TimeToStrDayOrHourMin(remain_time);

		} 
	}


	void OnGridItemActive( int index, GameObject itm_object )
	{
		COMPLETE_complete_item item = util.GetOrAddComponent< COMPLETE_complete_item >( itm_object );

		if( item == null )
			return;

        // Rebinds the row at this index to the cell object the grid provides.
        _item_info_list[index].Refresh(itm_object, item, OnSelectedItem);
	}

    void OnSelectedItem(bool isSelected, ItemInfo item)
    {
        if (isSelected)
            _selected_item = item;
        else
            _selected_item = null;
    }

	/// <summary>
	/// Reports the selection to the caller; _PopupInfo.arg must be the GUISkillEditionMix that
	/// opened this popup.
	/// </summary>
	void CheckSelectRewardCard()
	{		
		if (_selected_item != null)
		{
			GUISkillEditionMix ui = _PopupInfo.arg as GUISkillEditionMix;
			ui.SelectedRewardCard (_selected_item._complete_item_info.rewardInfo, _selected_item._complete_item_info);
		}
		else
		{
			GUISkillEditionMix ui = _PopupInfo.arg as GUISkillEditionMix;
			ui.SelectedRewardCard (null, null);
		}
	}
	#region 
	// 확인
	void OnButton_btn_Comfirm( GameObject btn )
	{
		OnButton_btn_close( btn );
	}


	void OnButton_btn_Prev( GameObject btn )
	{
		_page -= 1;
	
		// Stays on page 0 when already at the first page.
		if(_page<0)
		{
			_page=0;
		}

		CreateCompleteItemList(_page);
	}

	void OnButton_btn_Next( GameObject btn )
	{
		_page += 1;

		// Clamps to the last page. With no pages, Count-1 is -1, which the next check raises to 0.
		if( _page >= _page_complete_item_info.Count )
			_page = _page_complete_item_info.Count-1;

		if( _page < 0 )
			_page = 0;

		CreateCompleteItemList(_page);
	}

	/// <summary>
	/// Confirm, close button, backboard and back key all end here, so the caller always gets a
	/// SelectedRewardCard call, with nulls when nothing is chosen.
	/// </summary>
	void OnButton_btn_close( GameObject btn )
	{
        CheckSelectRewardCard();
		PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
	}

	#endregion
};
