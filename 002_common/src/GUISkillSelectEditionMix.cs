/*
 * Lists edition card mix reward groups and passes the chosen group to the inventory panel.
 * PackEditionCardInfo reads the edition list from the complete item manager and drops entries
 * outside their start and end time. It groups the rest by shared end time into EditionCardInfo
 * rows and binds them, earliest end first, to grid children, reusing existing ones. Every
 * LateUpdate first rebuilds if the manager is dirty, then counts down each group. A group that
 * expires removes its items from the manager and marks it dirty, so the next frame drops it and
 * reselects. Show, MoveMix and Hide switch this panel against the edition mix panel and set State.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUISkillSelectEditionMix : MonoBehaviour
{
	private GUIskill _guiSkill;
	private GUISkillSelectEditionMixInventory _inventory;

	private GameObject _detail_info;
	private UIGrid _grid;
	private UIScrollView _scrollView;
	private UILabel _empty_label;

	/// <summary>
	/// Key is startEnd, the end time the grouped entries share. _sort_edition_info holds the same
	/// keys in ascending order and gives the row order.
	/// </summary>
	private Dictionary<long, EditionCardInfo> _pack_edition_info = new Dictionary<long, EditionCardInfo>();
	private List<long> _sort_edition_info = new List<long>();
	
	/// <summary>
	/// Key of the selected group. Zero means nothing is selected yet; Hide resets it to zero.
	/// </summary>
	private long _select_list_index;
	
	public enum DialogState
	{
		Selected,
		Mix
	}
	
	private DialogState _state = DialogState.Selected;
	public DialogState State
	{
		get	{ return _state; }
		set { _state = value; }
	}

	public static GUISkillSelectEditionMix Create(Transform parents)
	{
		var prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_EDITION_MIX_REWARD_LIST") as GameObject;
		var go = ResourceManager.Instantiate(prefab, parents);
		return go.AddComponent<GUISkillSelectEditionMix>();
	}

	/// <summary>
	/// The inventory reference is read now, so GUIskill must already hold
	/// _guiSkillSelectEditionMixInventory when this runs.
	/// </summary>
	public void Initialize(GUIskill guiSkill)
	{
		_guiSkill     = guiSkill;
		_inventory    = _guiSkill._guiSkillSelectEditionMixInventory;
		_grid         = util.Find(gameObject, "ScrollView/grid").GetComponent<UIGrid>();
		_scrollView   = util.Find(gameObject, "ScrollView").GetComponent<UIScrollView>();
		_empty_label  = util.Find(gameObject, "Label_Empty").GetComponent<UILabel>();
		_detail_info  = util.Find(gameObject, "btn_info/detail");

		UIEventListener.Get(util.Find(gameObject, "btn_info")).onClick                              = OnButton_Detail_Info;
		UIEventListener.Get(util.Find(gameObject, "btn_info/detail/TouchClose/BC")).onClick = OnButton_Close_Detail_Info;

		PackEditionCardInfo();
	}
	
	void PackEditionCardInfo()
	{
		_pack_edition_info.Clear ();
		_sort_edition_info.Clear ();
		
		// All rows are hidden first, so rows left over from a longer earlier list stay hidden.
		// Rows still in use are re-enabled by index below.
		for (int i=0; i<_grid.transform.childCount; ++i) {
			_grid.transform.GetChild (i).gameObject.SetActive (false);
		}
		
		List< CompleteInfo > list = null;
		list = GameGlobal.Instance()._completeItemManager._editionSkillCardInfoList;
		
		for (int i=0; i<list.Count; ++i) {

			var info = list[i]._complete_item_info;				

			// Keeps only entries whose window contains the current time. With startTime 100 and
			// startEnd 200, an entry is kept at time 150 and skipped at time 250.
			if( info.startTime > TimeManager.GetCurrntUTCTime() || info.startEnd < TimeManager.GetCurrntUTCTime() )
				continue;

			// Entries with end times 500, 500 and 300 form two groups, and the key list becomes
			// [500, 300], which is sorted to [300, 500] below.
			if (_pack_edition_info.ContainsKey (info.startEnd)) {
				_pack_edition_info[ info.startEnd ].AddCompleteItemInfo ( info );
			} else {
				var tmp = new EditionCardInfo();
				_pack_edition_info.Add(info.startEnd, tmp);
				tmp.AddCompleteItemInfo ( info );
				_sort_edition_info.Add ( info.startEnd );
			}
		}
		
		// With no active group, only the empty label is shown; every row is already hidden.
		if (_sort_edition_info.Count == 0) {
			_empty_label.gameObject.SetActive(true);
			return;
		}
		
		_empty_label.gameObject.SetActive(false);
		
		_sort_edition_info.Sort(delegate(long lhs, long rhs) {
			return lhs.CompareTo( rhs );
		} );
		
		for (int i=0; i<_sort_edition_info.Count; ++i) {
			var editionCardInfo = _pack_edition_info[ _sort_edition_info[i] ];
			
			GameObject item = null;
			
			if (_grid.transform.childCount <= i) {
				item = CreateCompleteNameList ();
			} else {
				item = _grid.transform.GetChild(i).gameObject;
			}
			
			// Zero-padded names keep UIGrid's alphabetic order the same as list order for up to 99
			// rows.
			item.name = string.Format("Unit_{0:D2}", (i+1));
			
			item.SetActive(true);
			// Init runs after the group's entries are added, because it reads the first entry for
			// the name and the time.
			editionCardInfo.Init ( _sort_edition_info[i], item, OnSelectItem);
		}
		
		_grid.sorting = UIGrid.Sorting.Alphabetic;
		_grid.Reposition ();
	}

	GameObject CreateCompleteNameList()
	{
		var prefab = ResourceManager.Load ("Prefab/GUI/Skill/SKILL_UI_EDITION_MIX_REWARD_LIST_ITEM") as GameObject;
		var go = NGUITools.AddChild( _grid.gameObject, prefab);
		return go;
	}
	
	void OnButton_Detail_Info( GameObject btn )
	{
		_detail_info.SetActive (true);
	}
	
	void OnButton_Close_Detail_Info( GameObject btn )
	{
        _detail_info.SetActive(false);
	}

	/// <summary>
	/// A pending rebuild runs before the countdown, so expired groups are gone before the remaining
	/// times are updated.
	/// </summary>
	void LateUpdate()
	{
		PostEditionSkillCardList ();

		foreach (var pair in _pack_edition_info) {
			pair.Value.UpdateRemainTime();
		}
	}

	/// <summary>
	/// The dirty flag is cleared only after the rebuild and reselection, so an expiry found during
	/// this frame's countdown is handled on the next frame.
	/// </summary>
	void PostEditionSkillCardList()
	{
		if( GameGlobal.Instance()._completeItemManager.IsDirty() ) {
			PackEditionCardInfo();
			
			RefreshCompleteList();
			
			GameGlobal.Instance()._completeItemManager.DirtyClear();
		}
	}

	/// <summary>
	/// Clears every toggle, then keeps the current selection if its key still exists; otherwise it
	/// selects the first key, which is the earliest-ending group. Selected(true) fires the
	/// selection callback, so the inventory panel reloads too.
	/// </summary>
	void RefreshCompleteList()
	{
		foreach (var pair in _pack_edition_info) {
			var editionCardInfo = pair.Value;
			editionCardInfo.Selected( false );
		}
		
		if (_sort_edition_info.Count > 0 ) {
			
			if(_select_list_index == 0 || !_pack_edition_info.ContainsKey(_select_list_index) ) {
				for(int i=0; i< _sort_edition_info.Count; ++i) {
					if( _select_list_index ==  _sort_edition_info[i] ) {
						_sort_edition_info.Remove(i);
					}
				}
				_select_list_index = _sort_edition_info[0];
			}
			
			if( _pack_edition_info.ContainsKey( _select_list_index ) )
				_pack_edition_info[ _select_list_index ].Selected( true );
		}
		
		_scrollView.ResetPosition ();
	}

	/// <summary>
	/// Hides the edition mix and right panels, then rebuilds and reselects so the list reflects the
	/// current time.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		_guiSkill._guiSkillEditionMix.Hide ();
		_guiSkill._guiSkillRight.Hide ();
		PackEditionCardInfo ();
		RefreshCompleteList ();
		
		_state = DialogState.Selected;
	}
	
	/// <summary>
	/// Hides both this list and the edition mix panel. The caller shows the mix panel afterwards,
	/// because this call would hide it again.
	/// </summary>
	public void MoveMix()
	{
		gameObject.SetActive(false);
		_guiSkill._guiSkillEditionMix.Hide ();
		
		_state = DialogState.Mix;
	}

	/// <summary>
	/// Clearing the key means the next Show selects the first group again.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		_guiSkill._guiSkillEditionMix.Hide ();
		
		_state = DialogState.Selected;
		
		_select_list_index = 0;
	}
	
	void OnSelectItem( EditionCardInfo selectItem )
	{
		_select_list_index = selectItem.Key;
		_inventory.InitInventory (selectItem);
	}

	/// <summary>
	/// One list row: every entry that shares one end time, plus the row's widgets and its selection
	/// callback.
	/// </summary>
	public class EditionCardInfo
	{
		public long Key
		{
			get { return _key; }
		}
		
		private GameObject _selfObject;
		private GameObject _session_back;
		private UILabel    _remainTime;
		private UILabel    _name;
		private UIToggle   _toggle;
		
		private long _key;
		
		private List< COMPLETE_ITEM_INFO > _complete_item_info_list = new List< COMPLETE_ITEM_INFO >();
		
		private Action<EditionCardInfo> OnSelectItem;


		public 	List< COMPLETE_ITEM_INFO > GetItemInfoList()
		{
			return _complete_item_info_list;
		}
		
		/// <summary>
		/// Needs at least one added entry, since the name and end time come from entry 0. Toggle
		/// group 1 lets only one row be on at a time. An end time in year 2030 or later hides the
		/// countdown label and its background.
		/// </summary>
		public void Init(long key, GameObject go, Action<EditionCardInfo> onCallback)
		{
			_key = key;
			_selfObject = go;
			_session_back = util.Find (_selfObject, "session_back");
			_remainTime = util.Find (_selfObject, "text_session").GetComponent<UILabel>();
			_name = util.Find (_selfObject, "text_complete_name").GetComponent<UILabel>();

			_toggle = _selfObject.GetComponent<UIToggle> ();
			_toggle.group = 1;
			
			if (TimeManager.ToCSharpTime (_complete_item_info_list[0].startEnd).Year >= 2030) {
				_remainTime.gameObject.SetActive (false);
				_session_back.SetActive(false);
			}
			
			_name.text = StringManager.Instance ().GetString (_complete_item_info_list [0].nameIndex);
			
			UpdateRemainTime ();
			
			OnSelectItem = onCallback;
			
			UIEventListener.Get( _selfObject ).onClick = OnButton_Select_Item;
		}
		
		/// <summary>
		/// Turning a row on also runs the click handler, so a selection made in code notifies the
		/// list exactly like a tap.
		/// </summary>
		public void Selected(bool flag)
		{
			_toggle.value = flag;
			
			if(flag) OnButton_Select_Item( _selfObject );			
		}
		
		public void AddCompleteItemInfo( COMPLETE_ITEM_INFO info )
		{
			_complete_item_info_list.Add ( info );
		}

		void OnButton_Select_Item( GameObject btn )
		{
			if ( OnSelectItem != null )
				OnSelectItem ( this );
		}
		
		/// <summary>
		/// Remaining time is end minus now from the first entry, which shares its end with the
		/// whole group. End 1000 at now 400 shows 600. Past the end, every entry of the group is
		/// removed from the manager and the manager is marked dirty; the label is left unchanged.
		/// </summary>
		public void UpdateRemainTime()
		{
			if ( _complete_item_info_list.Count > 0 ) {
				var remainTime = _complete_item_info_list [ 0 ].startEnd - TimeManager.GetCurrntUTCTime ();
				if( remainTime < 0 ) {
					remainTime = 0L;
					for(int i = 0; i < _complete_item_info_list.Count; ++i ) {
						GameGlobal.Instance()._completeItemManager.RemoveEditionSkillCardItemData( _complete_item_info_list[i].index );
					}
					GameGlobal.Instance()._completeItemManager.Dirty();
				} else
					_remainTime.text = StringManager .Instance ().TimeToStrDayOrHourMin ( remainTime );
			}
		}
	}
}
