/*
 * Runs the bid popup for one office's auction. On opening it requests the office's bid info, draws
 * the guild count, points and minimum bid only if that succeeds, and closes itself if it fails.
 * Typed text is parsed into _point as the user types. The bid button runs the client checks, opens
 * an OK/cancel popup for a first bid or a confirm popup carrying the amount for a later bid, and
 * then closes this popup. ProcessBid runs on OK and sends the bid.
 */
using System.Collections.Generic;
using UnityEngine;

using common.def.siege;

public class POPUP_siege_popup_bid : POPUP_Base
{
	private class Comp
	{
		public MojitoLocalize _mllBidGuildCount;

		public UILabel _lblMyCurBidPoint;
		public UIInput _uiInput;
		public UILabel _lblMyPrevBidPoint;
		public UILabel _lblMyGuildBidPoint;

		public MojitoLocalize _mllMinPoint;
	}
	private branch_office_name _officeID;
	/// <summary>
	/// Stays false until the bid info arrives, which keeps the bid buttons inert until then.
	/// </summary>
	private bool _receivePacket = false;

	private long _point = 0;
	private Comp _c = new Comp();

	void InitComponent()
	{
		_c._mllBidGuildCount = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/info/label_Guild_count");
		_c._lblMyCurBidPoint = util.GetComponent<UILabel>(gameObject, "Anchor/info/title/title_label");
		_c._uiInput = util.GetComponent<UIInput>(gameObject, "Anchor/info/Input");
		_c._uiInput.onChange = new List<EventDelegate>() { new EventDelegate(OnChange) };
		_c._uiInput.label.UseArial = true; // 아레빌이미지 한글출력 이슈
		_c._lblMyPrevBidPoint = util.GetComponent<UILabel>(gameObject, "Anchor/info/bid_discrip/label_my_count");
		_c._lblMyGuildBidPoint = util.GetComponent<UILabel>(gameObject, "Anchor/info/bid_discrip/label_total_count");
		_c._mllMinPoint = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/info/label_max_bid_point");

		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_bid")).onClick = OnButton_btn_bid;
		// Both buttons use one handler; whether this is a first bid or a repeat is decided by
		// bid_count.
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_add_bid")).onClick = OnButton_btn_bid;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_officeID = (branch_office_name)_PopupInfo.arg;

		// The widgets are cleared before the request, so nothing from an earlier office shows
		// while the request is pending.
		util.SetEmpty(_c);
		SiegeManager.instance.SendOfficeBidInfo(delegate(bool success)
		{
			if (success)
			{
				Refresh();
				_receivePacket = true;
			}
			else
			{
				OnButton_btn_close(null);
			}
		}, _officeID);
	}

