/*
 * Drives the collection screen: a pooled, scrolling list of collect entries from the complete-item
 * manager, filtered by reward category and by each entry's active time window, and optionally
 * ordered by end time. OnEnable resets the filters, lights the category buttons that have entries,
 * rebuilds _sortedCollectItemInfoList and starts a one-second CheckTime poll that rebuilds the
 * list when a shown entry leaves its window. Rows are ITEM_collect_item_list components, bound by
 * data index in OnItemActive. Claiming a reward is a handshake: a row calls RequestReward,
 * RecieveReward starts that row's effect, and ShowRewardConfirmPopup runs after the effect ends or
 * is skipped, refreshing the list, opening the reward popup and clearing the pending request.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;
using static Define;

public class GUIcollect : UIRootEx
{
    private const string						COLLECT_ITEM_LIST_PREFAB = "Prefab/GUI/Collect/COLLECT_ITEM_LIST";

	/// <summary>
	/// Filter categories for the item-type dropdown. ALL shows every active entry. ETC shows
	/// entries whose reward type is in none of the four named groups.
	/// </summary>
	private enum
	SortItemType
	{
		ALL = 0,
		SKILLCARD,
		CHARACTER,
		GOODS,
		DICE,
		ETC,
		MAX,
	}

	/// <summary>
	/// NONE keeps the manager's order, and ASCENDING and DESCENDING order by end time. The period
	/// button only switches between the two directions, so NONE comes back only through OnEnable.
	/// </summary>
	private enum
	SortPeriodType
	{
		NONE = 0,
		ASCENDING,
		DESCENDING,
	}

	/// <summary>
	/// Wraps the on/off child pair of one dropdown button so that exactly one of the two is
	/// visible. InitSortList switches a category to "on" when that category has at least one active
	/// entry.
	/// </summary>
	private class
	SortItemTypeBtnData
	{
		private GameObject	_go_on;
		private GameObject	_go_off;

		public
		SortItemTypeBtnData()
		{
		}

		public void
		Init( GameObject root_obj )
		{
			_go_on	= util.Find( root_obj, "on" );
			_go_off	= util.Find( root_obj, "off" );

			_go_on.SetActive( false );
			_go_off.SetActive( true );
		}

		public void
		SetActive( bool active )
		{
			_go_on.SetActive( active );
			_go_off.SetActive( !active );
		}

		/// <summary>
		/// Reads activeInHierarchy, so the result is false whenever the dropdown list is hidden.
		/// Callers query it from a click inside the list, and the list is visible at that point.
		/// </summary>
		public bool
		IsActive()
		{
			return _go_on.activeInHierarchy;
		}
	}

    /// <summary>
    /// Collect index of the row whose reward was requested. It is kept until ShowRewardConfirmPopup
    /// passes it to the reward popup and then resets it to empty.
    /// </summary>
    private string _reqCollectIndex = string.Empty;

    private UIScrollView                        _ui_scroll_view;
    private UIGrid						        _ui_grid                        = null;
    private UIGridReuse                         _uiGridReuse                    = null;

    private GameObject							_go_reward_alert				= null;
    private GameObject							_go_reward_effect_skip			= null;

    /// <summary>
    /// Row that sent the pending claim. RecieveReward plays this row's effect and SkipEffect stops
    /// it. Null means no claim is in progress.
    /// </summary>
    private ITEM_collect_item_list				_req_reward_item_collect_item_list;
    private UIDefine.SortButton					_sort_item_type_button			= new UIDefine.SortButton();
    private UIDefine.SortButton					_sort_period_type_button		= new UIDefine.SortButton();

    private SortItemType                        _sort_item_type;
	private SortPeriodType						_sort_period_type;
    private GameObject							_go_sort_item_type_list;
	private UILabel								_go_sore_item_type_label;
	/// <summary>
	/// Holds one entry per category except ALL, filled by InitSortBtnData. ExistItemType indexes
	/// the map directly, so only those five keys can be passed to it.
	/// </summary>
	private Dictionary<SortItemType, SortItemTypeBtnData>	_sort_item_type_btn_data_map = new Dictionary<SortItemType, SortItemTypeBtnData>();

	/// <summary>
	/// Entries currently shown, in display order. OnItemActive indexes it by grid row and CheckTime
	/// scans it.
	/// </summary>
	private List< CollectInfo >					_sortedCollectItemInfoList = new List< CollectInfo >();

    protected override void
	Awake()
    {
		base.Awake();

		InitComponent();
    }

	private void
	InitComponent()
	{
		// Back goes to the previous scene. OnEnable also registers the same handler with the
		// hardware back controller.
		GameObject btn_back = util.Find( gameObject, "AnchorTopLeft/title_title/btn_back" );
		UIEventListener.Get( btn_back ).onClick	= OnButton_btn_back;

		_ui_scroll_view				= util.GetComponent< UIScrollView >( gameObject, "Anchor/ScrollView" );
        _ui_grid                    = util.GetComponent<UIGrid>(gameObject, "Anchor/ScrollView/Grid");
        // With maxPerLine set to 1, each line holds a single row, so the entries stack in one
        // column.
        _ui_grid.arrangement		= UIGrid.Arrangement.Horizontal;
        _ui_grid.maxPerLine         = 1;
        // UIGridReuse instantiates the row prefab and calls OnItemActive each time it binds a row
        // to a data index. Initialize has to run here, before InitData calls ResetPosition.
        _uiGridReuse                = util.GetOrAddComponent< UIGridReuse >( util.Find( gameObject, "Anchor/ScrollView/Grid" ) );
        _uiGridReuse._Prefab        = ResourceManager.Load( COLLECT_ITEM_LIST_PREFAB ) as GameObject;
        _uiGridReuse.Initialize( OnItemActive );

		_go_reward_alert				= util.Find( gameObject, "reward_alert" );
		_go_reward_effect_skip			= util.Find( gameObject, "Reward_effect_Input" );
		UIEventListener.Get( _go_reward_effect_skip ).onClick	= OnButton_btn_reward_effect_skip;

		// The recent-tab button opens the category dropdown. Its label shows the caption of the
		// chosen category.
		_sort_item_type_button.Init( util.Find( gameObject, "Anchor/tab/btn_recent" ) );
		_go_sort_item_type_list				= util.Find( gameObject, "Anchor/tab/btn_recent/list" );
		_go_sore_item_type_label			= util.GetComponent< UILabel >( gameObject, "Anchor/tab/btn_recent/label" );
		UIEventListener.Get( _sort_item_type_button._Go ).onClick	= OnButton_btn_sort_view_list;

		GameObject all_button				= util.Find( _go_sort_item_type_list, "ALL" );
		UIEventListener.Get( all_button ).onClick	= OnButton_btn_sort_all;

		InitSortBtnData( SortItemType.SKILLCARD );
		InitSortBtnData( SortItemType.CHARACTER );
		InitSortBtnData( SortItemType.GOODS );
		InitSortBtnData( SortItemType.DICE );
		InitSortBtnData( SortItemType.ETC );

		_sort_period_type_button.Init( util.Find( gameObject, "Anchor/tab/btn_level" ) );
		UIEventListener.Get( _sort_period_type_button._Go ).onClick	= OnButton_btn_sort_period;

        // The lock-back blocker under the alert closes it on any tap, just like the OK button.
        GameObject block_view = util.AddLockBack( _go_reward_alert );
        UIEventListener.Get( block_view ).onClick = OnButton_btn_reward_confirm;

        GameObject btn_reward_confirm = util.Find( gameObject, "reward_alert/btn_ok" );
        UIEventListener.Get( btn_reward_confirm ).onClick = OnButton_btn_reward_confirm;
	}

	/// <summary>
	/// Finds the category's child button under the dropdown list by name, wraps it in
	/// SortItemTypeBtnData (which starts it switched off) and attaches that category's click
	/// handler. ALL is wired separately in InitComponent.
	/// </summary>
	private void
	InitSortBtnData( SortItemType item_type )
	{
		string	button_name	= string.Empty;

		if( item_type == SortItemType.SKILLCARD )
		{
			button_name	= "SKILLCARD";
		}
		else
		if( item_type == SortItemType.CHARACTER )
		{
			button_name	= "CHARACTER";
		}
		else
		if( item_type == SortItemType.GOODS )
		{
			button_name	= "GOODS";
		}
		else
		if( item_type == SortItemType.DICE )
		{
			button_name	= "DICE";
		}
		else
		if( item_type == SortItemType.ETC )
		{
			button_name	= "ETC";
		}

		GameObject		button_obj	= util.Find( _go_sort_item_type_list, button_name );
		SortItemTypeBtnData	item_button		= new SortItemTypeBtnData();
		item_button.Init( button_obj );
		_sort_item_type_btn_data_map[item_type]	= item_button;

		if( item_type == SortItemType.SKILLCARD )
		{
			UIEventListener.Get( button_obj ).onClick	= OnButton_btn_sort_skillcard;
		}
		else
		if( item_type == SortItemType.CHARACTER )
		{
			UIEventListener.Get( button_obj ).onClick	= OnButton_btn_sort_character;
		}
		else
		if( item_type == SortItemType.GOODS )
		{
			UIEventListener.Get( button_obj ).onClick	= OnButton_btn_sort_goods;
		}
		else
		if( item_type == SortItemType.DICE )
		{
			UIEventListener.Get( button_obj ).onClick	= OnButton_btn_sort_dice;
		}
		else
		if( item_type == SortItemType.ETC )
		{
			UIEventListener.Get( button_obj ).onClick	= OnButton_btn_sort_etc;
		}
	}

    //--------------------------------------------------------------------------------------

    private void
    OnItemActive( int index, GameObject itm_object )
    {
        // UIGridReuse calls this when a pooled row becomes visible for a data index. The row is
        // rebound from the collect index of that sorted entry, so the sorted list has to be
        // rebuilt before the grid receives its count.
        ITEM_collect_item_list itemCollectItemList = util.GetOrAddComponent< ITEM_collect_item_list >( itm_object );
        if( itemCollectItemList == null )
            return;

        itemCollectItemList.Initialize( _sortedCollectItemInfoList[index]._complete_item_info.index, _ui_scroll_view );
    }

    //--------------------------------------------------------------------------------------

	protected override void
	OnEnable()
	{
		base.OnEnable();

		// Each opening starts unfiltered and unsorted. The dropdown is closed before the list is
		// built.
		_sort_item_type     = SortItemType.ALL;
		_sort_period_type   = SortPeriodType.NONE;
		_go_sort_item_type_list.SetActive( false );
		// The arrow starts pointing up. The first press of the period button then selects
		// ASCENDING and keeps the arrow up.
		_sort_period_type_button.SetArrowUp( true );
        // InitSortList has to run before the user can choose a category, because ExistItemType
        // depends on the button states it sets.
        InitSortList();
		InitData();

		// Cancelling first stops a re-enable from scheduling a second poll. The first check runs
		// at once, then every second.
		CancelInvoke( "CheckTime" );
		InvokeRepeating( "CheckTime", 0, 1 );

		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_back" );

        // Set pivot 이슈의 영향으로, 스크롤뷰가 켜질때 clipping 을 호출하는 방어코드
        UIPanel panel = _uiGridReuse.transform.GetComponentInParent<UIPanel>();
        panel.Refresh();
	}

    /// <summary>
    /// Lights the dropdown button of each category that has at least one entry inside its time
    /// window, using the same type groups as Sort. This method only switches buttons on; they start
    /// off from SortItemTypeBtnData.Init in Awake.
    /// </summary>
    private void
    InitSortList()
    {
        CollectInfo collect_info;
        long        current_time        = 0;
        long        start_time          = 0;
        long        end_time            = 0;

        for( int i = 0 ; i < GameGlobal.Instance()._completeItemManager._collectItemInfoList.Count ; i++ )
        {
            collect_info      = GameGlobal.Instance()._completeItemManager._collectItemInfoList[i];
            start_time      = collect_info._complete_item_info.startTime;
            end_time        = collect_info._complete_item_info.startEnd;
            current_time    = TimeManager.GetCurrntUTCTime();

            // The window is half-open: an entry with start 100 and end 200 counts at 100 and at
            // 199, but not at 200.
            if( start_time <= current_time && current_time < end_time )
            {
                // ETC is the default, so any reward type not matched below falls into it.
                SortItemType            sort_item_type          = SortItemType.ETC;
                ITEM_TYPE               reward_item_type        = (ITEM_TYPE)collect_info._complete_item_info.rewardInfo.reward_ItemType;

                if( reward_item_type == ITEM_TYPE.ITEM_TYPE_CHARACTER ||
                    reward_item_type == ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET )
                {
                    sort_item_type  = SortItemType.CHARACTER;
                }
                else
                if( reward_item_type == ITEM_TYPE.ITEM_TYPE_DICE ||
                    reward_item_type == ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET ||
                    reward_item_type == ITEM_TYPE.ITEM_TYPE_DICE_DUST )
                {
                    sort_item_type  = SortItemType.DICE;
                }
                else
                if( reward_item_type == ITEM_TYPE.ITEM_TYPE_GOODS ||
                    reward_item_type == ITEM_TYPE.ITEM_TYPE_GOODS_TICKET )
                {
                    sort_item_type  = SortItemType.GOODS;
                }
                else
                if( reward_item_type == ITEM_TYPE.ITEM_TYPE_SKILLCARD ||
                    reward_item_type == ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET )
                {
                    sort_item_type  = SortItemType.SKILLCARD;
                }

                // The map holds every category except ALL, so this check passes for all five
                // possible results.
                if( _sort_item_type_btn_data_map.ContainsKey( sort_item_type ) == true )
                {
                    _sort_item_type_btn_data_map[sort_item_type].SetActive( true );
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the sorted list and passes its count to the grid, which rebinds the visible rows
    /// through OnItemActive.
    /// </summary>
    private void
    InitData()
    {
        Sort();

        _uiGridReuse.ResetPosition( _sortedCollectItemInfoList.Count );
    }

	/// <summary>
	/// Builds _sortedCollectItemInfoList in two passes. The first pass filters by category and time
	/// window into the field. The second regroups the result into complete (claimable), incomplete
	/// and cleared lists and writes them back in that order. The period sort, when set, orders only
	/// the complete and incomplete groups; cleared entries keep the manager's order.
	/// </summary>
	private void
	Sort()
	{
		_sortedCollectItemInfoList.Clear();

		// One timestamp is taken for the whole filter pass, so every entry is tested against the
		// same moment.
		long	current_tiem	= TimeManager.GetCurrntUTCTime();
		int		size			= GameGlobal.Instance()._completeItemManager._collectItemInfoList.Count;

		if( _sort_item_type == SortItemType.ALL )
		{
			for( int i = 0 ; i < size ; i++ )
			{
				CollectInfo		collect_info	= GameGlobal.Instance()._completeItemManager._collectItemInfoList[ i ];
				long			start_time		= collect_info._complete_item_info.startTime;
				long			end_time		= collect_info._complete_item_info.startEnd;

				if( start_time <= current_tiem && current_tiem < end_time )
				{
					_sortedCollectItemInfoList.Add( collect_info );
				}
			}
		}
        else
		if ( _sort_item_type == SortItemType.ETC )
		{
			for( int i = 0 ; i < size ; i++ )
			{
				CollectInfo		collect_info	= GameGlobal.Instance()._completeItemManager._collectItemInfoList[ i ];
                // Entries whose reward belongs to any of the four named groups are skipped before
                // the time test. Everything else counts as ETC.
                var rewardInfo = collect_info._complete_item_info.rewardInfo;
                if (rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_CHARACTER || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET
                    || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_DICE || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET
                    || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_DICE_DUST || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_GOODS
                    || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_GOODS_TICKET || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_SKILLCARD
                    || rewardInfo.reward_ItemType == (int)ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
                {
                    continue;
                }

				long			start_time		= collect_info._complete_item_info.startTime;
				long			end_time		= collect_info._complete_item_info.startEnd;

				if( start_time <= current_tiem && current_tiem < end_time )
				{
					_sortedCollectItemInfoList.Add( collect_info );
				}
			}
		}
		else
		{
			// Reward type ids accepted by the chosen category. They match the groups used in
			// InitSortList.
			List< int >	reward_item_type_list	= new List<int>();

			if( _sort_item_type == SortItemType.CHARACTER )
			{
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_CHARACTER) );
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET) );
			}
			else
			if( _sort_item_type == SortItemType.DICE )
			{
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_DICE) );
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET) );
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_DICE_DUST) );
			}
			else
			if( _sort_item_type == SortItemType.GOODS )
			{
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_GOODS) );
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_GOODS_TICKET) );
			}
			else
			if( _sort_item_type == SortItemType.SKILLCARD )
			{
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_SKILLCARD) );
				reward_item_type_list.Add( (int)(ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET) );
			}

			for( int i = 0 ; i < size ; i++ )
			{
				CollectInfo		collect_info	= GameGlobal.Instance()._completeItemManager._collectItemInfoList[ i ];

				// List.Find returns the matching type id itself, or 0 when nothing matches. A
				// non-zero result therefore means the entry's reward type belongs to the category.
				int find_index = reward_item_type_list.Find(x => x == collect_info._complete_item_info.rewardInfo.reward_ItemType);
				if( find_index != 0 )
				{
					long			start_time		= collect_info._complete_item_info.startTime;
					long			end_time		= collect_info._complete_item_info.startEnd;

					if( start_time <= current_tiem && current_tiem < end_time )
					{
						_sortedCollectItemInfoList.Add( collect_info );
					}
				}
			}
		}

		List< CollectInfo >		incomplete_clear_list	= new List< CollectInfo >();
		List< CollectInfo >		clear_list				= new List< CollectInfo >();

		// IsClear is tested first, so a cleared entry goes to clear_list even if IsComplete would
		// also be true.
		for( int i = 0 ; i < _sortedCollectItemInfoList.Count; i++ )
		{
			if( _sortedCollectItemInfoList[ i ].IsClear == true )
			{
				clear_list.Add( _sortedCollectItemInfoList[ i ] );
			}
			else
			{
				incomplete_clear_list.Add( _sortedCollectItemInfoList[ i ] );
			}
		}

		List< CollectInfo >		complete_list		= new List< CollectInfo >();
		List< CollectInfo >		incomplete_list		= new List< CollectInfo >();

		for( int i = 0 ; i < incomplete_clear_list.Count ; i++ )
		{
			if( incomplete_clear_list[ i ].IsComplete() == true )
			{
				complete_list.Add( incomplete_clear_list[ i ] );
			}
			else
			{
				incomplete_list.Add( incomplete_clear_list[ i ] );
			}
		}

		if( _sort_period_type != SortPeriodType.NONE )
		{
			// Both sides subtract the same current time, so the order is really by end time.
			// Example: ends of 150 and 120 at now 100 give 50 and 20; ASCENDING puts the 120 entry
			// first and DESCENDING the 150 entry.
			complete_list.Sort( delegate( CollectInfo lhs, CollectInfo rhs )
				{
					long result = 0;

					result	= ( lhs._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime() ).CompareTo( rhs._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime() );

					if( result != 0 )
					{
						if( _sort_period_type == SortPeriodType.ASCENDING )
						{
							return (int)result;
						}
						else
						if( _sort_period_type == SortPeriodType.DESCENDING )
						{
							return (int)(-result);
						}
					}

					return (int)result;
				} );

			// Applies the same end-time ordering within the incomplete group.
			incomplete_list.Sort( delegate( CollectInfo lhs, CollectInfo rhs )
				{
					long result = 0;

					result	= ( lhs._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime() ).CompareTo( rhs._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime() );

					if( result != 0 )
					{
						if( _sort_period_type == SortPeriodType.ASCENDING )
						{
							return (int)result;
						}
						else
						if( _sort_period_type == SortPeriodType.DESCENDING )
						{
							return (int)(-result);
						}
					}

					return (int)result;
				} );
		}

		// The field served as scratch space for the filtered set. It is cleared and refilled so
		// that complete entries come first, then incomplete ones, then cleared ones.
		_sortedCollectItemInfoList.Clear();

		for( int i = 0 ; i < complete_list.Count ; i++ )
		{
			_sortedCollectItemInfoList.Add( complete_list[ i ] );
		}

		for( int i = 0 ; i < incomplete_list.Count ; i++ )
		{
			_sortedCollectItemInfoList.Add( incomplete_list[ i ] );
		}

		for( int i = 0 ; i < clear_list.Count ; i++ )
		{
			_sortedCollectItemInfoList.Add( clear_list[ i ] );
		}
	}

	/// <summary>
	/// Every path that changes filters or data refreshes through here.
	/// </summary>
	private void
	Refresh()
	{
		InitData();
	}

	//------------------------------------------------------------------------------------------------------------

	private void
	OnButton_btn_back( GameObject btnobj )
	{
		GameGlobal.Instance().PrevScene();
	}

	//------------------------------------------------------------------------------------------------------------

    public void
    RecieveReward( string collect_index )
    {
        // Starts the claim effect on the row registered by RequestReward. The full-screen skip
        // catcher is shown while the effect plays. If no row is pending, the catcher is hidden and
        // an error is logged.
        if( _req_reward_item_collect_item_list != null )
        {
            _go_reward_effect_skip.SetActive( true );

            _req_reward_item_collect_item_list.StartCollectItemEffect();
        }
        else
        {
            _go_reward_effect_skip.SetActive( false );

            MLog.LogError( "[GUIcollect] RecieveReward _req_reward_item_collect_item_list == null " );
        }
    }

    /// <summary>
    /// Looks the entry up again by index and opens the COMPLETE_REWARD_INFO popup with a
    /// one-element list holding its reward. Nothing is shown if the index no longer resolves.
    /// </summary>
    private void
    SetRewardAlert( string collect_index )
    {
        CollectInfo collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo( collect_index );

        if( collect_info != null )
        {
			PopupInfo popup_info = new PopupInfo();
			popup_info.popupType	= PopupManager.POPUPTYPE.COMPLETE_REWARD_INFO;

			var reward_list			= new List<object>();
			reward_list.Add(collect_info._complete_item_info.rewardInfo);

			popup_info.arg			= reward_list;

			PopupManager.ShowPopupEx(popup_info);
        }
    }

    /// <summary>
    /// Ends the claim effect early. It stops the craft-end sound if that sound is playing, hides
    /// the skip catcher and stops the row's effects. It then continues to the confirm popup, the
    /// same step PlayRewardEffect reaches when it finishes on its own.
    /// </summary>
    public void
    SkipEffect()
    {
        Sound	current_sound	= SoundManager.instance.GetSound();
		if( current_sound.name.Equals( "Sound/FX_Craft_End" ) == true )
		{
			SoundManager.instance.StopEffect();
		}

        _go_reward_effect_skip.SetActive( false );
        
        if( _req_reward_item_collect_item_list != null )
        {
            _req_reward_item_collect_item_list.SkipEffect();
		}

		ShowRewardConfirmPopup();
    }

	public void
	ShowRewardConfirmPopup()
	{
        _go_reward_effect_skip.SetActive( false );
        // gui_update 에서 확인팝업 할떄 업데이트 안되었을 경우 예외처리.
        Refresh();

        // If the alert is already open, the pending request stays in place and no second popup is
        // opened.
        if ( _go_reward_alert.activeInHierarchy == true )
        {
            return;
        }

        SetRewardAlert( _reqCollectIndex );

        // Clearing both fields ends the claim. A later RecieveReward without a new RequestReward
        // logs an error instead of animating.
        _reqCollectIndex = string.Empty;
        _req_reward_item_collect_item_list = null;
	}


    private void
    OnButton_btn_reward_confirm( GameObject btn_obj )
    {
		_go_reward_alert.SetActive( false );
    }

    private void
    OnButton_btn_reward_effect_skip( GameObject btn_obj )
    {
		SkipEffect();
    }

    /// <summary>
    /// A row calls this after sending its claim. Recording the row and its index makes the later
    /// effect and the confirm popup refer to the same entry. A newer request replaces an older
    /// pending one.
    /// </summary>
    public void
    RequestReward( ITEM_collect_item_list send_item_comp )
    {
        _req_reward_item_collect_item_list	= send_item_comp;
        _reqCollectIndex	= send_item_comp._collect_index;
    }

	//--------------------------------------------------------------------------------------

	private void
	CheckTime()
	{
		// Runs every second. The list is rebuilt as soon as any shown entry is outside its window.
		// Example: an entry ending at 200 triggers a Refresh at the first tick where now is 200 or
		// later.
		long	current_time	= TimeManager.GetCurrntUTCTime();
		bool	isRefresh		= false;

		for( int i = 0 ; i < _sortedCollectItemInfoList.Count ; i++ )
		{
			CollectInfo	collect_info	= _sortedCollectItemInfoList[ i ];
			if( collect_info != null )
			{
				long	start_time		= collect_info._complete_item_info.startTime;
				long	end_time		= collect_info._complete_item_info.startEnd;

				if( start_time > current_time || current_time >= end_time )
				{
					isRefresh	= true;
					break;
				}
			}
		}

		if( isRefresh == true )
		{
			Refresh();
		}
	}

	//--------------------------------------------------------------------------------

	private void
	OnButton_btn_sort_view_list( GameObject btn_obj )
	{
		if( _go_sort_item_type_list.activeInHierarchy == false )
		{
			ShowItemTypeSortList( true );
		}
		else
		{
			ShowItemTypeSortList( false );
		}
	}

	//--------------------------------------------------------------------------------

	private void
	ShowItemTypeSortList( bool show )
	{
		// Keeps the dropdown and the arrow on its toggle button in step: the arrow points up while
		// the list is open.
		_go_sort_item_type_list.SetActive( show );
		_sort_item_type_button.SetArrowUp( show );
	}

	/// <summary>
	/// Rejects a category that has no active entries and shows a toast. The answer comes from the
	/// button's on state, which InitSortList sets.
	/// </summary>
	private bool
	ExistItemType( SortItemType sort_type )
	{
		bool	exist	= _sort_item_type_btn_data_map[sort_type].IsActive();

		if( exist == false )
		{
			PopupManager.ShowToastID( "ITEM_Collector_7" );
		}

		return exist;
	}

	//--------------------------------------------------------------------------------

	private void
	OnButton_btn_sort_period( GameObject btn_obj )
	{
		// The first press after opening moves from NONE to ASCENDING. Later presses alternate
		// between the two directions, and the arrow follows.
		if( _sort_period_type == SortPeriodType.ASCENDING )
		{
			_sort_period_type	= SortPeriodType.DESCENDING;

			_sort_period_type_button.SetArrowUp( false );
		}
		else
		{
			_sort_period_type	= SortPeriodType.ASCENDING;

			_sort_period_type_button.SetArrowUp( true );
		}

		Refresh();
	}

	//--------------------------------------------------------------------------------------

	private void
	OnButton_btn_sort_all( GameObject btn_obj )
	{
		// Choosing the category that is already active does nothing and leaves the dropdown open.
		if( _sort_item_type != SortItemType.ALL )
		{
			_sort_item_type = SortItemType.ALL;

			// This caption comes from the localize key on the ALL button itself, while the
			// category buttons read theirs from their "on" child.
			MojitoLocalize	localize_component	= btn_obj.GetComponent< MojitoLocalize > ();
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}

	/// <summary>
	/// Every category handler follows the same steps. It rejects empty categories. On a real
	/// change, it sets the filter, copies the localized caption from the button's on child,
	/// rebuilds the list and closes the dropdown.
	/// </summary>
	private void
	OnButton_btn_sort_skillcard( GameObject btn_obj )
	{
		if( ExistItemType( SortItemType.SKILLCARD ) == false )
		{
			return;
		}

		if( _sort_item_type != SortItemType.SKILLCARD )
		{
			_sort_item_type = SortItemType.SKILLCARD;

			MojitoLocalize	localize_component	= util.GetComponent<MojitoLocalize>( btn_obj, "on" );
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}

	private void
	OnButton_btn_sort_character( GameObject btn_obj )
	{
		if( ExistItemType( SortItemType.CHARACTER ) == false )
		{
			return;
		}

		if( _sort_item_type != SortItemType.CHARACTER )
		{
			_sort_item_type = SortItemType.CHARACTER;

			MojitoLocalize	localize_component	= util.GetComponent<MojitoLocalize>( btn_obj, "on" );
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}

	private void
	OnButton_btn_sort_goods( GameObject btn_obj )
	{
		if( ExistItemType( SortItemType.GOODS ) == false )
		{
			return;
		}

		if( _sort_item_type != SortItemType.GOODS )
		{
			_sort_item_type = SortItemType.GOODS;

			MojitoLocalize	localize_component	= util.GetComponent<MojitoLocalize>( btn_obj, "on" );
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}

	private void
	OnButton_btn_sort_dice( GameObject btn_obj )
	{
		if( ExistItemType( SortItemType.DICE ) == false )
		{
			return;
		}

		if( _sort_item_type != SortItemType.DICE )
		{
			_sort_item_type = SortItemType.DICE;

			MojitoLocalize	localize_component	= util.GetComponent<MojitoLocalize>( btn_obj, "on" );
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}

	private void
	OnButton_btn_sort_etc( GameObject btn_obj )
	{
		if( ExistItemType( SortItemType.ETC ) == false )
		{
			return;
		}

		if( _sort_item_type != SortItemType.ETC )
		{
			_sort_item_type = SortItemType.ETC;

			MojitoLocalize	localize_component	= util.GetComponent<MojitoLocalize>( btn_obj, "on" );
			if( localize_component != null )
			{
				_go_sore_item_type_label.text	= StringManager.Instance().GetString( localize_component.key );
			}

			Refresh();

			ShowItemTypeSortList( false );
		}
	}
}
