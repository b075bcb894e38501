/*
 * Sell panel: goods move from the owner's _lstGoods into _lstSellList, either by one of three
 * auto-select rules or by the owner through AddList, and clicking an item in the sell grid puts it
 * back. When the sell list is empty the auto-select buttons show; otherwise the sell grid shows.
 * Selling sends seqs in batches of at most 10, and OnFinishSell keeps sending until a batch sells
 * nothing or the list is empty, with UI camera input off in between.
 */
using System;
using System.Collections.Generic;
using static Packet;
using UnityEngine;

public class GUIGoodsSell : UIRootEx
{
	private GUIgoods _owner;

	private GameObject _goAutoSelect;

	private GameObject _goBtn3Star;

	private GameObject _goBtn4Star;

	private GameObject _goBtnEvolveMaterial;

	private GameObject _goBtnEnchantKit;

	private GameObject _goCheckMark;

	private GameObject _goBtnSell;

	private GameObject _goSellList;

	private UIGridReuse _gridReuse;

	private bool _isEnchantCheck;

	private Define.ITEM_TYPE _sellType;

	private long _sellValue;

	private UILabel _lblSellValue;

	private UITexture _textureSellType;

	/// <summary>
	/// Every goods here has been taken out of the owner's _lstGoods, and the only way back is
	/// DeleteList.
	/// </summary>
	public List<Goods> _lstSellList = new List<Goods>();

	public static GUIGoodsSell Create(Transform trParent)
	{
		GameObject prefab = ResourceManager.Load("Prefab/GUI/Goods/GOODS_UI_SELL") as GameObject;
		GameObject sellObject = ResourceManager.Instantiate(prefab, trParent, -1, false);
		return sellObject.AddComponent<GUIGoodsSell>();
	}

