/*
 * Runs a popup for buying character draw tickets, with a premium and a normal tab that each have a
 * 1-draw and a 10-draw button. Prices and icons come from SHOP_INFO rows reached through
 * _characterGachaDisplayInfoList, indexed by CharacterShopDisplay value. The premium 10-draw
 * button follows a continuing sequence chosen by GetContinuingShopDisplay, and a Timer callback
 * refreshes its description, price and countdown on each tick. A buy button stores _CurShopDisplay
 * and _requestShopInfo, checks ProcessCanDraw, then opens a confirm popup whose OK calls
 * SendBuyCharacter, which reads those same two fields. An available VIP free draw replaces the
 * premium 1-draw purchase.
 */
using System.Collections.Generic;
using GodLib;
using UnityEngine;
using System.Text;

public class POPUP_character_buy : POPUP_Base
{
	/// <summary>
	/// Values are used as integer row indexes into _characterGachaDisplayInfoList, so their order
	/// must match that table; the continue values are 3, 4 and 5, which GetContinuingShopDisplay
	/// computes as 3 + index.
	/// </summary>
	public enum CharacterShopDisplay
	{
		NORMAL_1,
		NORMAL_10,
		PREMIUM_1,
		PREMIUM_10_CONTINUE_1,
		PREMIUM_10_CONTINUE_2,
		PREMIUM_10_CONTINUE_3,
	}

	/// <summary>
	/// Chooses which tab Refresh shows; the tab buttons update it.
	/// </summary>
	[HideInInspector]
	public bool _IsPre = true;

	/// <summary>
	/// Pairs the on and off visuals of a tab; SetOn keeps exactly one of them active.
	/// </summary>
	private class Tab
	{
		private GameObject _goOn;
		private GameObject _goOff;

		public Tab()
		{
		}

		public void Init(GameObject go)
		{
			_goOn = util.Find(go, "btn_on");
			_goOff = util.Find(go, "btn_off");
		}

		public void SetOn(bool flag)
		{
			_goOn.SetActive(flag);
			_goOff.SetActive(!flag);
		}
	}

	private Tab _tabPremium = new Tab();
	private Tab _tabNormal = new Tab();
	private GameObject _goPremium;
	private GameObject _goNormal;

	private UILabel _lblPre1;
	private UILabel _lblPre10;
	private UILabel _lblNormal1;
	private UILabel _lblNormal10;
	private UITexture _texPre1;
	private UITexture _texPre10;
	private UITexture _texNormal1;
	private UITexture _texNormal10;

	// 프리미엄 탭 그라디언트 영역
	private GameObject _goEventBalloon;
	private UILabel _lblEventTitle;
	private UILabel _lblEventDesc;
	private GameObject _goEvent1;
	private GameObject _goEvent1More;

	/// <summary>
	/// Three reward rows, matching the fixed limit of 3 in InitComponent and
	/// ShowBuyProductWithReward.
	/// </summary>
	private GameObject[] _goPopupBuyProductWithReward = new GameObject[3];
	private UILabel[] _lblItemNamePopupBuyProductWithReward = new UILabel[3];
	private UITexture[] _txtrItemTypePopupBuyProductWithReward = new UITexture[3];

	// VIP 혜택 영역
	private GameObject _goVipBenefit;
	private UITexture _texVipBenefitIcon;

	// 연속뽑기 버튼 하단 시간 관련
	private UILabel _lblContinue;
	private UILabel _lblTimeLimit;

	public CharacterShopDisplay _CurShopDisplay
	{
		get;
		private set;
	}

	// 요청했던 뽑기 타입
	private SHOP_INFO _requestShopInfo;

	protected override void Awake()
	{
		_BindComponent = false;

		base.Awake();
	}

