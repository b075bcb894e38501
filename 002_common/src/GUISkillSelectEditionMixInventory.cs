/*
 * Shows the reward cards of the selected edition group and starts a mix when one is picked.
 * InitInventory rebuilds an ItemInfo list from the group's entries, skipping any reward with no
 * item data, and sorts makeable rewards first. It then resets the reusable grid, which calls
 * OnGridItemActive to bind each visible row by index. Makeability counts owned cards that are not
 * in a deck, not locked and not the reward itself, and checks them against each required part.
 * Picking a row hides this panel, switches the selection list to Mix, shows the edition mix and
 * right panels, and passes the reward on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUISkillSelectEditionMixInventory : MonoBehaviour
{
	private GUIskill _guiSkill;
	private GUISkillSelectEditionMix _selectEditionMix;
	private GUISkillEditionMix _editionMix;
	private GUISkillRight _skillRight;
	
	private UILabel _empty_label;
	private UIGrid _grid;
	private UIGridReuse _grid_reuse;
	/// <summary>
	/// Index order matches the grid index passed to OnGridItemActive.
	/// </summary>
	private List<ItemInfo> _item_info_list = new List<ItemInfo> ();
	private ItemInfo _selected_item;

	public static GUISkillSelectEditionMixInventory Create(Transform trParent)
	{
		var prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_RIGHT_EDITON") as GameObject;
		var go = ResourceManager.Instantiate(prefab, trParent);
		return go.AddComponent<GUISkillSelectEditionMixInventory>();
	}

	public void Initialize(GUIskill guiSkill)
	{
		_guiSkill = guiSkill;
		_selectEditionMix = _guiSkill._guiSkillSelectEditionMix;
		_editionMix = _guiSkill._guiSkillEditionMix;
		_skillRight = _guiSkill._guiSkillRight;
		
		_empty_label = util.Find(gameObject, "editionmix_empty").GetComponent<UILabel>();
		_empty_label.gameObject.SetActive(false);
		
		_grid = util.Find(gameObject, "ScrollView/grid").GetComponent<UIGrid>();
		
		_grid_reuse = util.GetOrAddComponent<UIGridReuse>(_grid.gameObject);
		_grid_reuse._Prefab = ResourceManager.Load ("Prefab/GUI/Complete/COMPLETE_ITEM_LIST") as GameObject;
		_grid_reuse.Initialize (OnGridItemActive);
	}
	
	/// <summary>
	/// Builds the display parts info from the reward. The grade comes from the item data's level,
	/// and enchantValue and decideFlag are fixed. Rewards without item data are skipped, so the
	/// list can be shorter than the group.
	/// </summary>
	void CreateCompleteItem(COMPLETE_ITEM_INFO info)
	{
		var itemdata = new ITEM_SKILLCARD ();
		var bHasItemInfo = DataManager.instance.GetItemInfo (info.rewardInfo.reward_iteminfoID, out itemdata);
		if (bHasItemInfo) {
			var item_info = new ItemInfo();
			
			item_info.IsMakeAble = CheckMakeAble( info );
			item_info._item_parts_info = new MAKE_ITEM_PARTS_INFO();
			
			item_info._item_parts_info.itemType = info.rewardInfo.reward_ItemType;
			item_info._item_parts_info.itemInfoID = info.rewardInfo.reward_iteminfoID;
			item_info._item_parts_info.itemValue = info.rewardInfo.reward_iteminfo_value;
			item_info._item_parts_info.grade = itemdata.level;
			item_info._item_parts_info.enchantValue = -1;
			item_info._item_parts_info.decideFlag = 1;
			
			item_info._complete_item_info = info;
			
			_item_info_list.Add (item_info);
		}
	}

	/// <summary>
	/// Rows are reused objects, so each activation rebinds the row to the ItemInfo at that index.
	/// UIDragScrollView lets a drag on a row scroll the list.
	/// </summary>
	private void OnGridItemActive(int index, GameObject itm_object)
	{
		var itemComplte = util.GetOrAddComponent<COMPLETE_complete_item> (itm_object);
		if (itemComplte == null)
			return;
		
		util.GetOrAddComponent<UIDragScrollView> (itm_object);
		
		_item_info_list [index].Refresh (itm_object, itemComplte, OnSelectedItem);
	}
	
	/// <summary>
	/// Only a click that turns selection on acts. The order matters: MoveMix hides the edition mix
	/// panel, so Show must come after it.
	/// </summary>
	void OnSelectedItem(bool isSelected, ItemInfo item)
	{
		if (isSelected) {
			_selected_item = item;
			
			Hide ();
			_selectEditionMix.MoveMix();
			_editionMix.Show();
	
			// skillRight 왼쪽에 UI 겹쳐서 가림 처리 하기위한 코드
			_skillRight.Show();
			
			_editionMix.SelectedRewardCard(_selected_item._complete_item_info.rewardInfo, _selected_item._complete_item_info);
		}
	}
	
	/// <summary>
	/// Hides the right panel and clears the previous pick's marker, so returning from the mix
	/// starts with nothing selected.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive (true);
		_guiSkill._guiSkillRight.Hide();
		if (_selected_item != null) {
			_selected_item.UnSelected();
			_selected_item = null;
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void InitInventory(GUISkillSelectEditionMix.EditionCardInfo selectItem)
	{
		_item_info_list.Clear ();
		
		// The empty label follows the group's entry count, not the built list, which can be
		// shorter after skips.
		if (selectItem.GetItemInfoList ().Count == 0) {
			_empty_label.gameObject.SetActive(true);
		} else {
			_empty_label.gameObject.SetActive(false);
		}
		
		for (int i=0; i<selectItem.GetItemInfoList().Count; ++i) {
			CreateCompleteItem( selectItem.GetItemInfoList()[i] );
		}
		
		// Negated comparison puts makeable rewards first. List.Sort is not stable, so the order
		// within each half can change.
		_item_info_list.Sort(delegate(ItemInfo lhs, ItemInfo rhs) {
			return -lhs.IsMakeAble.CompareTo( rhs.IsMakeAble );
		} );
		
		_grid_reuse.ResetPosition (_item_info_list.Count);
	}
	
	/// <summary>
	/// Returns the first part slot with that item id, skipping -1 slots, or null if there is none.
	/// </summary>
	MAKE_ITEM_PARTS_INFO GetMakeItemParsInfo(COMPLETE_ITEM_INFO info, int itemInfoId)
	{
		for (int i=0; i<info.partsInfo.Length; ++i) {
			if( info.partsInfo[i].itemInfoID == -1 )
				continue;
			
			if( info.partsInfo[i].itemInfoID == itemInfoId )
				return info.partsInfo[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// Counts how many of each part id are needed. Parts [7, 7, -1, 9] give {7: 2, 9: 1}. It then
	/// counts candidate owned cards for each id; the first id with too few candidates makes the
	/// result false. With no parts at all, the result is false.
	/// </summary>
	bool CheckMakeAble(COMPLETE_ITEM_INFO info)
	{
		bool canMake = false;
		
		var dic = new Dictionary<int, int> ();
		for (int j=0; j<info.partsInfo.Length; ++j) {
			if( info.partsInfo[j].itemInfoID == -1)
				continue;
			
			if( dic.ContainsKey( info.partsInfo[j].itemInfoID ) ) {
				dic[ info.partsInfo[j].itemInfoID ] ++ ;
			} else {
				dic.Add( info.partsInfo[j].itemInfoID, 1 );
			}
		}
		
		foreach( var pair in dic ) {
			int motherCard_cnt = 0;
			
			var itemdata = new ITEM_SKILLCARD ();
			var bHasItemInfo = DataManager.instance.GetItemInfo ( pair.Key, out itemdata );
			if(bHasItemInfo) {
				var ownedCards = GameGlobal.Instance().Inventory._skillCardList;
				for(int i = 0; i < ownedCards.Count; ++i) {
					
					if( ownedCards[i].iteminfo_skill_ID == info.rewardInfo.reward_iteminfoID ) {
						continue;
					}
					
					if(GameGlobal.Instance().Inventory.HasSkillCardInDeck(ownedCards[i].seq)) {
						continue;
					}
					
					if(ownedCards[i].isLock){
						continue;
					}
					
					var mItemPartsInfo = GetMakeItemParsInfo( info, pair.Key );
					
					if( mItemPartsInfo != null ) {
						// A part with a grade above zero matches by season, type and level. A part
						// with grade zero or below needs the exact card id.
						if ( mItemPartsInfo.grade > 0 ) {
							
							bool __IsDecideSkillCard = false;
							
							// Seasons are separated by ';', and any listed season equal to the
							// card's season matches; "3;5" accepts seasons 3 and 5. Only a fully
							// empty string accepts every season, while "3;" splits into two parts
							// and accepts only 3.
							var _seasons = info.season.Split( new char[]{ ';' } );
							for( int jj = 0; jj < _seasons.Length; ++jj ) {
								if( string.IsNullOrEmpty( _seasons[jj] ) == false && Convert.ToInt32( _seasons[jj] ) == ownedCards[i].skillCardInfo.season ) {
									__IsDecideSkillCard = true;				
								}
							}
							if( _seasons.Length == 1 && string.IsNullOrEmpty(_seasons[0]) == true ) {
								__IsDecideSkillCard = true;
							}

							if(__IsDecideSkillCard && itemdata.type == ownedCards[i].skillCardInfo.type &&  mItemPartsInfo.grade == ownedCards[i].skillCardInfo.level ) {
								motherCard_cnt++;
							} 
						} else {
							if(itemdata.id == ownedCards[i].skillCardInfo.id) {
								motherCard_cnt++;
							}
						}
					}
				}
			}
			
			if(motherCard_cnt >= pair.Value) {
				canMake = true;
			} else {
				canMake = false;
				break;
			}
		}
		
		return canMake;
	}

	/// <summary>
	/// Data for one reward row; Refresh rebinds it to whatever row object the grid hands out.
	/// </summary>
	public class ItemInfo
	{
		public bool IsMakeAble {
			get { return _isMakeAble; }
			set { _isMakeAble = value; }
		}
		
		public void UnSelected()
		{
			_selected = false;
			_select_object.SetActive (_selected);
		}
		
		/// <summary>
		/// The select and num markers are reset to hidden on every bind, because row objects are
		/// reused. ItemDeactive is shown when the reward cannot be made. The inner PI_ALLTYPE
		/// instance's collider is disabled, and clicks are handled by the listener on the row
		/// itself.
		/// </summary>
		public void Refresh(GameObject self, COMPLETE_complete_item item, OnSelectedItem callback)
		{
			_item = item;
			_item.SetInfo (_item_parts_info);
			
			var itemName = StringManager.Instance ().GetItemTypeString ((Define.ITEM_TYPE)_item_parts_info.itemType, _item_parts_info.itemInfoID);
			_item.SetName (itemName);
			
			_selfObject = self;
			_select_object = util.Find (_selfObject, "select");
			_select_object.SetActive (false);
			
			_num_object = util.Find (_selfObject, "num");
			_num_object.SetActive (false);
			
			_item.ItemDeactive.SetActive( !_isMakeAble );
			_item.SetBlindDetailView(false);

			UIEventListener.Get( _selfObject ).onClick = OnButton_btn_Select;
			
			_callback_selected_item = callback;
			
			var cmp_PI_ALLTYPE = util.GetComponent<PrefabInstance>(_selfObject, "PI_ALLTYPE");
			var boxcollider = cmp_PI_ALLTYPE.Instance.GetComponent<BoxCollider>();
			boxcollider.enabled = false;
		}
		
		private OnSelectedItem	   _callback_selected_item;
		public  MAKE_ITEM_PARTS_INFO _item_parts_info;
		public  COMPLETE_ITEM_INFO   _complete_item_info;
		
		private GameObject	_selfObject;
		private GameObject	_select_object;
		private GameObject  _num_object;
		
		public delegate void OnSelectedItem(bool isSelected, ItemInfo info);
		
		private COMPLETE_complete_item _item;
		
		private bool _selected = false;
		private bool _isMakeAble = false;
		
		/// <summary>
		/// Toggles the selection, shows the marker to match, and reports the new state; the list
		/// acts only when that state is true.
		/// </summary>
		void OnButton_btn_Select(GameObject btn)
		{
			GodLib.MLog.Log ("[ItemInfo::OnButton_btn_Select] btn : " + btn.name);
			_selected = !_selected;
			_select_object.SetActive (_selected);
			
			if (_callback_selected_item != null)
				_callback_selected_item (_selected, this);
		}
	}
}