	private void InitComponent()
	{
		this._goAutoSelect = util.Find(base.gameObject, "auto_select", false);
		this._goBtn3Star = util.Find(this._goAutoSelect, "btn1", false);
		this._goBtn4Star = util.Find(this._goAutoSelect, "btn2", false);
		this._goBtnEvolveMaterial = util.Find(this._goAutoSelect, "btn3", false);
		this._goBtnEnchantKit = util.Find(this._goAutoSelect, "enchant_kit/check_btn", false);
		this._goCheckMark = util.Find(this._goBtnEnchantKit, "checkmark", false);
		this._goBtnSell = util.Find(base.gameObject, "btn_sell", false);
		this._goSellList = util.Find(base.gameObject, "sell_list", false);
		this._gridReuse = util.GetOrAddComponent<UIGridReuse>(base.gameObject, "sell_list/ScrollView/Grid");
		this._lblSellValue = util.GetComponent<UILabel>(base.gameObject, "btn_sell/lblPrice", false);
		this._textureSellType = util.GetComponent<UITexture>(base.gameObject, "btn_sell/ico_flour", false);
		UIEventListener.Get(this._goBtnEnchantKit).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_enchantkit_check);
		UIEventListener.Get(this._goBtn3Star).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_3Star);
		UIEventListener.Get(this._goBtn4Star).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_4Star);
		UIEventListener.Get(this._goBtnEvolveMaterial).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_EvolveMaterial);
		UIEventListener.Get(this._goBtnSell).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_sell);
	}

	public void Initialize(GUIgoods owner)
	{
		this._owner = owner;
		this.InitComponent();
		this._gridReuse._Prefab = (ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_SMALL") as GameObject);
		this._gridReuse.Initialize(new Action<int, GameObject>(this.OnItemActive), false);
		this._gridReuse.ResetPosition(0);
		this._lstSellList.Clear();
		this._isEnchantCheck = false;
		this.Refresh();
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		this._lstSellList.Clear();
		this.Refresh();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Emptying the list also clears the owner's selection and re-sorts its goods. Either branch
	/// then recomputes the price and the enchant-kit checkmark.
	/// </summary>
	public void Refresh()
	{
		if (this._lstSellList.Count > 0)
		{
			this._goAutoSelect.SetActive(false);
			this._goSellList.SetActive(true);
			this._gridReuse.ResetPosition(this._lstSellList.Count);
		}
		else
		{
			this._goAutoSelect.SetActive(true);
			this._goSellList.SetActive(false);
			this._owner._selectGoods = null;
			this._owner.RefreshGoods();
			this._owner.Sort();
		}
		this.RefreshSellValue();
		this._goCheckMark.SetActive(this._isEnchantCheck);
	}

	/// <summary>
	/// The currency comes from the first item only, while the prices of all items are summed.
	/// Example: prices 100 and 250 show 350 in the first item's currency; an empty list shows 0
	/// gold.
	/// </summary>
	private void RefreshSellValue()
	{
		this._sellValue = 0L;
		if (this._lstSellList.Count > 0)
		{
			this._sellType = this._lstSellList[0]._sellPriceType;
			for (int i = 0; i < this._lstSellList.Count; i++)
			{
				this._sellValue += this._lstSellList[i]._sellPrice;
			}
		}
		else
		{
			this._sellType = Define.ITEM_TYPE.ITEM_TYPE_GOLD;
		}
		this._lblSellValue.text = StringManager.Instance().GetStringThousandMarking(this._sellValue);
		UtilForNGUI.SetTexture2(this._textureSellType, StringManager.Instance().GetTextureNameFromItemType(this._sellType, 0));
	}

	private void OnItemActive(int index, GameObject go)
	{
		ITEM_goods_small_list smallItem = util.GetOrAddComponent<ITEM_goods_small_list>(go);
		Goods goods = this._lstSellList[index];
		smallItem.OnInitialized(goods);
		smallItem._clickCb = new Action<ITEM_goods_small_list>(this.OnSmallItemClick);
	}

	public void AddList(Goods goods)
	{
		this._lstSellList.Add(goods);
		this.Refresh();
	}

	/// <summary>
	/// Returns the goods to the owner's list before the redraw, so the item reappears on the right.
	/// </summary>
	private void DeleteList(Goods goods)
	{
		this._lstSellList.Remove(goods);
		this._owner.AddGoods_RemovedGoods(goods);
		this.Refresh();
	}

	private void OnSmallItemClick(ITEM_goods_small_list item)
	{
		this.DeleteList(item._goods);
	}

	private void OnButton_btn_enchantkit_check(GameObject go)
	{
		this._isEnchantCheck = !this._isEnchantCheck;
		this._goCheckMark.SetActive(this._isEnchantCheck);
	}

	private void OnButton_btn_3Star(GameObject go)
	{
		this.ProcessSellItemSort(0);
	}

	private void OnButton_btn_4Star(GameObject go)
	{
		this.ProcessSellItemSort(1);
	}

	private void OnButton_btn_EvolveMaterial(GameObject go)
	{
		this.ProcessSellItemSort(2);
	}

	private void OnButton_btn_sell(GameObject obj)
	{
		// Checked before the empty-list check, using the current total and currency.
		if (!util.CanReceiveItem(this._sellType, this._sellValue, true))
		{
			return;
		}
		if (this._lstSellList.Count == 0)
		{
			PopupManager.ShowToastID("s_no_sell_goods", new object[0]);
			return;
		}
		// If any goods has 5 or more stars, selling waits for the OK in a confirmation popup.
		if (this.IsExit5StarUpper())
		{
			PopupInfo popupInfo = new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("s_goods_check_5star", null),
				okAction = delegate
				{
					// Clears the inventory's running sell total before the first batch; the result
					// toast in OnFinishSell shows it.
					GameGlobal.Instance().Inventory._goods_sell_price = 0L;
					this.SellGoods();
				}
			};
			PopupManager.ShowPopupEx(popupInfo);
		}
		else
		{
			GameGlobal.Instance().Inventory._goods_sell_price = 0L;
			this.SellGoods();
		}
	}

	private void OnButton_btn_guide(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GOODS_POPUP_GUIDE,
			arg = POPUP_goods_popup_guide.TAB.SELL
		};
		PopupManager.ShowPopupEx(popupInfo);
	}

	private bool IsExit5StarUpper()
	{
		for (int i = 0; i < this._lstSellList.Count; i++)
		{
			if (this._lstSellList[i]._star >= 5)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks goods from the owner's list: type 0 takes _grade &lt;= 1, type 1 takes _grade &lt;= 2,
	/// and type 2 takes goods sold for mileage points. For types 0 and 1 with the enchant check
	/// off, goods with _equipFlag 0 are skipped.
	/// </summary>
	private void ProcessSellItemSort(int type)
	{
		for (int i = 0; i < this._owner._lstGoods.Count; i++)
		{
			if (type == 0)
			{
				if (this._owner._lstGoods[i]._grade > 1)
				{
					continue;
				}
				if (!this._isEnchantCheck && this._owner._lstGoods[i]._equipFlag == 0)
				{
					continue;
				}
			}
			else if (type == 1)
			{
				if (this._owner._lstGoods[i]._grade > 2)
				{
					continue;
				}
				if (!this._isEnchantCheck && this._owner._lstGoods[i]._equipFlag == 0)
				{
					continue;
				}
				// With the check on, type 1 accepts _equipFlag 0 goods only when _id is within
				// 20000 to 20004 inclusive.
				if (this._isEnchantCheck && this._owner._lstGoods[i]._equipFlag == 0 && (20000L > this._owner._lstGoods[i]._id || this._owner._lstGoods[i]._id > 20004L))
				{
					continue;
				}
			}
			else if (type == 2 && this._owner._lstGoods[i]._sellPriceType != Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT)
			{
				// Type 2 ignores grade and flags; only the price currency decides.
				continue;
			}
			this._lstSellList.Add(this._owner._lstGoods[i]);
		}
		// With no matches, nothing is moved and the owner's list and grid are unchanged.
		if (this._lstSellList.Count == 0)
		{
			PopupManager.ShowToastID("s_no_sell_goods", new object[0]);
			return;
		}
		// The moves are done after the scan, so _lstGoods is not changed while it is being read by
		// index.
		for (int j = 0; j < this._lstSellList.Count; j++)
		{
			this._owner._lstGoods.Remove(this._lstSellList[j]);
		}
		// Types 0 and 1 select gold-priced goods, and type 2 selects mileage-priced goods; the
		// owner is told which currency is being sold.
		if (type == 0 || type == 1)
		{
			this._owner.RefreshSellItemType(Define.ITEM_TYPE.ITEM_TYPE_GOLD);
		}
		else
		{
			this._owner.RefreshSellItemType(Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT);
		}
		// Redraws the right panel's grid for the shortened owner list.
		this._owner._guiGoodsRight._c._gridReuse.ResetPosition(this._owner._lstGoods.Count);
		this.Refresh();
	}

	/// <summary>
	/// Input stays off until OnFinishSell reaches its last batch.
	/// </summary>
	private void SellGoods()
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);
		// Always 10 entries: lists shorter than 10 leave trailing zeros, and only the first 10
		// seqs go out per request.
		long[] sellSeqs = new long[10];
		for (int i = 0; i < this._lstSellList.Count; i++)
		{
			if (i >= 10)
			{
				break;
			}
			sellSeqs[i] = this._lstSellList[i]._seq;
		}
		NetworkProcess.Instance().Send_CG_RESELL_GOODS(sellSeqs);
	}

	/// <summary>
	/// Each positive returned seq is taken out of both lists. If any items are left and the batch
	/// sold some, the next batch of 10 is sent. For example, 23 items take three requests: 10, 10 and 3.
	/// </summary>
	public void OnFinishSell(long[] seq)
	{
		// Read before the removals, because the loop can empty the list before the toast needs the
		// currency.
		Define.ITEM_TYPE sellType = (this._lstSellList.Count <= 0) ? Define.ITEM_TYPE.ITEM_TYPE_GOLD : this._lstSellList[0]._sellPriceType;
		int countBefore = this._lstSellList.Count;
		for (int i = 0; i < seq.Length; i++)
		{
			if (seq[i] > 0L)
			{
				Goods goods = this._lstSellList.Find((Goods x) => x._seq == seq[i]);
				if (goods != null)
				{
					this._lstSellList.Remove(goods);
				}
				goods = this._owner._lstGoods.Find((Goods x) => x._seq == seq[i]);
				if (goods != null)
				{
					this._owner._lstGoods.Remove(goods);
				}
			}
		}
		// If a batch removed nothing, the list is not resent, so the same unsold goods cannot be
		// requested over and over.
		if (this._lstSellList.Count > 0 && this._lstSellList.Count < countBefore)
		{
			this.SellGoods();
		}
		else
		{
			GameGlobal.Instance().SetActiveUICameraInput(true);
			PopupManager.ShowToastResellResult(GameGlobal.Instance().Inventory._goods_sell_price, sellType);
			this._owner.RefreshGoods();
			this._lstSellList.Clear();
			this.Refresh();
		}
	}
}