	private void InitComponent()
	{
		// tab
		_tabPremium.Init(util.Find(gameObject, "tab/tab1"));
		_tabNormal.Init(util.Find(gameObject, "tab/tab2"));

		_goPremium = util.Find(gameObject, "premium");
		_goNormal = util.Find(gameObject, "normal");

		_lblPre1 = gameObject.GetComponent<UILabel>("premium/btn_gach1/price/label");
		_lblPre10 = gameObject.GetComponent<UILabel>("premium/btn_gach10/price/label");
		_lblNormal1 = gameObject.GetComponent<UILabel>("normal/btn_gach1/price/label");
		_lblNormal10 = gameObject.GetComponent<UILabel>("normal/btn_gach10/price/label");

		_texPre1 = gameObject.GetComponent<UITexture>("premium/btn_gach1/price/ico");
		_texPre10 = gameObject.GetComponent<UITexture>("premium/btn_gach10/price/ico");
		_texNormal1 = gameObject.GetComponent<UITexture>("normal/btn_gach1/price/ico");
		_texNormal10 = gameObject.GetComponent<UITexture>("normal/btn_gach10/price/ico");

		// 프리미엄 탭 그라디언트 영역
		_goEventBalloon = util.Find(gameObject, "premium/event_balloon");
		_lblEventTitle = gameObject.GetComponent<UILabel>("premium/event_label/Label");
		_lblEventDesc = gameObject.GetComponent<UILabel>("premium/event_label/sub/Label");

		// Rows map to children sub2 to sub4 (i = 0 gives sub2) and start hidden until
		// ShowBuyProductWithReward fills them.
		for (int i = 0; i < 3; ++i)
		{
			_goPopupBuyProductWithReward[i] = util.Find(gameObject, string.Format("premium/event_label/sub{0}", i + 2));
			_lblItemNamePopupBuyProductWithReward[i] = gameObject.GetComponent<UILabel>(string.Format("premium/event_label/sub{0}/Label", i + 2));
			_txtrItemTypePopupBuyProductWithReward[i] = gameObject.GetComponent<UITexture>(string.Format("premium/event_label/sub{0}/icon", i + 2));

			_goPopupBuyProductWithReward[i].SetActive(false);
		}

		_goEvent1 = util.Find(gameObject, "premium/btn_gach10/event/event_1");
		_goEvent1More = util.Find(gameObject, "premium/btn_gach10/event/event_continue");
		// vip 혜택 영역
		_goVipBenefit = util.Find(gameObject, "premium/vip_benefit");
		_texVipBenefitIcon = gameObject.GetComponent<UITexture>("premium/vip_benefit/ico_vip");

		// 연속뽑기 버튼 하단 런타임에 비교연산해야할 텍스트
		_lblContinue = gameObject.GetComponent<UILabel>("premium/btn_gach10/event/event_continue/Label");
		_lblTimeLimit = gameObject.GetComponent<UILabel>("premium/btn_gach10/event/event_continue/time");

		// btn_close
		var btnClose = util.Find(gameObject, "btn_close");
		UIEventListener.Get(btnClose).onClick = OnButton_btn_close;

		var btnPre1 = util.Find(gameObject, "premium/btn_gach1");
		UIEventListener.Get(btnPre1).onClick = OnButton_btn_pre1;

		var btnPre10 = util.Find(gameObject, "premium/btn_gach10");
		UIEventListener.Get(btnPre10).onClick = OnButton_btn_pre10;

		var btnNormal1 = util.Find(gameObject, "normal/btn_gach1");
		UIEventListener.Get(btnNormal1).onClick = OnButton_btn_normal1;

		var btnNormal10 = util.Find(gameObject, "normal/btn_gach10");
		UIEventListener.Get(btnNormal10).onClick = OnButton_btn_normal10;


		// Clicks are wired to btn_off, the child that SetOn shows only for the tab that is not
		// selected.
		var btnTab1 = util.Find(gameObject, "tab/tab1/btn_off");
		UIEventListener.Get(btnTab1).onClick = OnButton_btn_tab_pre;

		var btnTab2 = util.Find(gameObject, "tab/tab2/btn_off");
		UIEventListener.Get(btnTab2).onClick = OnButton_btn_tab_normal;
	}

