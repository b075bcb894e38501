/*
 * Shows a scrollable grid of dice-dust items taken from the dice-dust data map, sorted by display
 * order, with VIP entries hidden when the player holds none of them. Initialize finds the
 * components, gives the grid its per-cell callback, then calls Refresh. Refresh rebuilds the list
 * and passes its count to the grid. The grid then calls OnActiveItemDiceDust with indices into
 * that same list, so the list must be rebuilt before the count is handed over. Both buttons close
 * the popup; the piece-inventory button runs the caller's okAction first.
 */
using System.Collections.Generic;

public class POPUP_dice_dust_inven : POPUP_Base
{
	#region VARIABLES
	private UIGridReuse         _gridReuse;
	/// <summary>
	/// Filtered, ordered list shared by MakeItemList, Refresh and the grid callback; grid cell
	/// indices point into it.
	/// </summary>
	private List<ITEM_DICE_DUST> _lstItemDiceDustForDisplayOrder = new List<ITEM_DICE_DUST>();
	#endregion VARIABLES

	public POPUP_dice_dust_inven()
	{
	}

	#region OVERRIDE_METHODS
	public override void Initialize()
	{
		InitComponent();

		// The callback is registered before Refresh so that cells created by the grid refresh can
		// be filled.
		_gridReuse.Initialize(OnActiveItemDiceDust);

		Refresh();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}
	#endregion OVERRIDE_METHODS

	private void InitComponent()
	{
		_gridReuse	= util.GetOrAddComponent<UIGridReuse>(	util.Find(gameObject, "AnchorBottom/PivotAni/Panel/Grid")					);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/DICE_DUST_ITEM") as UnityEngine.GameObject;

		UIEventListener.Get(util.Find(gameObject, "lock")					).onClick		= OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "AnchorBottom/btn_piece_inven")					).onClick		= OnButton_btn_piece_inven;

	}
	private void MakeItemList()
	{
		// Cleared first so repeated Refresh calls don't stack duplicate entries.
		_lstItemDiceDustForDisplayOrder.Clear();

		var dustEnumerator = DataManager.instance._itemDiceDustMap.Values.GetEnumerator();
		while (dustEnumerator.MoveNext())
		{
			ITEM_DICE_DUST itemInfo = dustEnumerator.Current;

			// 보여줄지 말지 결정
			USER_ITEM_OTHER userItemOther			= GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, itemInfo.itemInfoID);
			bool isShow	= true;
			// Non-VIP entries are always shown. A VIP entry is shown only if an inventory record
			// exists with a nonzero value; a missing record or a value of 0 hides it.
			if(itemInfo.isVip == 1)	// 활성화시켜두고 받은게 0일 경우 안보여줘야 함.
			{
				if(userItemOther == null)
				{
					isShow	= false;
				}
				else if(userItemOther.value == 0)
				{
					isShow	= false;
				}
				else
				{
					isShow	= true;
				}
			}

			if( isShow )
			{
				_lstItemDiceDustForDisplayOrder.Add(itemInfo);
			}
		}

		// Sorts by ascending displayOrder and returns 0 for ties. List.Sort is not stable, so
		// entries with equal displayOrder can come out in any order.
		_lstItemDiceDustForDisplayOrder.Sort((ITEM_DICE_DUST lhs, ITEM_DICE_DUST rhs) =>
		{
			int result = lhs.displayOrder.CompareTo(rhs.displayOrder);
			if (result != 0)
				return result;

			return 0;
		});
	}
	/// <summary>
	/// index comes from the grid and must stay below the count passed in Refresh.
	/// </summary>
	private void OnActiveItemDiceDust(int index, UnityEngine.GameObject go)
	{
		ITEM_DICE_DUST itemInfo	= _lstItemDiceDustForDisplayOrder[index];

		ITEM_dice_dust_item item = util.GetOrAddComponent<ITEM_dice_dust_item>(go);

		item.Initialize(itemInfo, false);
	}
	public void Refresh()
	{
		MakeItemList();

		_gridReuse.Refresh(_lstItemDiceDustForDisplayOrder.Count);
	}

	#region EVENTS
	// 주사위 먼지 인벤으로 이동
	public void OnButton_btn_piece_inven(UnityEngine.GameObject btnobj)
	{
		if(_PopupInfo.okAction != null)
			_PopupInfo.okAction();

		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
	// 닫기
	private void OnButton_btn_close(UnityEngine.GameObject go)
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
	#endregion EVENTS
}
