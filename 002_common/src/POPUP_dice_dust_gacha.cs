/*
 * Runs the dice dust gacha purchase popup. Initialize looks up three prebuilt layouts with two,
 * three and four buy buttons. SetUI_Button then reads the dice dust gacha offers from the mall,
 * maps each offer to a slot by its display order, shows the layout that matches the slot count,
 * and fills per-slot arrays with product id, mall sequence, price and reward ticket. Button taps
 * go through a one-time confirm dialog and then DoGacha, which checks the product, sale time and
 * wallet before sending the buy request. After a purchase, SaveDiceDustCount and then Play drive
 * the result animation and rebuild the buttons, while two polling coroutines close the popup and
 * return to the lobby once an offer's end date passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;
public class POPUP_dice_dust_gacha : POPUP_Base {
	/// <summary>
	/// Sizes every per-slot array. A slot is an offer's displayOrder minus one, so only display
	/// orders 1 to 4 get a slot.
	/// </summary>
	const int MAX_TICKET_TYPE = 4;
	
	/// <summary>
	/// Found on this popup's own object, because the path is empty. Play hands it the item id and
	/// the before and after counts.
	/// </summary>
	DiceDustGachaAnimationControl _diceDustGacahAniCtrl = null;
	private Animation _aniVipInformationPopup; 
	private GameObject _goVipInformationPopup;

	/// <summary>
	/// Holds the widget references for one layout. Arrays are indexed by slot, and slots a layout
	/// lacks stay null: the normal layout fills slots 0 and 1, vip fills 0 to 2, vip event fills 0
	/// to 3. No layout assigns _lblDiceGachaDesc[0].
	/// </summary>
	class DiceGachaData {
		public GameObject _go_gacha_root;
		public GameObject[] _goGachaButton = new GameObject[MAX_TICKET_TYPE];
		public GameObject _goVipNewDiceObj;
		public UITexture _ui_vip_new_dice_texture;
		public UILabel _ui_label_new_dice_name;
		public UILabel[] _lblCostValue = new UILabel[MAX_TICKET_TYPE];
		public UILabel[] _lblDiceGachaName = new UILabel[MAX_TICKET_TYPE];
		public UILabel[] _lblDiceGachaDesc = new UILabel[MAX_TICKET_TYPE];
	}

	/// <summary>
	/// SetUI_Button picks one of these from the number of filled slots.
	/// </summary>
	DiceGachaData[] _dice_gacha_data = new DiceGachaData[3];	// 0 : normal, 1 : vip, 2 : vip event

	/// <summary>
	/// Per-slot purchase data, indexed directly by the Define.TICKET_TYPE values. SetUI_Button
	/// writes them and DoGacha reads them. They are never cleared, so a slot missing from the
	/// latest refresh keeps its earlier values.
	/// </summary>
	int[] _productID = new int[MAX_TICKET_TYPE];
	long[] _mall_seq = new long[MAX_TICKET_TYPE];
	int[] _costItemType = new int[MAX_TICKET_TYPE];
	long[] _costValue = new long[MAX_TICKET_TYPE];
	/// <summary>
	/// Set once the user accepts the confirm dialog for a slot. Later taps on that slot buy
	/// straight away for the rest of this popup's life, because refreshes do not reset it.
	/// </summary>
	bool[] _isConfirmedSkip = new bool[MAX_TICKET_TYPE];

	/// <summary>
	/// Rebuilt on every SetUI_Button and keyed by slot. ShowConfirmGachaPopup indexes them
	/// directly, so it relies on the slot having been filled by the latest refresh.
	/// </summary>
	Dictionary<int, int[]> _probOpenID = new Dictionary<int, int[]>();
	Dictionary<int, int> _productTicketID = new Dictionary<int, int>();
	public override void Initialize()
	{
		InitComponent();
	}
	/// <summary>
	/// All three layouts must be looked up here before OnInitialized calls SetUI_Button, which uses
	/// them and the vip event widgets without null checks. The back button is bound to
	/// OnButton_btn_close by method name, and the inherited back-board callback is set to the same
	/// handler.
	/// </summary>
	void InitComponent() {
		InitGachaNormalData(0, "Gacha_normal");
		InitGachaVipData(1, "Gacha_vip");
		InitGachaVipEventData(2, "Gacha_vipevent");

		_aniVipInformationPopup = util.GetComponent<Animation>(gameObject, "popup_vip", false);
		_goVipInformationPopup = util.Find(gameObject, "popup_vip", false);
		_goVipInformationPopup.SetActive(false);
	    // A tap on the lock backboard behind the VIP info popup closes it the same way as its
	    // close button does.
	    GameObject go_backboard = util.AddLockBack(_goVipInformationPopup);
		UIEventListener.Get(go_backboard).onClick = OnButton_btn_vip_popup_close;
		
		_diceDustGacahAniCtrl = util.GetComponent<DiceDustGachaAnimationControl>(gameObject, string.Empty, false);
		GameObject btn_close_popup_vip = util.Find(gameObject, "popup_vip/btn_vip_popup_close", false);
		UIEventListener.Get(btn_close_popup_vip).onClick = OnButton_btn_vip_popup_close;

		BackButtonController.instance.AddComponentEvent(this,"OnButton_btn_close");
		_cbClickBackBoard = this.OnButton_btn_close;
	}

	/// <summary>
	/// Two-button layout for slots 0 and 1. Only slot 1 has a description label.
	/// </summary>
	void InitGachaNormalData(int index , string root_name) {
		_dice_gacha_data[index] = new DiceGachaData();
		
		_dice_gacha_data[index]._go_gacha_root = util.Find(gameObject, root_name, false);
		_dice_gacha_data[index]._lblCostValue[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/money/label", false);
		_dice_gacha_data[index]._lblCostValue[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/money/label", false);
		_dice_gacha_data[index]._goGachaButton[0] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal", false);
		_dice_gacha_data[index]._goGachaButton[1] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium", false);		
		_dice_gacha_data[index]._lblDiceGachaName[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/info_bg/text", false);
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[1]).onClick = OnButton_btn_premium;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[0]).onClick = OnButton_btn_normal;
		UIEventListener.Get(util.Find(_dice_gacha_data[index]._go_gacha_root, "btn_close", false)).onClick = OnButton_btn_close;
	}

	/// <summary>
	/// Adds slot 2 with a preview of a featured dice. Tapping the preview's background opens the
	/// VIP info popup.
	/// </summary>
	void InitGachaVipData(int index , string root_name) {
		_dice_gacha_data[index] = new DiceGachaData();

		_dice_gacha_data[index]._go_gacha_root = util.Find(gameObject, root_name, false);
		_dice_gacha_data[index]._lblCostValue[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/money/label", false);
		_dice_gacha_data[index]._lblCostValue[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/money/label", false);
		_dice_gacha_data[index]._lblCostValue[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/money/label", false);
		_dice_gacha_data[index]._goGachaButton[0] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal", false);
		_dice_gacha_data[index]._goGachaButton[1] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium", false);
		_dice_gacha_data[index]._goGachaButton[2] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip", false);
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[1]).onClick = OnButton_btn_premium;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[0]).onClick = OnButton_btn_normal;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[2]).onClick = OnButton_btn_vip;
		_dice_gacha_data[index]._goVipNewDiceObj = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list", false);
		_dice_gacha_data[index]._ui_vip_new_dice_texture = util.GetComponent<UITexture>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/dice_1/txtrDiceDust", false);
		_dice_gacha_data[index]._ui_label_new_dice_name = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/dice_1/Title/label", false);
		_dice_gacha_data[index]._lblDiceGachaName[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/info_bg/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/info_bg/text", false);
		UIEventListener.Get(util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/bg", false)).onClick = OnButton_btn_info;
		UIEventListener.Get(util.Find(_dice_gacha_data[index]._go_gacha_root, "btn_close", false)).onClick = OnButton_btn_close;

	}

	/// <summary>
	/// These are set only by InitGachaVipEventData, yet SetUI_Button toggles
	/// _goVipEventRemainTimeRoot whatever layout is chosen.
	/// </summary>
	GameObject _goVipEventRemainTimeRoot = null;
	UILabel _ui_vip_event_remain_time = null;
	UIGrid _ui_grid_vip_event = null;
	/// <summary>
	/// Loaded each time the vip event grid is rebuilt. One instance is made per dice in the event
	/// ticket.
	/// </summary>
	string VIP_EVENT_DICE_PREFAB = "Prefab/DICE_DUST_ITEM";

	void InitGachaVipEventData(int index , string root_name) {
		_dice_gacha_data[index] = new DiceGachaData();

		_dice_gacha_data[index]._go_gacha_root = util.Find(gameObject, root_name, false);
		_dice_gacha_data[index]._lblCostValue[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/money/label", false);
		_dice_gacha_data[index]._lblCostValue[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/money/label", false);
		_dice_gacha_data[index]._lblCostValue[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/money/label", false);
		_dice_gacha_data[index]._lblCostValue[3] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/money/label", false);
		_dice_gacha_data[index]._goGachaButton[0] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal", false);
		_dice_gacha_data[index]._goGachaButton[1] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium", false);
		_dice_gacha_data[index]._goGachaButton[2] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip", false);
		_dice_gacha_data[index]._goGachaButton[3] = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event", false);
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[1]).onClick = OnButton_btn_premium;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[0]).onClick = OnButton_btn_normal;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[2]).onClick = OnButton_btn_vip;
		UIEventListener.Get(_dice_gacha_data[index]._goGachaButton[3]).onClick = OnButton_btn_vip_event;

		_goVipEventRemainTimeRoot = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/day", false);
		_ui_vip_event_remain_time = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/day/text_2", false);
		_ui_grid_vip_event = util.GetComponent<UIGrid>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/Panel/Grid", false);

		_dice_gacha_data[index]._goVipNewDiceObj = util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list", false);
		_dice_gacha_data[index]._ui_vip_new_dice_texture = util.GetComponent<UITexture>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/dice_1/txtrDiceDust", false);
		_dice_gacha_data[index]._ui_label_new_dice_name = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/dice_1/Title/label", false);
		_dice_gacha_data[index]._lblDiceGachaName[0] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_normal/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/text", false);
		_dice_gacha_data[index]._lblDiceGachaName[3] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[1] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_premium/info_bg/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[2] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/info_bg/text", false);
		_dice_gacha_data[index]._lblDiceGachaDesc[3] = util.GetComponent<UILabel>(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip_event/info_bg/text", false);
		UIEventListener.Get(util.Find(_dice_gacha_data[index]._go_gacha_root, "GridButton/btn_vip/dice_vip_list/bg", false)).onClick = OnButton_btn_info;
		UIEventListener.Get(util.Find(_dice_gacha_data[index]._go_gacha_root, "btn_close", false)).onClick = OnButton_btn_close;
	}

	/// <summary>
	/// Fills the buttons from the current mall data first, then sends a tracker log event.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		SetUI_Button(true);

		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(6000, "none");
	}

	/// <summary>
	/// Earliest positive end date among the slotted offers, and the end date of the vip event slot.
	/// long.MinValue means none, and each SetUI_Button resets both values.
	/// </summary>
	long _refreshMinTime = long.MinValue;
	long _vipEventTime = long.MinValue;
	void SetUI_Button(bool isUpdateEvent) {
		_refreshMinTime = long.MinValue;
		_vipEventTime = long.MinValue;

		// With no dice dust offers at all, it shows a toast, closes the popup and changes to the
		// lobby. It returns before touching any UI.
		if (GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST).Count == 0) {
			MLog.LogWarning("GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST Data null");
			PopupManager.ShowToast(StringManager.Instance().GetString("s2839"), POPUP_common_popup_resize_toast.TYPE.COMMON);
			OnButton_btn_close(null);
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
			return;
		}

		// Maps slot to offer. Offers that collide on the same slot are dropped, as handled below.
		Dictionary<int, MALL_INFO> disp_mall_info = new Dictionary<int, MALL_INFO>();
		Dictionary<int, MALL_INFO> mall_type = GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST);
		_probOpenID = new Dictionary<int, int[]>();
		_productTicketID = new Dictionary<int, int>();

		// Example: an offer with displayOrder 3 lands in slot 2. An offer with displayOrder 0 or 5
		// is skipped.
		foreach (KeyValuePair<int, MALL_INFO> it in mall_type) {
			int disp_order = it.Value.displayOrder - 1;
			GACHA_MALL_INFO gacha_info = DataManager.instance.GetGachaMallInfo((int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST, it.Key);
			// Offers with no gacha table entry, or with a display order that has no slot, are left
			// out entirely. They add no slot and no end date.
			if(gacha_info == null || disp_order < 0 || disp_order >= MAX_TICKET_TYPE) {
				continue;
			}

			// An end date of 0 or less means no end. The minimum is taken before the duplicate
			// check, so a dropped duplicate still sets the refresh time.
			if(it.Value.endDate > 0) {
				if(_refreshMinTime == long.MinValue || it.Value.endDate <= _refreshMinTime) {
					_refreshMinTime = it.Value.endDate;
				}
			}

			// When a second offer claims an occupied slot, the first one is removed and the second
			// is not added, so both vanish. A third offer on that slot would be added again. A
			// collision on the vip event slot also clears its countdown.
			if(!disp_mall_info.ContainsKey(disp_order)) {
				if(disp_order == (int)Define.TICKET_TYPE.DICEDUST_VIP_EVENT) {
					if(it.Value.endDate > 0) {
						_vipEventTime = it.Value.endDate;
					}
				}
				disp_mall_info.Add(disp_order, it.Value);
			} else {
				disp_mall_info.Remove(disp_order);
				MLog.LogWarning(string.Format("POPUP_dice_dust_gacha: SetUI_Button {0} already exist", disp_order));

				if(disp_order == (int)Define.TICKET_TYPE.DICEDUST_VIP_EVENT) {
					_vipEventTime = long.MinValue;
				}
			}
		}

		// Started by name so that OnButton_btn_close can stop them with StopCoroutine by name.
		if (_refreshMinTime != long.MinValue) {
			StartCoroutine("CheckRefreshTime");
		}

		// The remaining-time row shows only when the vip event slot has an end date.
		if(_vipEventTime != long.MinValue) {
			_goVipEventRemainTimeRoot.SetActive(true);
			StartCoroutine("UpdateVipEventTime");
		} else {
			_goVipEventRemainTimeRoot.SetActive(false);
		}

		// The layout is chosen by count alone: 2 slots give layout 0, 3 give layout 1 and 4 give
		// layout 2, while 0 or 1 slot clamp to layout 0. The filled slots must therefore be the
		// lowest ones. For example, slots {0,3} would pick the normal layout, which has no button
		// for slot 3.
		int ticketCount = disp_mall_info.Count;
		int index = Mathf.Clamp(ticketCount - 2, 0, _dice_gacha_data.Length - 1);

		// Every layout is hidden and renamed, so only the chosen root carries the name "Gacha".
		for (int i = 0; i < _dice_gacha_data.Length; i++ ) {
			if (_dice_gacha_data[i] == null) continue;
			_dice_gacha_data[i]._go_gacha_root.name = "none";
			_dice_gacha_data[i]._go_gacha_root.SetActive(false);
		}

		DiceGachaData curDiceData = _dice_gacha_data[index];
		curDiceData._go_gacha_root.SetActive(true);
		curDiceData._go_gacha_root.name = "Gacha";

		// All buttons are hidden first. The next loop then shows only the slots that have an
		// offer.
		for(int i=0; i<curDiceData._goGachaButton.Length; ++i) {
			if(curDiceData._goGachaButton[i] == null) {
				continue;
			}
			curDiceData._goGachaButton[i].SetActive(false);
		}

		foreach (KeyValuePair<int, MALL_INFO> it in disp_mall_info) {
			int disp_type = it.Key;
			MALL_INFO mall_info = it.Value;

			curDiceData._goGachaButton[disp_type].SetActive(true);

			// The buy count indexes per-purchase price and reward arrays and is capped at 11. For
			// example, buyCount 15 uses index 11, so those arrays need at least 12 entries.
			int CurBuyCount = mall_info.userInfo.buyCount;
			if(CurBuyCount >= 12){
				CurBuyCount = 11;
			}

			int idx_BuyCount = CurBuyCount;
			GACHA_MALL_INFO gacha_info = DataManager.instance.GetGachaMallInfo((int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST, mall_info.productID);
			long gacha_price =  gacha_info.priceItemValue[idx_BuyCount];
			// If today's weekday entry is positive, the discount price at the same buy-count index
			// replaces the normal price.
			if(gacha_info.discount_wday[(int)TimeManager.NowDayOfWeek()] > 0) {
				gacha_price = gacha_info.discountPrice[idx_BuyCount];
			}

			_costItemType[disp_type] = gacha_info.priceItemType;
			_costValue[disp_type] = gacha_price;

			// Add cannot collide here, because both dictionaries were just recreated and
			// disp_mall_info keys are unique.
			_probOpenID.Add(disp_type, gacha_info.probOpenID);

			curDiceData._lblCostValue[disp_type].text = gacha_price.ToString();
			curDiceData._lblDiceGachaName[disp_type].text = StringManager.Instance().GetString(gacha_info.scroll_index1);
			// Slot 0 has no description label in any layout.
			if(disp_type != 0) {
				curDiceData._lblDiceGachaDesc[disp_type].text = StringManager.Instance().GetString(gacha_info.scroll_index2);
			}

			_productID[disp_type] = gacha_info.productID;
			_mall_seq[disp_type] = mall_info.seq;
			// The reward item id is the ticket id. The confirm dialog and the vip preview both use
			// it.
			_productTicketID.Add(disp_type, gacha_info.rewardItemInfoID[idx_BuyCount]);

			// The vip preview stays hidden unless the ticket has detail data, lists at least one
			// dice dust, and the first listed dice resolves to item info.
			if(disp_type == (int)Define.TICKET_TYPE.DICEDUST_VIP) {
				curDiceData._goVipNewDiceObj.SetActive(false);

				// 신규 획득 아이템.
				if(DataManager.instance._mapTicketDetail_DiceDust.ContainsKey(gacha_info.rewardItemInfoID[idx_BuyCount])) {
					TICKET_DETAIL_INFO ticket_info = DataManager.instance._mapTicketDetail_DiceDust[gacha_info.rewardItemInfoID[idx_BuyCount]];
					if(ticket_info.lstTicketContainsID.Count > 0) {
						// 첫번째 다이스더스트 티켓 아이디.
						int dice_dust_id = ticket_info.lstTicketContainsID[0];
						ITEM_DICE_DUST item_dice_dust = null;
						DataManager.instance.GetItemInfo(dice_dust_id, out item_dice_dust);
						if(item_dice_dust != null) {
							curDiceData._goVipNewDiceObj.SetActive(true);

							string _textureFullName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, item_dice_dust.prefabName);
							UtilForNGUI.SetTexture2(curDiceData._ui_vip_new_dice_texture, _textureFullName);
							curDiceData._ui_label_new_dice_name.text = StringManager.Instance().GetString(item_dice_dust.nameIndex);
						}
					}
				}
			} else if(disp_type == (int)Define.TICKET_TYPE.DICEDUST_VIP_EVENT) {
				// The vip event grid is filled over several frames by the coroutine, which
				// receives the reward ticket id.
				StartCoroutine("InitVipEventDiceGachaInfo", gacha_info.rewardItemInfoID[idx_BuyCount]);
			}
		}
	}

	/// <summary>
	/// Empties the grid, then loads the prefab once and adds one item per dice dust id in the
	/// ticket. It repositions the grid and yields a frame after each item, so the list grows one
	/// entry per frame.
	/// </summary>
	IEnumerator InitVipEventDiceGachaInfo(int item_id) {
		// 기존에 있는 내용 지운다.
		TransformEx.DestroyChildren(_ui_grid_vip_event.transform);

		if(DataManager.instance._mapTicketDetail_DiceDust.ContainsKey(item_id)) {
			var srcObj = ResourceManager.Load<GameObject>(VIP_EVENT_DICE_PREFAB);

			TICKET_DETAIL_INFO detail_info = DataManager.instance._mapTicketDetail_DiceDust[item_id];
			for (int i = 0; i < detail_info.lstTicketContainsID.Count; i++) {
				int dice_dust_id = detail_info.lstTicketContainsID[i];

				GameObject go_dice_info = util.AddChild(_ui_grid_vip_event.gameObject, srcObj);
				if( null == go_dice_info )
					yield return null;
				NGUITools.SetLayer( go_dice_info, _ui_grid_vip_event.gameObject.layer );
				ITEM_DICE_DUST item_dice_dust = null;
				DataManager.instance.GetItemInfo(dice_dust_id, out item_dice_dust);
				if(item_dice_dust == null) {
					yield return null;
				}

				ITEM_dice_dust_item item = util.GetOrAddComponent<ITEM_dice_dust_item>(go_dice_info);
				item.Initialize(item_dice_dust, true);

				_ui_grid_vip_event.Reposition();

				yield return null;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Records how many units of the inventory item with this seq are held before a purchase, or 0
	/// if none. It must be called before Play, which passes this number to the animation as the
	/// starting count.
	/// </summary>
	public void SaveDiceDustCount(long seq) {
		_beforeDiceDustCount = 0;
		USER_ITEM_OTHER userDiceDust = GameGlobal.Instance().Inventory.GetOtherItem(seq);
		if( userDiceDust != null ) {
			_beforeDiceDustCount = userDiceDust.value;
		}

	}
	private long _beforeDiceDustCount = 0;

	/// <summary>
	/// Runs the result animation from the saved count to the updated count. It then rebuilds the
	/// buttons, because the buy count and so the price and reward index may have changed. While the
	/// animation plays, the back button skips it.
	/// </summary>
	public void Play(int itemInfoID_DiceDust, long updatedDiceDustCount) {
		_diceDustGacahAniCtrl.Play(itemInfoID_DiceDust, updatedDiceDustCount, _beforeDiceDustCount);
		
		Refresh(false);
		
		BackButtonController.instance.SetComponentEvent(this, "OnButton_SkipPlay" );
	}

	void Refresh(bool isUpdateEvent) {
		SetUI_Button(isUpdateEvent);
	}
	
	/// <summary>
	/// Polls every frame until the earliest offer end date is reached. Then, unless a tutorial is
	/// running, it shows a toast, closes the popup and goes to the lobby. Either way the coroutine
	/// ends.
	/// </summary>
	IEnumerator CheckRefreshTime() {
		while(true) {
			long remain_time = _refreshMinTime - TimeManager.GetCurrntUTCTime();
			if (remain_time <= 0) {
				MLog.Log("CheckRefreshTime Refresh");
				if(!GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial()) {
					PopupManager.ShowToast(StringManager.Instance().GetString("s2839"), POPUP_common_popup_resize_toast.TYPE.COMMON);
					OnButton_btn_close(null);
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
				}
				yield break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Same expiry handling as CheckRefreshTime, but for the vip event end date. It also rewrites
	/// the countdown label every frame.
	/// </summary>
	IEnumerator UpdateVipEventTime() {
		while(true) {
			long remain_time = _vipEventTime - TimeManager.GetCurrntUTCTime();
			if (remain_time <= 0) {
				MLog.Log("UpdateVipEventTime Refresh");
				if(!GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial()) {
					PopupManager.ShowToast(StringManager.Instance().GetString("s2839"), POPUP_common_popup_resize_toast.TYPE.COMMON);
					OnButton_btn_close(null);
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
				}
				yield break;
			}

			string remain_time_string = StringManager.Instance().TimeToStrHM(remain_time);
			// When more than TimeManager.DAY_SEC remains, a day-based string replaces the
			// hour-minute one.
			if(remain_time > TimeManager.DAY_SEC ) {
				remain_time_string = StringManager.Instance().TimeToStrDay(remain_time, string.Empty);
			}
			_ui_vip_event_remain_time.text = string.Format(StringManager.Instance().GetString("Craft_Day_Time"), remain_time_string);
			yield return null;
		}
	}

	/// <summary>
	/// Stops both polling coroutines by name before closing, so neither can fire a scene change
	/// after the popup is gone.
	/// </summary>
	public void OnButton_btn_close(GameObject btnobj) {
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(6004, "none");

		StopCoroutine("UpdateVipEventTime");
		StopCoroutine("CheckRefreshTime");
		
		MLog.Log("OnButton_btn_close");
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// The first tap on a slot asks for confirmation. Once confirmed, later taps buy directly.
	/// </summary>
	public void OnButton_btn_normal(GameObject btnobj) {
		int ticketType = (int) Define.TICKET_TYPE.CHARACTER_NORMAL;
		
		if(!_isConfirmedSkip[ticketType]) {
			ShowConfirmGachaPopup(ticketType);
		} else {
			DoGacha(ticketType);
		}
	}

	public void OnButton_btn_premium(GameObject btnobj) {
		int ticketType = (int) Define.TICKET_TYPE.CHARACTER_CASH;
		
		if(!_isConfirmedSkip[ticketType]) {
			ShowConfirmGachaPopup(ticketType);
		} else {
			DoGacha(ticketType);
		}
	}

	public void OnButton_btn_vip(GameObject btnobj) {
		int ticketType = (int) Define.TICKET_TYPE.DICEDUST_VIP;
		
		if(!_isConfirmedSkip[ticketType]) {
			ShowConfirmGachaPopup(ticketType);
		} else {
			DoGacha(ticketType);
		}
	}

	/// <summary>
	/// Unlike the other buttons, this one checks the offer's start and end dates first.
	/// </summary>
	void OnButton_btn_vip_event(GameObject btn_obj) {
		int ticketType = (int)Define.TICKET_TYPE.DICEDUST_VIP_EVENT;

		// 이벤트 시간 체크 후 판매중인 이벤트가 아니면 종료.
		if(GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST).ContainsKey(_productID[ticketType])) {
			// The offer is looked up by the stored product id used as the dictionary key. If it is
			// missing, the normal flow runs and DoGacha's time check applies.
			MALL_INFO info = GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST)[_productID[ticketType]];
			// A start date in the future or an end date already passed shows a toast and rebuilds
			// the buttons instead of buying.
			if((info.startDate > 0 && info.startDate > TimeManager.GetCurrntUTCTime()) || (info.endDate > 0 && info.endDate <= TimeManager.GetCurrntUTCTime())) {
				PopupManager.ShowToastID("shop_0980");
				Refresh(true);
				return;
			}
		}

		if(!_isConfirmedSkip[ticketType]) {
			ShowConfirmGachaPopup(ticketType);
		} else {
			DoGacha(ticketType);
		}
	}

	public void OnButton_TouchArea(GameObject btnObj) {
	}

	/// <summary>
	/// The back button is switched back to close before the skip, so a second back press closes the
	/// popup.
	/// </summary>
	public void OnButton_SkipPlay(GameObject btnObj) {
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_close" );
		_diceDustGacahAniCtrl.DoSkipPlay();
	}

	/// <summary>
	/// Clears the close guard so the next close request runs its animation. The back button is
	/// routed to close this popup.
	/// </summary>
	public void OnButton_btn_info(GameObject goBtn) {
		_isVipPopupClosePressed = false;
		_goVipInformationPopup.SetActive(true);
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_vip_popup_close" );
	}

	bool _isVipPopupClosePressed = false;
	/// <summary>
	/// Both the backboard and the close button call this. The flag makes sure only one close
	/// animation starts until the popup is opened again.
	/// </summary>
	public void OnButton_btn_vip_popup_close(GameObject goBtn) {
		if(_isVipPopupClosePressed) {
			return;
		}
		_isVipPopupClosePressed = true;
		StartCoroutine(CoStopVipInformationPopupClose());
	}

	/// <summary>
	/// Plays the out animation and waits 0.3 seconds for it. Then it hides the popup and restores
	/// the back button to close the whole gacha popup.
	/// </summary>
	private IEnumerator CoStopVipInformationPopupClose() {
		_aniVipInformationPopup.Play("common_popup_out");
		yield return new WaitForSeconds(0.3f);
		_goVipInformationPopup.SetActive(false);
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_close" );
	}

	/// <summary>
	/// Picks the dialog text and the OK action for the ticket type. Types outside these four leave
	/// ok null. Confirming calls the matching Gacha method, and cancelling only sends a tracker log
	/// event.
	/// </summary>
	void ShowConfirmGachaPopup(int ticketType) {
		string gachaString = "T:BBOB-KI";
		System.Action ok = null;
		switch((Define.TICKET_TYPE)ticketType) {
		case Define.TICKET_TYPE.CHARACTER_NORMAL:
			gachaString = StringManager.Instance().GetString("s1667");
			ok = GachaNormal;
			break;
		case Define.TICKET_TYPE.CHARACTER_CASH:
			gachaString = StringManager.Instance().GetString("s1668");
			ok = GachaPrimium;
			break;
		case Define.TICKET_TYPE.DICEDUST_VIP:
			gachaString = StringManager.Instance().GetString("s1669");
			ok = GachaVip;
			break;
		case Define.TICKET_TYPE.DICEDUST_VIP_EVENT:
			gachaString = StringManager.Instance().GetString("VIP_Event_DiceGacha5");
			ok = GachaVipEvent;
			break;
		}

		// The chosen gacha name is inserted into the DICE_PIECE_BUY template to form the dialog
		// message.
		string str = StringManager.Instance().GetSpecialString("DICE_PIECE_BUY", gachaString);

		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(6001, gachaString);
		PopupManager.ShowPopupEx(new PopupInfo() { 
			popupType = PopupManager.POPUPTYPE.OKCANCEL, 
			message = str, 
			arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO(){_probOpenID = _probOpenID[ticketType], _type = 13, _id = _productTicketID[ticketType], _count = 1 },
			okAction = ok,
			cancelAction = () => { WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(6003, gachaString); }
		});
	}

	/// <summary>
	/// Each of these marks the slot as confirmed before buying, so the flag is set even if DoGacha
	/// then rejects the purchase.
	/// </summary>
	void GachaNormal() {
		int ticketType = (int)Define.TICKET_TYPE.CHARACTER_NORMAL;

		_isConfirmedSkip[ticketType] = true;
		DoGacha(ticketType);
	}
	
	void GachaPrimium() {
		int ticketType = (int)Define.TICKET_TYPE.CHARACTER_CASH;

		_isConfirmedSkip[ticketType] = true;
		DoGacha(ticketType);
	}
	
	void GachaVip() {
		int ticketType = (int)Define.TICKET_TYPE.DICEDUST_VIP;

		_isConfirmedSkip[ticketType] = true;
		DoGacha(ticketType);
	}

	void GachaVipEvent() {
		int ticketType = (int)Define.TICKET_TYPE.DICEDUST_VIP_EVENT;

		_isConfirmedSkip[ticketType] = true;
		DoGacha(ticketType);
	}

	/// <summary>
	/// Checks the first offer whose slot matches the ticket type. An end date of 0 or less always counts
	/// as on sale. Otherwise the end date must still be in the future.
	/// </summary>
	private bool CheckEnableTime(int ticketType) {
		Dictionary<int, MALL_INFO> mall_type = GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_DICEDUST);

		foreach (KeyValuePair<int, MALL_INFO> it in mall_type) {
			int disp_order = it.Value.displayOrder - 1;
			if(disp_order == ticketType) {
				MALL_INFO info = it.Value;
				if(info.endDate <= 0) {
					return true;
				}

				if(info.endDate - TimeManager.GetCurrntUTCTime() > 0) {
					return true;
				}

				// Only the first offer with this slot is considered. A later offer for the same
				// slot is never checked.
				break;
			}
		}

		// Reached when no offer maps to the slot, or the first matching one has expired.
		return false;
	}

	/// <summary>
	/// The checks run in order: a filled product id, a live sale time, then enough currency. The
	/// purchase request is sent only after all three pass, using the slot's mall sequence and
	/// product id.
	/// </summary>
	private void DoGacha(int ticketType) {

		// A product id of 0 means the slot was never filled, because the array defaults to 0.
		if(_productID[ticketType] <= 0) {
			// 잘못된 상품(가챠) 아이디 : 
			PopupManager.ShowToast("T:Invalid ProductID:" + _productID[ticketType], POPUP_common_popup_resize_toast.TYPE.COMMON);
			return;
		}

		// An expired offer is handled like a timeout: toast, close, then lobby.
		if(!CheckEnableTime(ticketType)) {
			PopupManager.ShowToast(StringManager.Instance().GetString("s2839"), POPUP_common_popup_resize_toast.TYPE.COMMON);
			OnButton_btn_close(null);
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
			return ;
		}

		// CheckWallet receives the cost type, amount and this popup. A false result stops the
		// purchase here.
		if(!util.CheckWallet((Define.ITEM_TYPE)_costItemType[ticketType], _costValue[ticketType], this)) {
			return;
		}

		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(6002, "none");
		NetworkProcess.Instance().Send_CG_BUY_GACHA_MALL(_mall_seq[ticketType], _productID[ticketType]);
	}
}