	void Refresh()
	{
		SiegeManager instance = SiegeManager.instance;
		SiegeManager.DATA data = instance._dicData.Get(_officeID);
		_c._mllBidGuildCount.Set(data._guildBidInfo.guild_cnt);

		bool sameOffice = instance._curOfficeID == data._myBidInfo.office_id;
		bool sameSeason = instance._curSeasonID == data._myBidInfo.season_id;
		long prevPoint = (sameOffice && sameSeason) ? data._myBidInfo.point : 0;		// 지난 시즌 또는 다른 직위에 대해 입찰한 경우 0으로 한다( 10.) 확인 사항)
		_c._lblMyPrevBidPoint.text = StringManager.Instance().GetStringThousandMarking(prevPoint);
		_c._lblMyGuildBidPoint.text = StringManager.Instance().GetStringThousandMarking(data._guildBidInfo.guild_point);

		string minPoint = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)DataManager.instance._siegeBidInfo.bid_item_type, DataManager.instance._siegeBidInfo.bid_min_value);
		_c._mllMinPoint.Set(minPoint);
	}

	void OnChange()
	{
		// Text that does not parse sets _point to 0. The title shows the parsed value with
		// thousands separators.
		long.TryParse(_c._uiInput.value, out _point);
		_c._lblMyCurBidPoint.text = StringManager.Instance().GetStringThousandMarking(_point);
	}

	/// <summary>
	/// Runs its checks in order and returns false at the first failure. Every check after the
	/// wallet check shows a toast here.
	/// </summary>
	bool ProcessCanBidding()
	{
		SIEGE_BID_INFO bidInfo = DataManager.instance._siegeBidInfo;
		Define.ITEM_TYPE targetType = (Define.ITEM_TYPE)bidInfo.bid_item_type;
		if (util.CheckWallet(targetType, _point) == false)
		{
			return false;
		}

		// 공성 중인지 체크
		if (SiegeManager.instance._dicData.Values.Exists(x => x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq))
		{
			PopupManager.ShowToastID("siege_condition_03");
			return false;
		}

		// 최소 입해 가능 포이트이 있는지 체크
		long minBidPoint = bidInfo.bid_min_value;
		long maxBidPoint = bidInfo.bid_max_value;
		// The lower bound is inclusive and the upper bound is exclusive. Example: with min 100 and
		// max 1000, a bid of 100 passes and a bid of 1000 fails.
		bool pointResult = minBidPoint <= _point && _point < maxBidPoint;
		if (pointResult == false)
		{
			PopupManager.ShowToastID("error_siege_bid_out_of_range");
			return false;
		}

		SiegeManager.DATA data = SiegeManager.instance._dicData.Get(_officeID);
		// Rejects the bid once bid_count reaches bid_max_count.
		if (data._myBidInfo.bid_count >= bidInfo.bid_max_count) // 재 입찰 불가
		{
			PopupManager.ShowToastID("error_siege_bid_out_of_count");
			return false;
		}

		GuildInfo guildDatas = GuildManager.instance._ownerGuildInfo;
		if (guildDatas == null)
		{
			PopupManager.ShowToastID("network_error");
			return false;
		}

		// The guild must meet the minimum level and the minimum current member count.
		if (bidInfo.qualification_min_guild_level > guildDatas.level)
		{
			PopupManager.ShowToastID("siege_condition_02");
			return false;
		}

		if (bidInfo.qualification_min_guild_member_count > guildDatas.user_count_cur)
		{
			PopupManager.ShowToastID("siege_condition_01");
			return false;
		}

		return true;
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnButton_btn_bid(GameObject go)
	{
		if (_receivePacket == false)
		{
			return;
		}

		if (ProcessCanBidding() == false)
		{
			return;
		}

		SiegeManager.DATA data = SiegeManager.instance._dicData.Get(_officeID);
		// A bid_count of zero means this is a first bid.
		bool isFirst = data._myBidInfo.bid_count == 0;

		if (isFirst)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OKCANCEL, okAction = ProcessBid, message = StringManager.Instance().GetString("siege_047") });
		}
		else
		{
			POPUP_siege_popup_bid_confirm.ARG arg = new POPUP_siege_popup_bid_confirm.ARG();
			arg._officeID = _officeID;
			arg._point = _point;

			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SIEGE_BID_CONFIRM, okAction = ProcessBid, arg = arg });
		}

		// The popup closes right after the confirmation opens. The confirmation's okAction is this
		// instance's ProcessBid, which reads the _officeID and _point stored here.
		OnButton_btn_close(null);
	}

	void ProcessBid()
	{
		SiegeManager.instance.SendAuctionBidding(delegate(bool success)
		{
			if (success == false)
			{
				return;
			}

			PopupManager.ShowToastID("siege_048");
			// After a successful bid, the siege info is requested again, and the siege local push
			// is switched off and then set again for the siege.
			SiegeManager.instance.SendSiegeInfo(null);
			LocalPushController.SetPushOff(LocalPushController.TYPE.SIEGE);
			LocalPushController.SetPushOnSiege();
		}, _officeID, _point);
	}
}
