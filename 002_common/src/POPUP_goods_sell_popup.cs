/*
 * Shows a list of goods passed in through PopupArg and lets the player switch into a sell mode,
 * pick items and sell them to the server. OnInitialized builds the grid with RefreshList, which
 * reuses hidden child rows before instantiating new ones from the row prefab. While the state is
 * NONE a row click opens an info popup; in SELL a click toggles the item in _lstSellGoods and
 * RefreshSellValue recomputes the total and its currency icon. Confirming disables UI camera input
 * and sends the selected sequence numbers; the GC_RESELL_GOODS reply removes the sold items,
 * redraws or closes the popup, and turns input back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_goods_sell_popup : POPUP_Base
{
	public class PopupArg
	{
		public List<Goods> _lstGoods;
	}

	//Component
	private UIGrid _grid;
	private GameObject _goListPrefab;

	private GameObject _goBtnChangeSellState;
	private GameObject _goBtnCancelSellState;
	private UILabel _uiLabelSellValue;
	private UITexture _uiTexSellType;
	private GameObject _goBtnSellConfirm;
	private GameObject _goBtnConfirm;

	//Info
	private PopupArg _popupArg;
	private GUIgoods.GOODS_STATE _state;
	/// <summary>
	/// Items picked while in SELL state; membership is tested by _seq, and the packet handler also
	/// removes sold entries from here.
	/// </summary>
	private List<Goods> _lstSellGoods = new List<Goods>();

	/// <summary>
	/// Gold is the default shown when nothing is selected; otherwise RefreshSellValue takes the
	/// type from the first selected item only.
	/// </summary>
	private Define.ITEM_TYPE _sellType = Define.ITEM_TYPE.ITEM_TYPE_GOLD;
	private long _sellValue;

	/// <summary>
	/// Row components captured once in OnInitialized, including inactive rows, and used by
	/// ClearSelect to reset every row's selection mark.
	/// </summary>
	private ITEM_goods_small_list[] _itemList;

	private void InitComponent()
	{
		_grid = util.GetOrAddComponent<UIGrid>(util.Find(gameObject, "grid_panel/grid"));
		// May come back null; RefreshList then only fills rows that already exist under the grid.
		_goListPrefab = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_SMALL") as GameObject;

		_goBtnChangeSellState = util.Find( gameObject, "btn_allselect");
		_goBtnCancelSellState = util.Find(gameObject, "btn_allX");
		_goBtnSellConfirm = util.Find(gameObject, "btn_sell");
		_uiLabelSellValue = util.GetComponent<UILabel>(_goBtnSellConfirm, "upgrade/lblPrice");
		_uiTexSellType = util.GetComponent<UITexture>( _goBtnSellConfirm, "upgrade/ico_flour");
		_goBtnConfirm = util.Find( gameObject, "btn_confirm" );

		UIEventListener.Get(_goBtnChangeSellState).onClick = OnButton_btn_change_sell_state;
		UIEventListener.Get(_goBtnCancelSellState).onClick = OnButton_btn_cancel_sell;
		UIEventListener.Get(_goBtnSellConfirm).onClick = OnButton_btn_sell_confirm;
		UIEventListener.Get(_goBtnConfirm).onClick = OnButton_btn_confirm;
		// The close button shares the confirm handler, so both simply close the popup.
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_confirm;
	}

	// ----------------------------------------------------------
	// function
	// ----------------------------------------------------------

	public override void OnInitialized()
	{
		base.OnInitialized ();

		InitComponent();

		// RemoveAll in the packet handler edits _lstGoods on this argument object in place.
		_popupArg = (PopupArg)_PopupInfo.arg;
		_state = GUIgoods.GOODS_STATE.NONE;
		_lstSellGoods.Clear();
		ChangeButtonState();
		RefreshList();
		// Runs after RefreshList so the rows created for the first list are included; passing true
		// also picks up hidden rows.
		_itemList = _grid.GetComponentsInChildren<ITEM_goods_small_list>(true);
	}

	void RefreshList()
	{
		// Hides every row first so that rows left over from a longer earlier list stay hidden.
		for( int i=0; i < _grid.transform.childCount; i++)
		{
			GameObject goRow = _grid.transform.GetChild(i).gameObject;
			if( goRow != null)
			{
				goRow.SetActive(false);
			}
		}

		// Each goods takes the first hidden row; once none remain, a new row is instantiated. With
		// 3 existing rows and 5 goods, the 3 rows are reused and 2 new ones are created.
		foreach( Goods goods in _popupArg._lstGoods)
		{
			bool find = false;

			for( int i=0; i < _grid.transform.childCount; i++)
			{
				GameObject goRow = _grid.transform.GetChild(i).gameObject;
				if( goRow != null && !goRow.activeSelf)
				{
					goRow.SetActive(true);
					OnItemActive( goRow, goods );
					find = true;
					break;
				}
			}

			if( !find && _goListPrefab != null )
			{
				GameObject goRow = ResourceManager.Instantiate(_goListPrefab, _grid.transform, _grid.gameObject.layer, false);
				OnItemActive( goRow, goods );
			}
		}
	}

	void OnItemActive( GameObject go, Goods goods )
	{
		ITEM_goods_small_list item = util.GetOrAddComponent<ITEM_goods_small_list>(go);
		if( item != null )
		{
			item.OnInitialized(goods);
			// Reassigned on every reuse so a recycled row always reports back to this popup.
			item._clickCb = OnGoodsItemClick;
		}
	}

	void OnGoodsItemClick( ITEM_goods_small_list item )
	{
		// Outside sell mode the click only shows the item details, with just an OK button.
		if( _state == GUIgoods.GOODS_STATE.NONE )
		{
			POPUP_goods_popup_info.PopupArg arg = new POPUP_goods_popup_info.PopupArg();
			arg._goods = item._goods;
			arg._isOnlyOkBtn = true;

			PopupInfo popInfo = new PopupInfo();
			popInfo.popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO;
			popInfo.arg = arg;
			PopupManager.ShowPopupEx(popInfo);
		}
		else if( _state == GUIgoods.GOODS_STATE.SELL)
		{
			if( _lstSellGoods.Exists(x => x._seq == item._goods._seq ) )
			{
				_lstSellGoods.Remove(item._goods );
				item.SetSelect(false, true);
			}
			else
			{
				_lstSellGoods.Add( item._goods );
				item.SetSelect(true, true);
			}

			RefreshSellValue();
		}
	}


	/// <summary>
	/// Prices are summed regardless of each item's own price type; the icon follows the first
	/// selected item. Selecting items priced 100 and 250 gives _sellValue 350; an empty selection
	/// gives 0 with the gold icon.
	/// </summary>
	void RefreshSellValue()
	{
		_sellType = Define.ITEM_TYPE.ITEM_TYPE_GOLD;
		_sellValue = 0;

		if (_lstSellGoods.Count > 0)
		{
			_sellType = _lstSellGoods[0]._sellPriceType;
			for (int i = 0; i < _lstSellGoods.Count; i++)
			{
				_sellValue += _lstSellGoods[i]._sellPrice;
			}
		}

		_uiLabelSellValue.text = StringManager.Instance().GetStringThousandMarking(_sellValue);
		UtilForNGUI.SetTexture2(_uiTexSellType, StringManager.Instance().GetTextureNameFromItemType(_sellType));
	}

	/// <summary>
	/// Sell mode shows the cancel and sell buttons (the sell button holds the price label);
	/// otherwise the mode-switch and confirm buttons are shown.
	/// </summary>
	void ChangeButtonState()
	{
		if( _state == GUIgoods.GOODS_STATE.SELL )
		{
			_goBtnChangeSellState.SetActive(false);
			_goBtnCancelSellState.SetActive(true);
			_goBtnSellConfirm.SetActive(true);
			_goBtnConfirm.SetActive(false);
		}
		else
		{
			_goBtnChangeSellState.SetActive(true);
			_goBtnCancelSellState.SetActive(false);
			_goBtnSellConfirm.SetActive(false);
			_goBtnConfirm.SetActive(true);
		}
	}

	void ClearSelect()
	{
		if( _itemList != null )
		{
			foreach(ITEM_goods_small_list item in _itemList)
			{
				item.SetSelect(false, true);
			}
		}

		_lstSellGoods.Clear();
	}

	// ----------------------------------------------------------
	// button event
	// ----------------------------------------------------------

	void OnButton_btn_change_sell_state(GameObject go)
	{
		_state = GUIgoods.GOODS_STATE.SELL;
		RefreshSellValue();
		ClearSelect();
		ChangeButtonState();
	}

	void OnButton_btn_cancel_sell(GameObject go)
	{
		_state = GUIgoods.GOODS_STATE.NONE;
		// The price label updated here sits on the sell button, which ChangeButtonState hides
		// right after.
		RefreshSellValue();
		ClearSelect();
		ChangeButtonState();
	}

	void OnButton_btn_sell_confirm(GameObject go)
	{
		// The wallet check runs before the empty-selection check, using the current total and
		// price type.
		if( !util.CanReceiveItem( _sellType, _sellValue, true) )
			return;
		
		if( _lstSellGoods.Count == 0 )
		{
			PopupManager.ShowToastID("s_no_sell_goods");
			return;
		}

		// Any selected item of 4 stars or more requires an OK/Cancel confirmation; Cancel leaves
		// the selection untouched.
		if( IsExit4StarUpper() )
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
			popupInfo.message = StringManager.Instance().GetString("s2623");
			popupInfo.okAction = () =>
			{
				// Inventory._goods_sell_price is reset to 0 before every sale request, on both
				// paths.
				GameGlobal.Instance().Inventory._goods_sell_price = 0;
				SellGoods();
			};

			PopupManager.ShowPopupEx( popupInfo );
		}
		else
		{
			GameGlobal.Instance().Inventory._goods_sell_price = 0;
			SellGoods();
		}
	}

	bool IsExit4StarUpper()
	{
		for (int i = 0; i < _lstSellGoods.Count; i++) {
			Goods g = _lstSellGoods [i];
			if (g._star >= 4) {
				return true;
			}
		}
		return false;
	}

	void SellGoods()
	{
		// Input stays off until the GC_RESELL_GOODS reply turns it back on.
		GameGlobal.Instance().SetActiveUICameraInput(false);
		//보내는 패킷
		long[] seq = new long[ 10 ];
		for( int i=0; i < _lstSellGoods.Count; i++)
		{
			if( i >= 10 )
				break;

			seq[i] = _lstSellGoods[i]._seq;
		}

        NetworkProcess.Instance().Send_CG_RESELL_GOODS(seq);
	}

	void OnButton_btn_confirm(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	// ----------------------------------------------------------
	// packet
	// ----------------------------------------------------------

	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		switch( packetType )
		{
		case Packet_GC.PACKET_GC.GC_RESELL_GOODS:
			{
				// userItemSeq lists the sold items; each is removed from both the displayed list
				// and the current selection.
				P_GC_RESELL_GOODS packet = packetObj as P_GC_RESELL_GOODS;
				for(int c =0; c < packet.userItemSeq.Length; c++ )
				{
					_popupArg._lstGoods.RemoveAll( x => x._seq == packet.userItemSeq[c] );
					_lstSellGoods.RemoveAll( x => x._seq == packet.userItemSeq[c] );
				}

				// If goods remain, the rows and the total are rebuilt while the popup stays in its
				// current state; otherwise the popup closes.
				if( _popupArg._lstGoods.Count > 0 )
				{
					RefreshList();
					RefreshSellValue();
				}
				else
				{
					OnButton_btn_confirm(null);
				}

				GameGlobal.Instance().SetActiveUICameraInput(true);
			}
			break;
		}
	}
}
