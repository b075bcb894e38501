/*
 * Shows four goods equip slots, fills them from the global equip list and the inventory, and turns
 * slot clicks into equip or unequip requests to the server. Initialize must run before Show or
 * Refresh, because it looks up the slots and child objects. When the owner opens the equip frame
 * for a chosen goods, SetEquipFrame marks each slot POSSIBLE or IMPOSSIBLE. Clicking a POSSIBLE
 * slot sends the full four-slot seq array with that slot replaced, and clicking an unmarked filled
 * slot opens an info popup whose callback sends seq 0 for that slot. _State records which request
 * went out, so the reply handler can choose its toast before it refreshes the slots and the owner.
 */
using System;
using System.Collections;
using static Packet;
using UnityEngine;

public class GUIGoodsEquip : MonoBehaviour
{
	/// <summary>
	/// One equip slot: it toggles its empty, equip, lock and select child objects to match its fill
	/// and select states, and reports clicks to the parent through the callback set in
	/// OnInitialize.
	/// </summary>
	private class GoodsEquipSlot : MonoBehaviour
	{
		/// <summary>
		/// Exactly one of the lock, empty and equip child objects is active for each state, chosen
		/// in SetFillState.
		/// </summary>
		public enum FILL_STATE
		{
			LOCK = 0,
			EMPTY = 1,
			FILL = 2
		}

		/// <summary>
		/// Set by the parent while the equip frame is open; OnClickEquipSlot reads it to decide
		/// whether a click equips, unequips or does nothing.
		/// </summary>
		public enum SELECT_STATE
		{
			NONE = 0,
			POSSIBLE = 1,
			IMPOSSIBLE = 2
		}

		private GameObject _goEmpty;

		private GameObject _goEquip;

		private GameObject _goLock;

		private GameObject _goSelect;

		private ITEM_goods_small_list _itemSmallList;

		public GUIGoodsEquip.GoodsEquipSlot.FILL_STATE _fillState;

		public GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE _selectState;

		public Goods _goods;

		private Action<GUIGoodsEquip.GoodsEquipSlot> _cbClick;

		public int _index;

		/// <summary>
		/// The embedded item is created from the PrefabInstance under "equip/equip_goods";
		/// Initialize must run before Instance is read.
		/// </summary>
		private void InitComponent()
		{
			this._goEmpty = util.Find(base.gameObject, "empty", false);
			this._goEquip = util.Find(base.gameObject, "equip", false);
			this._goLock = util.Find(base.gameObject, "lock", false);
			this._goSelect = util.Find(base.gameObject, "select", false);
			PrefabInstance equipGoodsPrefab = util.GetComponent<PrefabInstance>(base.gameObject, "equip/equip_goods", false);
			equipGoodsPrefab.Initialize();
			this._itemSmallList = util.GetOrAddComponent<ITEM_goods_small_list>(equipGoodsPrefab.Instance);
			// The item's own collider is turned off, and the listener registered on the slot's
			// root takes the click instead.
			util.GetComponent<BoxCollider>(this._itemSmallList.gameObject).enabled = false;
			UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_item);
		}

		/// <summary>
		/// The callback and index are stored before the lookups, and the click handler later passes
		/// the callback this slot so the parent can read _index.
		/// </summary>
		public void OnInitialize(Action<GUIGoodsEquip.GoodsEquipSlot> cbClick, int index)
		{
			this._cbClick = cbClick;
			this._index = index;
			this.InitComponent();
		}

		/// <summary>
		/// A null goods only clears _goods and leaves the fill state and visuals as they were;
		/// Refresh calls SetFillState(EMPTY) for slots that have nothing.
		/// </summary>
		public void SetGoods(Goods goods)
		{
			this._goods = goods;
			if (this._goods != null)
			{
				this._itemSmallList.OnInitialized(goods);
				this._itemSmallList.SetEquip(false);
				this.SetFillState(GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.FILL);
			}
		}