	/// <summary>
	/// InitComponent must run before Refresh because Refresh writes to the looked-up labels. The
	/// back button is registered by method name to close the popup.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_CurShopDisplay = CharacterShopDisplay.PREMIUM_1;
		Refresh();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	/// <summary>
	/// Only the premium 10-draw price follows the current continuing display; the other three rows
	/// are fixed.
	/// </summary>
	public void Refresh()
	{
		SHOP_INFO info = GetShopInfo(CharacterShopDisplay.PREMIUM_1);
		SetInfo(info, _lblPre1, _texPre1);

		info = GetShopInfo(GetContinuingShopDisplay());
		SetInfo(info, _lblPre10, _texPre10);

		info = GetShopInfo(CharacterShopDisplay.NORMAL_1);
		SetInfo(info, _lblNormal1, _texNormal1);

		info = GetShopInfo(CharacterShopDisplay.NORMAL_10);
		SetInfo(info, _lblNormal10, _texNormal10);

		SetTab(_IsPre);

		_goEventBalloon.SetActive(true);

		// Runs after the price labels are set, so a VIP free-draw text overwrites the premium
		// 1-draw price.
		SetUI_VipBenefit();

		TimeSetting();
	}

	/// <summary>
	/// The label is compared by reference, so only the premium 10-draw product refreshes the reward
	/// rows.
	/// </summary>
	private void SetInfo(SHOP_INFO shopInfo, UILabel label, UITexture tex)
	{
		string texName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopInfo.sell_ItemType);

		label.text = shopInfo.sell_value.ToString("N0");
		UtilForNGUI.SetTexture2(tex, texName);

