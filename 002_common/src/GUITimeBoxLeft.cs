/*
 * Drives the left-hand time box panel, which has three parts: a gauge of the wallet's social_value
 * against a configured maximum, a label of remaining GP uses, and three equip slot widgets.
 * Initialize binds child components once, then redraws the gauge and asks each slot to redraw
 * itself. Each OnReceive handler repeats only the part of that redraw that its server packet
 * affects. The GP button opens the GP popup only while some equipped box is still waiting to open,
 * and the book button opens the collection popup.
 */
using UnityEngine;
using Newtonsoft.Json;
using LitJson;
using static Define;

public class GUITimeBoxLeft : MonoBehaviour
{
	private class Comp
	{
		public UILabel _lblGp;
		public UIProgressBar _prgGp;
		public UILabel _lblRemainGpUse;
		/// <summary>
		/// Fixed at three entries; slot i is bound to child PI_ITEM_SLOT{i+1}, so slot 0 uses
		/// PI_ITEM_SLOT1.
		/// </summary>
		public ITEM_TimeBoxEquipSlot[] _slot = new ITEM_TimeBoxEquipSlot[3];
	}

	private bool _initialized;
	private Comp _c = new Comp();

	private void InitComponent()
	{
		for(int i = 0; i < _c._slot.Length; i++)
		{
			GameObject goSlot = util.GetComponent<PrefabInstance>(gameObject, string.Format("slot/PI_ITEM_SLOT{0}", i + 1)).Instance;
			_c._slot[i] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlot>(goSlot);
		}
		_c._lblGp = util.GetComponent<UILabel>(gameObject, "gp_gauge/gauge/Label");
		_c._prgGp = util.GetComponent<UIProgressBar>(gameObject, "gp_gauge/gauge");
		_c._lblRemainGpUse = util.GetComponent<UILabel>(gameObject, "gp_gauge/count/Label");
		UIEventListener.Get(util.Find(gameObject, "gp_gauge/btn_get")).onClick = OnButton_btn_UseGp;
		UIEventListener.Get(util.Find(gameObject, "btn_book")).onClick = OnButton_btn_book;
	}

	public void Initialize()
	{
		// Component lookup and click binding run only on the first call, so later Initialize calls
		// just redraw.
		if(_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		Refresh();
		// The loop count comes from the inventory's open-slot array, and each index also selects
		// the widget at the same position in _slot.
		for(int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; i++)
			RefreshSlot(i);
	}

	private void Refresh()
	{
		long currentGp = GameGlobal.Instance().WalletInfo.social_value;
		long maxGp = DataManager.instance._globalDataList[5].value;
		_c._lblGp.text = string.Format("[F0CC3E]{0}[-]/{1}", currentGp.ToString("N0", ResourceManager.GetCultureInfo()), maxGp.ToString("N0", ResourceManager.GetCultureInfo()));
		// Fill ratio is current over max, e.g. 1500 of 3000 gives 0.5.
		_c._prgGp.value = (float)currentGp / (float)maxGp;

		int useCount = util.GetRemainedGpUseCountForTimeBox();
		_c._lblRemainGpUse.text = string.Format("[ffd235]{0}[-] / {1}", useCount, util.GetMaxGpRewardDrawCount());
	}

	private void RefreshSlot(int slotNo)
	{
		ITEM_TimeBoxEquipSlot slot = _c._slot[slotNo];
		slot.Initialize(slotNo);
	}

	public ITEM_TimeBoxEquipSlot GetSlot(int slotNo)
	{
		return _c._slot[slotNo];
	}

	public void OnReceive_GC_USER_TIMEBOX_INFO(P_GC_USER_TIMEBOX_INFO p)
	{
		util.Unused(p);
		Refresh();
		for(int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; i++)
			RefreshSlot(i);
	}

	public void OnReceive_GC_USE_TIMEBOX(P_GC_USE_TIMEBOX p)
	{
		// Resets the slot named by the packet before the shared redraw, then notifies only that
		// slot; the other slots are not redrawn.
		_c._slot[p.slotNo].ResetTimer();
		Refresh();
		_c._slot[p.slotNo].OnEquiped();
	}

	public void OnReceive_GC_REWARD_TIMEBOX(P_GC_REWARD_TIMEBOX p)
	{
		Refresh();
		RefreshSlot(p.slotNo);
	}

	public void OnReceive_GC_USE_GIFTPOINT_TIMEBOX(P_GC_USE_GIFTPOINT_TIMEBOX p)
	{
		Refresh();
		// The gauge is redrawn here and the packet itself is forwarded to the one slot it names.
		_c._slot[p.slotNo].OnReceive_GC_USE_GIFTPOINT_TIMEBOX(p);
	}

	void OnButton_btn_UseGp(GameObject go)
	{
		bool bCanUse = true;
		long current = TimeManager.GetCurrntUTCTime();
		// bCanUse stays true unless some slot holds an item (itemInfoID > 0) whose openTime is
		// still at or after now; a true result shows a toast and opens no popup.
		for(int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; i++)
		{
			TIMEBOX_OPENSLOT_INFO slotInfo = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];
			if(slotInfo == null || slotInfo.itemInfoID <= 0)
				continue;
			
			if(current > slotInfo.openTime)
				continue;

			bCanUse = false;
		}
		
		if(bCanUse == true)
		{
			PopupManager.ShowToastID("Time_Capsule39");
			return;
		}

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.TIMEBOX_GP;
		popupInfo.arg = null;
		PopupManager.ShowPopupEx(popupInfo);
	}

	void OnButton_btn_book(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.TIMEBOX_BOOK;
		PopupManager.ShowPopupEx(popupInfo);
	}
}