		public void SetFillState(GUIGoodsEquip.GoodsEquipSlot.FILL_STATE fillState)
		{
			this._fillState = fillState;
			this._goLock.SetActive(this._fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.LOCK);
			this._goEmpty.SetActive(this._fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.EMPTY);
			this._goEquip.SetActive(this._fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.FILL);
			// Only a FILL slot keeps a goods reference, so SetEquipFrame and
			// HasSameGroupInEquipSlot skip EMPTY and LOCK slots.
			if (fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.EMPTY || fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.LOCK)
			{
				this._goods = null;
			}
			// Clears the selection mark when a slot is locked; SetSelectState itself changes no
			// visuals while the slot is LOCK.
			if (fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.LOCK)
			{
				this.SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.NONE);
			}
		}

		/// <summary>
		/// The state is stored even for a LOCK slot, but the early return keeps the lock visual
		/// that SetFillState chose.
		/// </summary>
		public void SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE selectState)
		{
			this._selectState = selectState;
			if (this._fillState == GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.LOCK)
			{
				return;
			}
			this._goSelect.SetActive(this._selectState == GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.POSSIBLE);
			// IMPOSSIBLE reuses the lock object as its marker, so NONE and POSSIBLE hide it again
			// on a slot that is not locked.
			this._goLock.SetActive(this._selectState == GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.IMPOSSIBLE);
		}

		private void OnButton_btn_item(GameObject goBtn)
		{
			if (this._cbClick != null)
			{
				this._cbClick(this);
			}
		}
	}

	/// <summary>
	/// Records the last request sent, so OnReceive_GC_EQUIP_USER_ITEM_GOODS knows which toast to
	/// show; it returns to NONE after each reply.
	/// </summary>
	private enum EQUIP_STATE
	{
		NONE,
		EQUIP,
		UNEQUIP
	}

	private GUIgoods _owner;

	private GameObject _btnGacha;

	private GameObject _goGachaNew;

	private GameObject _goEquipFrame;

	private GameObject _goGuide;

	private GameObject _goEquipFx;

	private Animation _fxAnimation;

	private bool isInitialized;

	/// <summary>
	/// Holds four slots, indexed 0 to 3 in the same order as the global equip goodsList and the seq
	/// array sent to the server.
	/// </summary>
	private GUIGoodsEquip.GoodsEquipSlot[] _goodsEquipSlot = new GUIGoodsEquip.GoodsEquipSlot[4];

	private GUIGoodsEquip.EQUIP_STATE _State;

	/// <summary>
	/// Set once the start effect has played, so later refreshes while all four slots stay filled
	/// only queue the loop animation.
	/// </summary>
	private bool _isEquipFull;

	/// <summary>
	/// Saved when a filled slot is clicked in NONE state; SendUnEquip and the unequip toast read
	/// them after the popup confirms.
	/// </summary>
	private int _selectIndex;

	private Goods _unequipGoods;

	/// <summary>
	/// Loads the equip prefab, instantiates it under trParent and attaches this component; the
	/// caller then calls Initialize.
	/// </summary>
	public static GUIGoodsEquip Create(Transform trParent)
	{
		GameObject prefab = ResourceManager.Load("Prefab/GUI/Goods/GOODS_UI_EQUIP") as GameObject;
		GameObject goInstance = ResourceManager.Instantiate(prefab, trParent, -1, false);
		return goInstance.AddComponent<GUIGoodsEquip>();
	}

	/// <summary>
	/// Child lookups run only on the first call; the owner and request state are reset on every
	/// call.
	/// </summary>
	public void Initialize(GUIgoods guiGoods)
	{
		this._owner = guiGoods;
		if (!this.isInitialized)
		{
			this.Initcomponent();
			this.isInitialized = true;
		}
		this._State = GUIGoodsEquip.EQUIP_STATE.NONE;
		this.Refresh();
	}

	private void Initcomponent()
	{
		this._btnGacha = util.Find(base.gameObject, "Btn_gacha", false);
		this._goGachaNew = util.Find(base.gameObject, "Btn_gacha/new", false);
		for (int i = 0; i < 4; i++)
		{
			// i + 1 gives the names slot_01 to slot_04.
			this._goodsEquipSlot[i] = util.GetOrAddComponent<GUIGoodsEquip.GoodsEquipSlot>(base.gameObject, "equip_slot/slot_0" + (i + 1));
			this._goodsEquipSlot[i].OnInitialize(new Action<GUIGoodsEquip.GoodsEquipSlot>(this.OnClickEquipSlot), i);
		}
		this._goEquipFrame = util.Find(base.gameObject, "Frame_equip", false);
		UIEventListener.Get(this._btnGacha).onClick = new UIEventListener.VoidDelegate(this.OnButton_Btn_gacha);
		UIEventListener.Get(util.Find(this._goEquipFrame, "Collider/Collider1", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_closeFrame);
		UIEventListener.Get(util.Find(this._goEquipFrame, "Collider/Collider2", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_closeFrame);
		UIEventListener.Get(util.Find(this._goEquipFrame, "Collider/Collider3", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_closeFrame);
		this._goEquipFx = util.Find(base.gameObject, "fx_equip", false);
		this._goGuide = util.Find(base.gameObject, "btn_guide", false);
		UIEventListener.Get(this._goGuide).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_guide);
		this._fxAnimation = util.GetComponent<Animation>(base.gameObject, "fx_equip", false);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		this.Refresh();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// For each of the four slots, a positive seq that the inventory resolves fills the slot, and
	/// anything else empties it. A null entry leaves that slot untouched. All processed slots lose
	/// their selection mark.
	/// </summary>
	public void Refresh()
	{
		this.RefreshFreeGachaNew();
		int filledCount = 0;
		for (int i = 0; i < 4; i++)
		{
			USER_ITEM_GOODS equipItem = GameGlobal.Instance().EquipInfo.goodsList.goodsList[i];
			if (equipItem != null)
			{
				if (equipItem.seq > 0L)
				{
					Goods goods = GameGlobal.Instance().Inventory.GetGoods(equipItem.seq);
					if (goods != null)
					{
						this._goodsEquipSlot[i].SetGoods(goods);
						filledCount++;
					}
					else
					{
						this._goodsEquipSlot[i].SetFillState(GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.EMPTY);
					}
				}
				else
				{
					this._goodsEquipSlot[i].SetFillState(GUIGoodsEquip.GoodsEquipSlot.FILL_STATE.EMPTY);
				}
				this._goodsEquipSlot[i].SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.NONE);
				// The count grows as the loop runs, so the effect is switched on and the coroutine
				// started only once the fourth slot has been counted as filled.
				this._goEquipFx.SetActive(filledCount == 4);
				if (filledCount == 4)
				{
					base.StartCoroutine("CoFxEquip");
				}
			}
		}
	}

	/// <summary>
	/// On the first full state this waits for the start animation, then queues the loop. Later runs
	/// skip the start until an unequip reply clears _isEquipFull.
	/// </summary>
	private IEnumerator CoFxEquip()
	{
		if (!this._isEquipFull)
		{
			yield return base.StartCoroutine(util.WaitAnimation(this._fxAnimation, "eff_goods_equip_start", null));
			this._isEquipFull = true;
		}
		this._fxAnimation.PlayQueued("eff_goods_equip_loop");
		yield break;
	}

	public void RefreshFreeGachaNew()
	{
		this._goGachaNew.SetActive(util.IsAbleVipEnhanceFree(2));
	}

	/// <summary>
	/// equipGoods must not be null. Example: if slot 2 holds goods of the same group and type, only
	/// slot 2 becomes POSSIBLE (replace) and the rest become IMPOSSIBLE. If no slot matches, all
	/// four become POSSIBLE.
	/// </summary>
	public void SetEquipFrame(bool isOn, Goods equipGoods)
	{
		this._goEquipFrame.SetActive(isOn);
		bool hasSameGroup = this.HasSameGroupInEquipSlot(equipGoods);
		for (int i = 0; i < 4; i++)
		{
			if (this._goodsEquipSlot[i]._goods != null && this._goodsEquipSlot[i]._goods._group == equipGoods._group && this._goodsEquipSlot[i]._goods._type == equipGoods._type)
			{
				this._goodsEquipSlot[i].SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.POSSIBLE);
			}
			else if (hasSameGroup)
			{
				this._goodsEquipSlot[i].SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.IMPOSSIBLE);
			}
			else
			{
				this._goodsEquipSlot[i].SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.POSSIBLE);
			}
		}
	}

	/// <summary>
	/// A match needs both the same _group and the same _type; empty slots are skipped.
	/// </summary>
	private bool HasSameGroupInEquipSlot(Goods goods)
	{
		for (int i = 0; i < 4; i++)
		{
			if (this._goodsEquipSlot[i]._goods != null)
			{
				if (this._goodsEquipSlot[i]._goods._group == goods._group && this._goodsEquipSlot[i]._goods._type == goods._type)
				{
					return true;
				}
			}
		}
		return false;
	}

	private void OnButton_Btn_gacha(GameObject goBtn)
	{
		this._owner.ActiveGachaPopup(true);
	}

	/// <summary>
	/// Closing the frame returns the owner to EQUIP state and clears every slot's selection mark.
	/// </summary>
	private void OnButton_closeFrame(GameObject goBtn)
	{
		this._goEquipFrame.SetActive(false);
		this._owner.SetState(GUIgoods.GOODS_STATE.EQUIP);
		for (int i = 0; i < 4; i++)
		{
			this._goodsEquipSlot[i].SetSelectState(GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.NONE);
		}
	}

	private void OnButton_btn_guide(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GOODS_POPUP_GUIDE,
			arg = POPUP_goods_popup_guide.TAB.EQUIP
		};
		PopupManager.ShowPopupEx(popupInfo);
	}

	/// <summary>
	/// An IMPOSSIBLE slot falls through both cases, so clicking it does nothing.
	/// </summary>
	private void OnClickEquipSlot(GUIGoodsEquip.GoodsEquipSlot equipSlot)
	{
		switch (equipSlot._selectState)
		{
		case GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.NONE:
		{
			// Saved even when the slot is empty, and then no popup opens.
			this._selectIndex = equipSlot._index;
			this._unequipGoods = equipSlot._goods;
			if (equipSlot._goods != null)
			{
				POPUP_goods_popup_info.PopupArg popupArg = new POPUP_goods_popup_info.PopupArg();
				popupArg._cbClick = new Action(this.SendUnEquip);
				popupArg._goods = equipSlot._goods;
				popupArg._isUnEquip = true;
				PopupInfo popupInfo = new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO,
					arg = popupArg
				};
				PopupManager.ShowPopupEx(popupInfo);
			}
			break;
		}
		case GUIGoodsEquip.GoodsEquipSlot.SELECT_STATE.POSSIBLE:
			// Uses the goods the owner currently has selected; the frame that made this slot
			// POSSIBLE was opened for that goods.
			this.SendEquip(equipSlot._index, this._owner._selectGoods._seq);
			break;
		}
	}

	/// <summary>
	/// A seq of 0 means unequip; any positive seq equips that goods.
	/// </summary>
	private void SendEquip(int slotIndex, long seq)
	{
		if (seq > 0L)
		{
			this._State = GUIGoodsEquip.EQUIP_STATE.EQUIP;
		}
		else
		{
			this._State = GUIGoodsEquip.EQUIP_STATE.UNEQUIP;
		}
		// Null entries in the global list stay 0, so every slot not being changed keeps its
		// current seq in the request.
		long[] equipSeqs = new long[4];
		for (int i = 0; i < equipSeqs.Length; i++)
		{
			if (GameGlobal.Instance().EquipInfo.goodsList.goodsList[i] != null)
			{
				equipSeqs[i] = GameGlobal.Instance().EquipInfo.goodsList.goodsList[i].seq;
			}
		}
		// Example: current seqs {11, 0, 12, 13} with slotIndex 1 and seq 40 send {11, 40, 12, 13}.
		equipSeqs[slotIndex] = seq;
		NetworkProcess.Instance().Send_CG_EQUIP_USER_GOODS(equipSeqs);
	}

	private void SendUnEquip()
	{
		this.SendEquip(this._selectIndex, 0L);
	}

	/// <summary>
	/// The EQUIP toast names the owner's selected goods, and the UNEQUIP toast names the goods
	/// saved at click time. A reply that arrives while _State is NONE shows no toast but still
	/// refreshes.
	/// </summary>
	public void OnReceive_GC_EQUIP_USER_ITEM_GOODS()
	{
		string toastText = null;
		if (this._State == GUIGoodsEquip.EQUIP_STATE.EQUIP)
		{
			toastText = StringManager.Instance().GetSpecialString("CHANGE_GOODS", this._owner._selectGoods._star, this._owner._selectGoods._name, null, null);
			PopupManager.ShowToast(toastText, POPUP_common_popup_resize_toast.TYPE.COMMON);
			this._goEquipFrame.SetActive(false);
		}
		else if (this._State == GUIGoodsEquip.EQUIP_STATE.UNEQUIP)
		{
			// The full set is broken, so the start effect plays again the next time all four slots
			// fill.
			this._isEquipFull = false;
			toastText = StringManager.Instance().GetSpecialString("UNEQUIP_GOODS", this._unequipGoods._star, this._unequipGoods._name, null, null);
			PopupManager.ShowToast(toastText, POPUP_common_popup_resize_toast.TYPE.COMMON);
		}
		this.Refresh();
		this._owner.Sort();
		this._owner.SetState(GUIgoods.GOODS_STATE.EQUIP);
		this._State = GUIGoodsEquip.EQUIP_STATE.NONE;
	}
}