		if (_lblPre10 == label)
		{
			ShowBuyProductWithReward(MissionManager.eBuyProductWithRewardPrefix.SHOP,
									 shopInfo.productID,
									 label.transform.parent);
		}
	}

	private void SetUI_VipBenefit()
	{
		UtilForNGUI.SetTexture2(_texVipBenefitIcon, StringManager.Instance().GetTextureNameVIP());

		if(util.IsAbleVipEnhanceFreeCharacter())
		{
			_lblPre1.text = StringManager.Instance().GetString("s2451");
			_goVipBenefit.SetActive(true);
		}
		else
		{
			_goVipBenefit.SetActive(false);
		}
	}

	/// <summary>
	/// Hides all three rows, then fills at most three from the mission list. A mission ending
	/// within 3600 seconds returns at once, leaving earlier rows shown and later ones hidden;
	/// example: expiry at T with current time T-1800 stops there.
	/// </summary>
	private void ShowBuyProductWithReward(MissionManager.eBuyProductWithRewardPrefix eType, int productID, Transform targetTrn)
	{
		_goPopupBuyProductWithReward[0].SetActive(false);
		_goPopupBuyProductWithReward[1].SetActive(false);
		_goPopupBuyProductWithReward[2].SetActive(false);

		// 팝업 상단에 같이 보여줄 구입자 정보
		List<MissionInfo> _ListMission = GameGlobal.Instance()._missionManager.GetBuyProductWithReward(eType, productID);

		if (_ListMission == null || _ListMission.Count == 0)
		{
			return;
		}

		string szCount;

		for (int i = 0; i < _ListMission.Count; ++i)
		{
			// 3개 이상은 보일 공간이 없음
			if (i >= 3)
			{
				break;
			}

			MissionInfo refMissionInfo = _ListMission[i];
			// 종료 1시간 전인지 체크
			long refExpired = TimeManager.ToUTCTime(refMissionInfo.expired);
			if (TimeManager.GetCurrntUTCTime() > (refExpired - 3600)) // 1시간
			{
				return;
			}

			szCount = StringManager.Instance().GetItemCountString(refMissionInfo.reward, false);
			_lblItemNamePopupBuyProductWithReward[i].text = szCount;
			string szTextuer = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)refMissionInfo.reward.reward_ItemType, refMissionInfo.reward.reward_iteminfoID);
			UtilForNGUI.SetTexture2(_txtrItemTypePopupBuyProductWithReward[i], szTextuer);

			_goPopupBuyProductWithReward[i].SetActive(true);
		}
	}

	/// <summary>
	/// Returns null for an id missing from the map instead of throwing.
	/// </summary>
	private ITEM_CHARACTER_TICKET GetTicket(int iteminfoID)
	{
		if (!DataManager.instance._itemCharacterTicketMap.ContainsKey(iteminfoID))
		{
			return null;
		}

		return DataManager.instance._itemCharacterTicketMap[iteminfoID];
	}

	// 현재 판매중인 캐릭터뽑기(10) 관련 DisplayOrder
	private CharacterShopDisplay GetContinuingShopDisplay()
	{
		// Once the buy limit time has passed, the sequence restarts at CONTINUE_1; otherwise 3 +
		// index, so index 1 gives 4, PREMIUM_10_CONTINUE_2.
		if (GameGlobal.Instance().userBuyTicketInfo.buylimittime_char < TimeManager.GetCurrntUTCTime())
		{
			return CharacterShopDisplay.PREMIUM_10_CONTINUE_1;
		}

		int nIndex = GameGlobal.Instance().GetLastBuyTicketCharacterIndex();

		return (CharacterShopDisplay)(3 + nIndex);
	}

	/// <summary>
	/// The display value selects the row, whose product_id then selects the SHOP_INFO.
	/// </summary>
	private SHOP_INFO GetShopInfo(CharacterShopDisplay order)
	{
		CharacterGachaDisplayInfo gachaInfo = DataManager.instance._characterGachaDisplayInfoList[(int)order];
		return DataManager.instance.GetShopInfo(gachaInfo.product_id);
	}

	/// <summary>
	/// The ticket capacity check comes first and can fail even for a free draw; a VIP free premium
	/// 1-draw then skips the wallet check.
	/// </summary>
	private bool ProcessCanDraw(SHOP_INFO shopInfo)
	{
		if (!util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET, shopInfo.rewardItemInfo.reward_iteminfo_value))
		{
			return false;
		}

		if (_CurShopDisplay == CharacterShopDisplay.PREMIUM_1 && util.IsAbleVipEnhanceFreeCharacter())
		{
			return true;
		}

		if (!util.CheckWallet((Define.ITEM_TYPE)shopInfo.sell_ItemType, shopInfo.sell_value, this))
		{
			return false;
		}

		return true;
	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void ShowBuyOKPopup()
	{
		string message1 = StringManager.Instance().GetString(_requestShopInfo.nameIndex);
		string message2 = StringManager.Instance().GetString("s_buy_popup");
		// Product name on the first line, the confirmation text on the second.
		string message = string.Format("{0}\n{1}", message1, message2);

		PopupManager.ShowPopupEx(new PopupInfo()
		{
			okAction = () => SendBuyCharacter(),
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = message
		});
	}

	private void SetEventDesc(CharacterShopDisplay display)
	{
		CharacterGachaDisplayInfo ginfo = DataManager.instance._characterGachaDisplayInfoList[(int)display];
		_lblEventTitle.text = StringManager.Instance().GetString(ginfo.desc_index1);
		_lblEventDesc.text = StringManager.Instance().GetString(ginfo.desc_index2);
	}

	public void TimeSetting()
	{
		// An existing Timer is reused, so repeated Refresh calls don't stack Timer components.
		Timer t = gameObject.GetComponent<Timer>();
		if (t == null)
		{
			t = gameObject.AddComponent<Timer>();
		}

		SetEventDesc(CharacterShopDisplay.PREMIUM_10_CONTINUE_1);

		int remainLimitTicketIdx = GameGlobal.Instance().GetLastBuyTicketCharacterIndex();

		// An index of -1 shows a zero countdown and the plain event badge without starting the
		// timer.
		if (remainLimitTicketIdx == -1)
		{
			_lblTimeLimit.text = "00:00:00";
			_goEvent1More.SetActive(false);
			_goEvent1.SetActive(true);
			return;
		}

		long endTime = GameGlobal.Instance().userBuyTicketInfo.buylimittime_char;
		long l = TimeManager.GetCurrntUTCTime();
		// Remaining time is the limit minus the current UTC time, in the same units compared
		// against 3600 elsewhere.
		long nTime = endTime - l;
		t.SetTimer(nTime, BonusTimeCb);
	}

	private void BonusTimeCb(string text)
	{
		// Matches the string TimeSetting writes for no remaining time and resets the badge to the
		// first continuation.
		if (text == "00:00:00")
		{
			SetEventDesc(CharacterShopDisplay.PREMIUM_10_CONTINUE_1);
			_goEvent1More.SetActive(false);
			_goEvent1.SetActive(true);
			return;
		}

		_goEvent1More.SetActive(true);
		_goEvent1.SetActive(false);

		CharacterShopDisplay display = GetContinuingShopDisplay();
		SetEventDesc(display);

		// The price is reread each tick so the label follows a change of continuing display.
		SHOP_INFO info = GetShopInfo(GetContinuingShopDisplay());
		_lblPre10.text = info.sell_value.ToString("N0");

		// time 갱신
		_lblTimeLimit.text = text;

		// Shows 2 for CONTINUE_2 and any other display, and 3 for CONTINUE_3.
		int n = 2;
		if (display == CharacterShopDisplay.PREMIUM_10_CONTINUE_2)
		{
			n = 2;
		}
		else if (display == CharacterShopDisplay.PREMIUM_10_CONTINUE_3)
		{
			n = 3;
		}

		_lblContinue.text = StringManager.Instance().GetSpecialString("CHARACTER_GACHA_CONTINUOUS", n);// x회 연속 구매 가능
	}

	private void SendBuyCharacter()
	{
		// Must match ProcessCanDraw's VIP condition: a free premium 1-draw sends a privilege
		// request instead of a purchase.
		if (_CurShopDisplay == CharacterShopDisplay.PREMIUM_1 && util.IsAbleVipEnhanceFreeCharacter())
		{
			NetworkProcess.Instance().Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE.VIP_PRIVILEGE_BEGIN);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_BUY_ITEM(_requestShopInfo.productID);
		}

		// Tracking still reports _requestShopInfo.productID when the VIP request was sent.
		if (_CurShopDisplay == CharacterShopDisplay.NORMAL_1 || _CurShopDisplay == CharacterShopDisplay.NORMAL_10)
		{
			ValuePotionManager.TrackEvent("Item", "Buy_CharacterTicket_Normal", _requestShopInfo.productID.ToString(), 1);
		}
		else
		{
			ValuePotionManager.TrackEvent("Item", "Buy_CharacterTicket_Premium", _requestShopInfo.productID.ToString(), 1);
		}
	}

	public void SetTab(bool isPre)
	{
		// The two tabs and their content roots are always set opposite to each other.
		_tabPremium.SetOn(isPre);
		_tabNormal.SetOn(!isPre);

		_goPremium.SetActive(isPre);
		_goNormal.SetActive(!isPre);
	}

	private void OnButton_btn_pre1(GameObject go)
	{
		_CurShopDisplay = CharacterShopDisplay.PREMIUM_1;
		_requestShopInfo = GetShopInfo(_CurShopDisplay);
		if (ProcessCanDraw(_requestShopInfo))
		{
			ShowBuyOKPopup();
		}
	}

	private void OnButton_btn_pre10(GameObject go)
	{
		_CurShopDisplay = GetContinuingShopDisplay();
		_requestShopInfo = GetShopInfo(_CurShopDisplay);
		if (ProcessCanDraw(_requestShopInfo))
		{
			ShowBuyOKPopup();
		}
	}

	private void OnButton_btn_normal1(GameObject go)
	{
		_CurShopDisplay = CharacterShopDisplay.NORMAL_1;
		_requestShopInfo = GetShopInfo(_CurShopDisplay);
		if (ProcessCanDraw(_requestShopInfo))
		{
			ShowBuyOKPopup();
		}
	}

	private void OnButton_btn_normal10(GameObject go)
	{
		_CurShopDisplay = CharacterShopDisplay.NORMAL_10;
		_requestShopInfo = GetShopInfo(_CurShopDisplay);
		if (ProcessCanDraw(_requestShopInfo))
		{
			ShowBuyOKPopup();
		}
	}

	private void OnButton_btn_tab_pre(GameObject go)
	{
		_IsPre = true;
		SetTab(_IsPre);
	}

	private void OnButton_btn_tab_normal(GameObject go)
	{
		_IsPre = false;
		SetTab(_IsPre);
	}
}
