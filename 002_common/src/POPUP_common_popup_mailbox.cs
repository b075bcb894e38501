/*
 * Drives a two-tab mailbox popup: a mail list and a popup-store list, each drawn by a reusable
 * grid that asks for rows by index from the shared inventory. A single mail is claimed through
 * SendReceive, which stores a toast message and sends the request; the server reply arrives in one
 * of the OnMailItem handlers, which shows the toast and redraws. The two receive-all buttons set
 * _allReceiveState and call ProceedAllReceive. Each reply then adds the gained items to
 * _allReceiveInfo and, through Refresh_MailBox, sends the next eligible mail. When no mail is
 * eligible, OnFinishAllReceive shows a summary or an error toast and resets the state to NONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_mailbox : POPUP_Base
{
	/// <summary>
	/// Grid and recycler for the mail tab; rows are filled by SetMailList.
	/// </summary>
	private UIGrid _grid;
	private UIGridReuse _gridReuse;

	/// <summary>
	/// Grid and recycler for the popup-store tab; rows are filled by SetPopupStoreList.
	/// </summary>
	private UIGrid _grid_PopupStore;
	private UIGridReuse _gridReuse_PopupStore;
	private GameObject _goBtnAll;
	private GameObject _goBtnWallet;
	private GameObject _goEmpty;
	private GameObject _goEmptyPoint;
	private GameObject _goEmptyGift;
	private GameObject _goEmptyPopupStore;
	private GameObject _goTab01;
	private GameObject _goTab02;
	private GameObject _goBtnMailBox;
	private GameObject _goBtnPopupStore;
	private GameObject _goPopupStoreAlert;

	/// <summary>
	/// Holds what a receive-all run has gained. ProcessBtnAll clears it at the start of each run,
	/// and ShowPopupAllReceive passes it to the summary popup.
	/// </summary>
	private AllReceiveInfo _allReceiveInfo = new AllReceiveInfo();

	/// <summary>
	/// True while the popup-store tab is shown, so that mail replies do not redraw the hidden mail
	/// grid.
	/// </summary>
	private bool _isPopupStore;

	/// <summary>
	/// NONE means mails are claimed one at a time. WALLET sends only wallet-type mails during a
	/// run, and ALL sends every mail except random and selection boxes.
	/// </summary>
	public enum ALL_RECEIVE_STATE
	{
		NONE,
		WALLET,
		ALL,
	}
	public ALL_RECEIVE_STATE _allReceiveState { get; private set; }

	/// <summary>
	/// One list per reply kind; each list is filled only while a receive-all run is active.
	/// </summary>
	public class AllReceiveInfo
	{
		public List<long> _lstCharacterSeq = new List<long>();
		public List<long> _lstSkillSeq = new List<long>();
		public List<long> _lstGoodsSeq = new List<long>();
		/// <summary>
		/// Pairs the item from the packet with the amount actually gained, not its new total.
		/// </summary>
		public List<KeyValuePair<USER_ITEM_OTHER, long>> _lstOther = new List<KeyValuePair<USER_ITEM_OTHER, long>>();
		/// <summary>
		/// Pairs a currency type with the amount gained from one wallet reply.
		/// </summary>
		public List<KeyValuePair<Define.ITEM_TYPE, long>> _lstWalletValue = new List<KeyValuePair<Define.ITEM_TYPE, long>>();
		public void Clear()
		{
			_lstCharacterSeq.Clear();
			_lstSkillSeq.Clear();
			_lstGoodsSeq.Clear();
			_lstOther.Clear();
			_lstWalletValue.Clear();
		}
	}

	/// <summary>
	/// Number of popup-store entries whose alert preference is 1; a non-zero count shows the "new"
	/// badge.
	/// </summary>
	private int _popupStoreAlertCount;

	/// <summary>
	/// Set by SendReceive just before a request and consumed by ShowReceiveToast when the reply
	/// arrives; empty means no toast.
	/// </summary>
	public string _ReceiveMsg = string.Empty;
	/// <summary>
	/// Looks up child objects by fixed hierarchy paths and wires the buttons; Initialize runs it
	/// before anything touches the grids.
	/// </summary>
	private void InitComponent()
	{
		_grid = util.GetComponent<UIGrid>(gameObject, "Anchor/list_box/ScrollView/Grid");
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(_grid.gameObject);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/COMMON_POPUP_MAILBOX_LIST") as GameObject;

		_grid_PopupStore = util.GetComponent<UIGrid>(gameObject, "Anchor/list_box_PopupStore/ScrollView/Grid");
		_gridReuse_PopupStore = util.GetOrAddComponent<UIGridReuse>(_grid_PopupStore.gameObject);
		_gridReuse_PopupStore._Prefab = ResourceManager.Load("Prefab/COMMON_POPUP_MAILBOX_LIST_Special_reward") as GameObject;

		_goEmpty = util.Find(gameObject, "Anchor/empty");
		_goEmptyPoint = util.Find(gameObject, "Anchor/empty/lbl_point");
		_goEmptyGift = util.Find(gameObject, "Anchor/empty/lbl_gift");
		_goEmptyPopupStore = util.Find(gameObject, "Anchor/empty/lbl_noPopup");

		_goBtnAll = util.Find(gameObject, "Anchor/btn_all");
		_goBtnWallet = util.Find(gameObject, "Anchor/btn_wallet");
		_goBtnAll.SetActive(true);
		_goBtnWallet.SetActive(true);

		UIEventListener.Get(_goBtnAll).onClick = OnButton_btn_all;
		UIEventListener.Get(_goBtnWallet).onClick = OnButton_btn_wallet;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
		// Clicking the backdrop closes the popup the same way as the close button.
		_cbClickBackBoard = OnButton_btn_close;

		_goBtnPopupStore = util.Find(gameObject, "Anchor/tab_01/btn_tab_Special_off");
		_goBtnMailBox = util.Find(gameObject, "Anchor/tab_02/btn_tab_item_off");
		UIEventListener.Get(_goBtnMailBox).onClick = OnButton_btn_MailBoxTab;
		UIEventListener.Get(_goBtnPopupStore).onClick = OnButton_btn_PopupStoreTab;

		_goTab01 = util.Find(gameObject, "Anchor/tab_01");
		_goTab02 = util.Find(gameObject, "Anchor/tab_02");

		_goPopupStoreAlert = util.Find(gameObject, "Anchor/new");
	}

	/// <summary>
	/// Sorts the mail before the grid first asks for rows by index, then opens on the mail tab with
	/// the popup-store badge already evaluated.
	/// </summary>
	public override void			Initialize()
	{
		base.Initialize();
		InitComponent();

		GameGlobal.Instance().Inventory.SetMailSort();
		_gridReuse.Initialize(SetMailList, false);
		_gridReuse_PopupStore.Initialize(SetPopupStoreList, false);

		util.Find(gameObject, "Anchor/list_box", false).SetActive(true);
		util.Find(gameObject, "Anchor/list_box_PopupStore", false).SetActive(false);
		SetPopupStoreAlert();
		Refresh_MailBox();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	/// <summary>
	/// Grid row callback. If the inventory returns no mail for the index, it stops this popup's
	/// coroutines and closes the popup instead of drawing an empty row.
	/// </summary>
	void	SetMailList(int index, GameObject go)
	{
		USER_MAIL_INFO item = GameGlobal.Instance().Inventory.GetMailAtIndex(index);
		if (item == null)
		{
			StopAllCoroutines();
			OnButton_btn_close(null);
			return;
		}
		var script = util.GetOrAddComponent<ITEM_common_popup_mailbox_list>(go);
		script.Initialize(this, item);
	}

	/// <summary>
	/// Grid row callback for the popup-store tab; the row item is set up with this popup as its
	/// parent so its button can refresh the badge.
	/// </summary>
	void SetPopupStoreList(int index, GameObject go)
	{
		var script = util.GetOrAddComponent<PopupStore_Item>(go);
		USER_POPUPSTORE_INFO userPopupStoreInfo = GameGlobal.Instance().Inventory.GetPopupInfoAtIndex(index);
		script.Initialze(this);
		script.SetInfo(userPopupStoreInfo);
	}

	/// <summary>
	/// Each popup-store id has a preference that moves from 0 (unseen) to 1 (marked new) here, and
	/// from 1 to 2 when its receive button is pressed. Only entries at 1 are counted. Example: ids
	/// with 0, 1 and 2 become 1, 1 and 2, the count is 2, and the badge shows.
	/// </summary>
	public void SetPopupStoreAlert()
	{
		_popupStoreAlertCount = 0;
		for (int i = 0; i < GameGlobal.Instance().Inventory.GetPopupStoreCount(); i++)
		{
			if (PlayerPrefs.GetInt(string.Format("{0}_POPUP_STORE_ALERT", GameGlobal.Instance().Inventory.GetPopupInfoAtIndex(i).popupstoreID)) == 0)
			{
				PlayerPrefs.SetInt(string.Format("{0}_POPUP_STORE_ALERT", GameGlobal.Instance().Inventory.GetPopupInfoAtIndex(i).popupstoreID), 1);
			}
			if (PlayerPrefs.GetInt(string.Format("{0}_POPUP_STORE_ALERT", GameGlobal.Instance().Inventory.GetPopupInfoAtIndex(i).popupstoreID)) == 1)
			{
				_popupStoreAlertCount += 1;
			}
		}

		_goPopupStoreAlert.SetActive(_popupStoreAlertCount > 0 ? true : false);
	}

	/// <summary>
	/// During a receive-all run the per-mail toast is suppressed and the message is kept; the
	/// summary popup reports the results instead.
	/// </summary>
	void ShowReceiveToast()
	{
		if (string.IsNullOrEmpty(_ReceiveMsg))
			return;

		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
			return;

		PopupManager.ShowToast(_ReceiveMsg, POPUP_common_popup_resize_toast.TYPE.COMMON);
		_ReceiveMsg = string.Empty;
	}
	// signals
	public void OnMailItemReceive()
	{
		Refresh_MailBox();
	}

	/// <summary>
	/// While a run is active, records the sequence number of each received character, skipping
	/// entries with seq 0 or less, then shows the toast and redraws. Redrawing also sends the next
	/// mail in a run.
	/// </summary>
	public void OnMailItemCharacterReceive(P_GC_RECEIVE_MAIL_CHARACTER packet)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			for (int i=0; i<packet.userItemInfo.Length; i++)
			{
				USER_ITEM_CHARACTER character = packet.userItemInfo[i];
				if (character.seq <= 0)
					continue;

				_allReceiveInfo._lstCharacterSeq.Add(character.seq);
			}
		}

		ShowReceiveToast();
		Refresh_MailBox();
	}
	public void OnMailItemSkillReceive(P_GC_RECEIVE_MAIL_SKILLCARD packet)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			for (int i=0; i<packet.userItemInfo.Length; i++)
			{
				USER_ITEM_SKILL skill = packet.userItemInfo[i];
				if (skill.seq <= 0)
					continue;

				_allReceiveInfo._lstSkillSeq.Add(skill.seq);
			}
		}

		ShowReceiveToast();
		Refresh_MailBox();
	}
	public void OnMailItemGoodsReceive(P_GC_RECEIVE_MAIL_GOODS packet)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			for (int i=0; i<packet.userItemInfo.Length; i++)
			{
				USER_ITEM_GOODS goods = packet.userItemInfo[i];
				if (goods.seq <= 0)
					continue;

				_allReceiveInfo._lstGoodsSeq.Add(goods.seq);
			}
			
		}

		Refresh_MailBox();
	}
	/// <summary>
	/// The gained amount is the packet's new total minus what the inventory holds. For example,
	/// owning 5 with a packet value of 8 records +3. The inventory is updated only after that read,
	/// otherwise the difference would always be zero.
	/// </summary>
	public void OnMailItemOtherReceive(P_GC_RECEIVE_MAIL_OTHER packet)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			USER_ITEM_OTHER other = packet.userItemInfo;
			if (other.seq <= 0)
				return; // error;

			long ownValue = GameGlobal.Instance().Inventory.GetOtherItemCount(other.seq);
			long plusValue = other.value - ownValue;
			_allReceiveInfo._lstOther.Add(new KeyValuePair<USER_ITEM_OTHER, long>(other, plusValue));

			GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(packet.userItemInfo);
		}

		ShowReceiveToast();
		Refresh_MailBox();
	}
	/// <summary>
	/// Same as the single-item case, but applied to every item in the packet.
	/// </summary>
	public void OnMailItemTimeBoxReceive(P_GC_RECEIVE_MAIL_TIMEBOX packet) // 보물상자는 PakcetType이 모두 동일하기 때문에 재정의 하지 않음
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			for (int i=0; i<packet.userItemInfo.Length; i++)
			{
				USER_ITEM_OTHER other = packet.userItemInfo[i];
				if (other.seq <= 0)
					continue; // error;

				long ownValue = GameGlobal.Instance().Inventory.GetOtherItemCount(other.seq);
				long plusValue = other.value - ownValue;
				_allReceiveInfo._lstOther.Add(new KeyValuePair<USER_ITEM_OTHER, long>(other, plusValue));

				GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(other);
			}
		}
		ShowReceiveToast();
		Refresh_MailBox();
	}

	/// <summary>
	/// Here the packet value is recorded as the gained amount as it stands, without subtracting the
	/// current count.
	/// </summary>
	public void OnMailItemSkillEnchantMaterial(P_GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL packet)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			for (int i = 0; i < packet.userItemInfo.Length; i++)
			{
				USER_ITEM_OTHER other = packet.userItemInfo[i];
				if (other.seq <= 0)
					continue; // error;

				long ownValue = other.value;
				long plusValue = ownValue;
				_allReceiveInfo._lstOther.Add(new KeyValuePair<USER_ITEM_OTHER, long>(other, plusValue));

				GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(other);
			}
		}
		
		ShowReceiveToast();
		Refresh_MailBox();
	}
	
	/// <summary>
	/// prev is the wallet snapshot from before the reply and is compared with the current global
	/// wallet. Only the first currency that changed is recorded, checked in the order written. Cash
	/// and paid cash are summed under CASH: prev 10 and 5 with current 10 and 20 records +15. If
	/// nothing changed, it returns without a toast or redraw.
	/// </summary>
	public void OnMailItemWalletReceive(WALLET_INFO prev)
	{
		if (_allReceiveState != ALL_RECEIVE_STATE.NONE)
		{
			WALLET_INFO cur = GameGlobal.Instance().WalletInfo;
			KeyValuePair<Define.ITEM_TYPE, long> kv;
			if ((prev.cash_value != cur.cash_value) || (prev.cash_p_value != cur.cash_p_value)) // Cash
			{
				long plusValue = cur.cash_value + cur.cash_p_value - (prev.cash_value + prev.cash_p_value);
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_CASH, plusValue); // cashp 는 cash 로 표시
			}
			else if (prev.gold_value != cur.gold_value)
			{
				long plusValue = cur.gold_value - prev.gold_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_GOLD, plusValue);
			}
			else if (prev.joy_value != cur.joy_value)
			{
				long plusValue = cur.joy_value - prev.joy_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_JOY, plusValue);
			}
			else if (prev.dust_value != cur.dust_value)
			{
				long plusValue = cur.dust_value - prev.dust_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_DUST, plusValue);
			}
			else if (prev.social_value != cur.social_value)
			{
				long plusValue = cur.social_value - prev.social_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, plusValue);
			}
			else if (prev.mileage_value != cur.mileage_value)
			{
				long plusValue = cur.mileage_value - prev.mileage_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, plusValue);
			}
			else if (prev.mystic_powder_value != cur.mystic_powder_value)
			{
				long plusValue = cur.mystic_powder_value - prev.mystic_powder_value;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER, plusValue);
			}
			else if (prev.topaz_vlaue != cur.topaz_vlaue)
			{
				long plusValue = cur.topaz_vlaue - prev.topaz_vlaue;
				kv = new KeyValuePair<Define.ITEM_TYPE, long>(Define.ITEM_TYPE.ITEM_TYPE_TOPAZ, plusValue);
			}
			else
				return; // error

			_allReceiveInfo._lstWalletValue.Add(kv);
		}

		ShowReceiveToast();
		// Skips the mail redraw while the popup-store tab is shown.
		if (_isPopupStore == false)
			Refresh_MailBox();
	}

	/// <summary>
	/// Shows a point toast with the value even during a receive-all run, then redraws.
	/// </summary>
	public void OnMailItemSPointReceive(long pointVal)
	{
		PopupManager.ShowToastID("RECEIVE_GP", pointVal);
		Refresh_MailBox();
	}

	/// <summary>
	/// A random box opens its own result popup with the packet and mail. On that path there is no
	/// redraw here; a mismatched item type only logs and redraws.
	/// </summary>
	public void OnMailItemRandomBoxReceive(P_GC_RECEIVE_MAIL_RANDOMBOX packet, USER_MAIL_INFO mailInfo)
	{
		if (mailInfo.itemType != (long)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX) // 알 수 없는 item_type
		{
			GodLib.MLog.LogCritical("Invalid mailInfo.itemtype : " + mailInfo.itemType);
			Refresh_MailBox();
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.RANDOM_BOX,
			arg = new KeyValuePair<P_GC_RECEIVE_MAIL_RANDOMBOX, USER_MAIL_INFO>(packet, mailInfo)
		});
	}

	/// <summary>
	/// Removes the selection-box mail locally by its sequence number and asks the server for a
	/// fresh mail list.
	/// </summary>
	public void OnMailItemSelectionBoxReceive(P_GC_RECEIVE_MAIL_SELECTBOX packet, USER_MAIL_INFO mailInfo)
	{
		if (mailInfo.itemType != (long)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX) // 알 수 없는 item_type
		{
			GodLib.MLog.LogCritical("Invalid mailInfo.itemtype : " + mailInfo.itemType);
			Refresh_MailBox();
			return;
		}

		GameGlobal.Instance().Inventory.DelMail(packet.mailSeq);
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}
	// signal end

	public void Refresh_MailBox()
	{
		// The empty panel always uses the gift label on this tab. During a run the grid is only
		// repositioned, and the next eligible mail is processed instead of a full refresh.
		int count = GameGlobal.Instance().Inventory.GetMailCount();
		_goEmpty.SetActive(count == 0);

		_goEmptyGift.SetActive(true);
		_goEmptyPopupStore.SetActive(false);
		_goEmptyPoint.SetActive(false);

		if (_allReceiveState == ALL_RECEIVE_STATE.NONE)
		{
			if (_isPopupStore == false)
			{
				_gridReuse.Refresh(count);

			}
		}
		else
		{
			if (_isPopupStore == false)
			{
				_gridReuse.ResetPosition(count);

			}
			// 수령 중일 때는 갱신하지 않는다.
			ProceedAllReceive();
		}
	}

	public void Refresh_PopupStore()
	{
		// Uses the popup-store count for the empty panel and recounts the badge after
		// repositioning the grid.
		int count = GameGlobal.Instance().Inventory.GetPopupStoreCount();
		_goEmpty.SetActive(count == 0);

		_goEmptyGift.SetActive(false);
		_goEmptyPopupStore.SetActive(true);
		_goEmptyPoint.SetActive(false);

		_gridReuse_PopupStore.ResetPosition(count);
		SetPopupStoreAlert();
	}

	/// <summary>
	/// Random and selection boxes need their own popups or a choice, so runs never include them. In
	/// WALLET mode only item types that util.IsWalletType accepts pass.
	/// </summary>
	bool IsAllReceiveType(USER_MAIL_INFO mailInfo)
	{
		if (mailInfo.itemType == (long)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX)
			return false;
		if (mailInfo.itemType == (long)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
			return false;

		if (_allReceiveState == ALL_RECEIVE_STATE.WALLET)
		{
			return util.IsWalletType((Define.ITEM_TYPE)mailInfo.itemType);
		}

		return true;
	}

	/// <summary>
	/// If the run gathered nothing, it explains why: a toast when no mail qualified, or, in ALL
	/// mode, a receive check on a mail that failed it, with showMessage set so that check shows its
	/// own message. Otherwise it shows the summary and requests a new mail list. The state is reset
	/// to NONE in every case.
	/// </summary>
	void OnFinishAllReceive(USER_MAIL_INFO inventoryFullMailInfo)
	{
		if (_allReceiveInfo._lstCharacterSeq.Count == 0 &&
			_allReceiveInfo._lstSkillSeq.Count == 0 &&
			_allReceiveInfo._lstGoodsSeq.Count == 0 &&
			_allReceiveInfo._lstOther.Count == 0 &&
			_allReceiveInfo._lstWalletValue.Count == 0)
		{
			if (_allReceiveState == ALL_RECEIVE_STATE.WALLET)
			{
				if (inventoryFullMailInfo == null)
					PopupManager.ShowToastID("Post_error1"); // "수령할 재화가 없습니다." // 재화 메일이 하나도 없을 때
			}
			else if(_allReceiveState == ALL_RECEIVE_STATE.ALL)
			{
				if (inventoryFullMailInfo == null)
					PopupManager.ShowToastID("Post_error2"); // "수령할 재화가 없습니다." // 재화 메일이 하나도 없을 때
				else
					util.CanReceiveItem((Define.ITEM_TYPE)inventoryFullMailInfo.itemType, inventoryFullMailInfo.itemValue, true);
			}
		}
		else
		{
			ShowPopupAllReceive();
			NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		}
		_allReceiveState = ALL_RECEIVE_STATE.NONE;
	}

	void ShowPopupAllReceive()
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			arg = _allReceiveInfo,
			popupType = PopupManager.POPUPTYPE.MAIL_ALL_RESULT,
		});
	}

	/// <summary>
	/// Each call sends at most one mail; its reply calls Refresh_MailBox, which calls this again,
	/// so the run ends only when no mail passes both checks.
	/// </summary>
	void ProceedAllReceive()
	{
		int count = GameGlobal.Instance().Inventory.GetMailCount();
		if (count == 0)
		{
			OnFinishAllReceive(null);
			return;
		}
		
		// 왈드는 재화만
		USER_MAIL_INFO allowReceiveInfo = null;
		USER_MAIL_INFO inventoryFullMailInfo = null;
		// The loop overwrites its picks, so the last qualifying mail by index is sent. With mails
		// 0 to 3 where 1 and 3 qualify and 2 fails the receive check, mail 3 is sent and mail 2 is
		// remembered.
		for (int i = 0; i < count; i++)
		{
			USER_MAIL_INFO mailInfo = GameGlobal.Instance().Inventory.GetMailAtIndex(i);
			if (IsAllReceiveType(mailInfo) == false)
				continue;

			if (ProcessCanReceive(mailInfo, false) == false)
			{
				inventoryFullMailInfo = mailInfo;
				continue;
			}

			allowReceiveInfo = mailInfo;
		}

		if (allowReceiveInfo == null)
		{
			OnFinishAllReceive(inventoryFullMailInfo);
			return;
		}

		// selectIndex stays null because selection boxes never reach here.
		SendReceive(allowReceiveInfo, null);
	}

	/// <summary>
	/// Clears scroll momentum and disables any active spring before resetting, so the view does not
	/// drift away from the reset position.
	/// </summary>
	void ResetScroll()
	{
		UIScrollView sc = _grid.transform.parent.GetComponent<UIScrollView>();
		sc.currentMomentum = Vector3.zero;

		SpringPanel sp = sc.transform.GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}

		sc.ResetPosition();
	}

	/// <summary>
	/// Refreshes the local mail and popup-store data, drops any pending toast, closes the popup,
	/// then requests fresh lists and mission, complete-item and make-item updates from the server.
	/// </summary>
	void OnButton_btn_close(GameObject go)
	{
		GameGlobal.Instance().Inventory.RefreshMail();
		GameGlobal.Instance().Inventory.RefreshPopupStore();
		_ReceiveMsg = string.Empty;

		GameGlobal.Instance()._missionManager.RefreshUserMission();
		PopupManager.ClosePopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.MAIL, }, gameObject);
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_SHOW_MAILBOX);
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		NetworkProcess.Instance().Send_CG_USER_POPUPSTORE_LIST();

		GameGlobal.Instance()._completeItemManager.RefreshAll();
		NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST();
		NetworkProcess.Instance().Send_CG_USER_MAKE_ITEM_LIST();
	}

	/// <summary>
	/// With no mail there is nothing to run, so it shows a toast and leaves the state at NONE.
	/// Otherwise it starts a run with empty results.
	/// </summary>
	void ProcessBtnAll(ALL_RECEIVE_STATE state)
	{
		if (GameGlobal.Instance().Inventory.GetMailCount() == 0)
		{
			PopupManager.ShowToastID("Post_error3"); // "전체 수령할 우편이 없습니다."
			return;
		}

		_allReceiveInfo.Clear();
		_allReceiveState = state;

		ProceedAllReceive();
	}

	void OnButton_btn_all(GameObject go)
	{
		ProcessBtnAll(ALL_RECEIVE_STATE.ALL);
	}

	void OnButton_btn_wallet(GameObject go)
	{
		ProcessBtnAll(ALL_RECEIVE_STATE.WALLET);
	}

	/// <summary>
	/// Shows the mail list and the receive-all buttons, then redraws the mail tab.
	/// </summary>
	void OnButton_btn_MailBoxTab(GameObject go)
	{
		_goTab01.SetActive(true);
		_goTab02.SetActive(false);

		util.Find(gameObject, "Anchor/list_box", false).SetActive(true);
		util.Find(gameObject, "Anchor/list_box_PopupStore", false).SetActive(false);

		_goBtnAll.SetActive(true);
		_goBtnWallet.SetActive(true);

		_isPopupStore = false;
		Refresh_MailBox();
	}

	/// <summary>
	/// Hides the receive-all buttons, which only apply to mail, and shows the popup-store list.
	/// </summary>
	void OnButton_btn_PopupStoreTab(GameObject go)
	{
		_goTab01.SetActive(false);
		_goTab02.SetActive(true);

		util.Find(gameObject, "Anchor/list_box", false).SetActive(false);
		util.Find(gameObject, "Anchor/list_box_PopupStore", false).SetActive(true);

		_goBtnAll.SetActive(false);
		_goBtnWallet.SetActive(false);

		_isPopupStore = true;
		Refresh_PopupStore();
	}

	string GetMailCountStr(USER_MAIL_INFO mailInfo)
	{
		return StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.itemValue, mailInfo.iteminfo_ID);
	}
	/// <summary>
	/// With showMessage true, the util check shows its own message when the item cannot be
	/// received; ProceedAllReceive passes false to probe silently.
	/// </summary>
	bool ProcessCanReceive(USER_MAIL_INFO mailInfo, bool showMessage)
	{
		return util.CanReceiveItem((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.itemValue, showMessage);
	}

	/// <summary>
	/// Returns without sending if the item cannot be received. The toast text is chosen by item
	/// type before the request goes out: empty for random boxes, which show their own popup, and a
	/// fixed string for selection boxes.
	/// </summary>
	public void SendReceive(USER_MAIL_INFO mailInfo, int[] selectIndex = null)
	{
		if (ProcessCanReceive(mailInfo, true) == false)
			return;

		if (mailInfo.itemType == (long)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX)
		{
			_ReceiveMsg = string.Empty;
		}
		else if (mailInfo.itemType == (long)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
		{
			_ReceiveMsg = StringManager.Instance().GetString("Selection_Box05");
		}
		else
		{
			string itemCountStr = GetMailCountStr(mailInfo);
			string templateMsg = StringManager.Instance().GetString("GET_MAILGIFT");
			_ReceiveMsg = string.Format(templateMsg, itemCountStr);
			// A craft item whose endTime is set (not -1) and already at or before the current UTC
			// time gets no toast.
			if (mailInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
			{
				// 수령 가능한 제작 아이템
				ITEM_CRAFT itemCraft = DataManager.instance.GetItemCraftInfo(mailInfo.iteminfo_ID);
				if (itemCraft != null)
				{
					if (itemCraft.endTime != -1 && itemCraft.endTime <= TimeManager.GetCurrntUTCTime())
						_ReceiveMsg = string.Empty;
				}
			}
		}

		// Selection boxes go out with the chosen indices; every other type uses the plain receive
		// request.
		if (mailInfo.itemType == (long)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
			NetworkProcess.Instance().Send_CG_RECIVE_MAIL_SELECTION(mailInfo, selectIndex);
		else
			NetworkProcess.Instance().Send_CG_RECIVE_MAIL(mailInfo);
	}

	/// <summary>
	/// One row of the popup-store list; it shows the package name, a live countdown and a button
	/// that opens the store guide.
	/// </summary>
	private class PopupStore_Item : MonoBehaviour
	{
		bool _isInitialze;
		UILabel _lbDesc;
		UILabel _lbRemainTime;
		GameObject _goBtnReceive;
		USER_POPUPSTORE_INFO _userPopupStoreInfo;
		POPUP_common_popup_mailbox _parent;

		/// <summary>
		/// Child lookup runs only on the first call, because the grid reuses row objects; the
		/// parent is reassigned each time.
		/// </summary>
		public void Initialze(POPUP_common_popup_mailbox parent)
		{
			if (_isInitialze == false)
			{
				InitComponent();
				_isInitialze = true;
			}

			_parent = parent;
		}

		void InitComponent()
		{
			_lbDesc = util.GetComponent<UILabel>(gameObject, "des");
			_lbRemainTime = util.GetComponent<UILabel>(gameObject, "time_count");
			_goBtnReceive = util.Find(gameObject, "btn_reward");
		}

		/// <summary>
		/// Looks up the static popup-store data by id. A positive shopPackageProductID selects the
		/// shop package name; otherwise the IAP package name is used.
		/// </summary>
		public void SetInfo(USER_POPUPSTORE_INFO info)
		{
			_userPopupStoreInfo = info;

			POPUP_STORE_INFO loadedInfo = DataManager.instance._popupStoreDataList.Find(x => x.id == info.popupstoreID);
			if (loadedInfo.shopPackageProductID > 0)
			{
				SHOP_PACKAGE_INFO purInfo = DataManager.instance._shopPackageInfoMap[loadedInfo.shopPackageProductID];
				_lbDesc.text = StringManager.Instance().GetString(purInfo.nameIndex);
			}
			else
			{
				IAP_PACKAGE_INFO purInfo = DataManager.instance.iapPackageMap[loadedInfo.IAPPackageProductID];
				_lbDesc.text = StringManager.Instance().GetString(purInfo.nameIndex);
			}

			// Starts the countdown by name so it can use the stored info.
			StartCoroutine("CoSetRemainTime");

			UIEventListener.Get(_goBtnReceive).onClick = OnButton_btn_Receive;

		}

		/// <summary>
		/// Moves this entry's alert preference from 1 to 2, so SetPopupStoreAlert no longer counts
		/// it, before opening the store guide.
		/// </summary>
		void OnButton_btn_Receive(GameObject go)
		{
			if (PlayerPrefs.GetInt(string.Format("{0}_POPUP_STORE_ALERT", _userPopupStoreInfo.popupstoreID)) == 1)
			{
				PlayerPrefs.SetInt(string.Format("{0}_POPUP_STORE_ALERT", _userPopupStoreInfo.popupstoreID), 2);
			}
			_parent.SetPopupStoreAlert();

			IapPopupStoreHelper.ShowPopupStoreGuide(_userPopupStoreInfo.popupstoreID);
		}

		/// <summary>
		/// Updates the label once per second. A limittime of -1 hides the label and ends the
		/// coroutine. Otherwise it shows limittime minus the current UTC time: a limittime of 1000
		/// at time 940 shows 60.
		/// </summary>
		IEnumerator CoSetRemainTime()
		{
			while (true)
			{
				long limitTime = 0;
				limitTime = _userPopupStoreInfo.limittime;

				if (limitTime == -1)
				{
					_lbRemainTime.gameObject.SetActive(false);
					yield break;
				}

				long remainTime = limitTime - TimeManager.GetCurrntUTCTime();
				_lbRemainTime.gameObject.SetActive(true);

				_lbRemainTime.text = StringManager.Instance().TimeToStr(remainTime);
				yield return new WaitForSeconds(1f);
			}
		}
	}
}
