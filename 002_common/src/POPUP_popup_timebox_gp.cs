/*
 * Lets the player spend GP, the wallet's social_value, to shorten the equipped time box with the
 * latest future open time. Refresh finds that box through GetTargetTimeBox and fills in its icon,
 * the GP gauge, the remaining time, the range it could drop to, the daily use count and the price.
 * OK handles the tutorial by feeding a locally built reply straight to GUItimebox. Otherwise it
 * checks ProcessCanUseGp and sends the request, and in both cases it closes the popup.
 */
using UnityEngine;

public class POPUP_popup_timebox_gp : POPUP_Base
{
	struct Comp
	{
		public ITEM_TimeBoxIcon		_itemIcon;
		public MojitoLocalize		_mllDesc;		// GP를 이용해서 상자의 등급을 높일 수 있습니다.
		public UILabel				_lblGp;			// GP XXX /MaxGp
		public UIProgressBar		_prgGp;			// 경험치 바
		public UILabel				_lblItemName;	// 능력치 초기화 상자
		public MojitoLocalize		_mllRemainTime;	// 남은 시간 (HH:mm), 짧아지는 시간 (~ HH:mm ~) / 남은 시간이 없으면 '증폭 불가' 라고 함.
		public MojitoLocalize		_mllUsableCount;// 1/3
		public UILabel				_lblPrice;		// 가격
	}
	Comp	_c;

	private void InitComponent()
	{
		_c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon> (util.GetComponent<PrefabInstance>(util.Find(gameObject, "timebox/icon/PI_ICON")).Instance);
		_c._mllDesc = util.GetComponent<MojitoLocalize> (gameObject, "gp_gauge/label");
		_c._lblGp = util.GetComponent<UILabel> (gameObject, "gp_gauge/gauge/Label");
		_c._prgGp = util.GetComponent<UIProgressBar> (gameObject, "gp_gauge/gauge");
		_c._lblItemName = util.GetComponent<UILabel> (gameObject, "timebox/item_name");
		_c._mllRemainTime = util.GetComponent<MojitoLocalize> (gameObject, "timebox/before_time/label");
		_c._mllUsableCount = util.GetComponent<MojitoLocalize> (gameObject, "timebox/use_num/label");
		_c._lblPrice = util.GetComponent<UILabel> (gameObject, "btn_ok/upgrade/lblPrice");

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		_cbClickBackBoard = OnButton_btn_close;
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent ();

		util.SetEmpty (_c);

		Refresh ();
	}

	// 장착된 상자 중 가장 긴 상자 반환
	TimeBox GetTargetTimeBox()
	{
		// Scans the equipped slots, skipping empty ones (itemInfoID <= 0) and ones whose openTime
		// has already passed, and keeps the slot with the largest openTime. For example, slots
		// opening at now+100 and now+500 yield the second slot. The method returns null when no
		// slot qualifies.
		long curTime = TimeManager.GetCurrntUTCTime ();
		int	targetItemId = -1;
		long openTime = -1;
		for (int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; i++)
		{
			TIMEBOX_OPENSLOT_INFO slot = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];
			if ( slot.itemInfoID <= 0 )
			{
				continue;
			}

			// A slot whose openTime equals the current time still counts, because the test is a
			// strict less-than.
			if (slot.openTime < curTime)
			{
				continue;
			}

			if (slot.openTime > openTime)
			{
				openTime = slot.openTime;
				targetItemId = slot.itemInfoID;
			}
		}

		if (targetItemId == -1)
		{
			return null;
		}

		// The slot's open time goes into limittime, so the created TimeBox's _limitTime is when
		// that slot opens.
		USER_ITEM_OTHER timeBox = new USER_ITEM_OTHER ();
		timeBox.iteminfo_ID = targetItemId;
		timeBox.itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX;
		timeBox.limittime = openTime;

		return TimeBox.Create (timeBox);
	}

	void Refresh()
	{
		TimeBox timeBox = GetTargetTimeBox ();
		// With no eligible box, the components stay as OnInitialized left them.
		if (timeBox == null)
		{
			return;
		}
		_c._itemIcon.Initialize (timeBox, true);

		_c._mllDesc.Set (DataManager.instance._timeBoxGifPointInfo.giftPoint);

		// 경험치바
		long				curGp = GameGlobal.Instance().WalletInfo.social_value;
		long				maxGp = DataManager.instance._globalDataList[ 5 ].value;
		_c._lblGp.text = string.Format ("[F0CC3E]{0}[-]/{1}", curGp.ToString ("N0", ResourceManager.GetCultureInfo()), maxGp.ToString ("N0", ResourceManager.GetCultureInfo()));
		// The fill is current GP over max GP. For example, 300 of 1,000 gives 0.3.
		_c._prgGp.value = (float)curGp / (float)maxGp;

		_c._lblItemName.text = timeBox._name;

		// This sorts the shared DataManager list in place, ascending by reduceMin. Index 0 then
		// holds the smallest reduction and the last entry the largest, which the min/max lines
		// below rely on.
		DataManager.instance._timeBoxGifPointProbList.Sort ( (TIMEBOX_GIFTPOINT_PROB lhs, TIMEBOX_GIFTPOINT_PROB rhs) => {
			return lhs.reduceMin.CompareTo( rhs.reduceMin );
		});

		long remainTime = timeBox._limitTime - TimeManager.GetCurrntUTCTime ();
		string	sRemainTime0 = StringManager.Instance().TimeToStrHourMin (remainTime);

		// min is the time left after the smallest reduction, and max is the time left after the
		// largest. For example, 3600 s remaining with reduceMin values 10 and 30 gives min 3000
		// and max 1800. Both are clamped at 0.
		long	min = remainTime - DataManager.instance._timeBoxGifPointProbList[0].reduceMin * 60;
		long	max = remainTime - DataManager.instance._timeBoxGifPointProbList[DataManager.instance._timeBoxGifPointProbList.Count - 1].reduceMin * 60;
		min = System.Math.Max (0, min);
		max = System.Math.Max (0, max);
		
		string sRemainTime1 = StringManager.Instance().TimeToStrHourMin (min);
		string sRemainTime2 = StringManager.Instance().TimeToStrHourMin (max);
		// The shorter result (max) is printed first, so the range reads from least time left to
		// most.
		string sRemainTime = string.Format ("{0} ~ {1}", sRemainTime2, sRemainTime1);
		// Both values reach 0 only when even the smallest reduction would use up all the remaining
		// time. In that case a localized message replaces the range.
		if (min == 0 && max == 0)
		{
			sRemainTime = StringManager.Instance ().GetString("Time_Capsule41");
		}

		_c._mllRemainTime.Set (sRemainTime0, sRemainTime);

		_c._mllUsableCount.Set (util.GetRemainedGpUseCountForTimeBox (), util.GetMaxGpRewardDrawCount());

		_c._lblPrice.text = DataManager.instance._timeBoxGifPointInfo.giftPoint.ToString ("N0", ResourceManager.GetCultureInfo ());
	}

	bool ProcessCanUseGp()
	{
		// The checks run in this order: wallet GP against the price, daily uses left, then a
		// target box. The first one that fails returns false.
		if (util.CheckWallet (Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, DataManager.instance._timeBoxGifPointInfo.giftPoint) == false)
		{
			return false;
		}

		int remainTimes = util.GetRemainedGpUseCountForTimeBox();
		if (remainTimes <= 0)
		{
			// 일일 사용 횟수가 없습니다.
			PopupManager.ShowToastID ("Time_Capsule40");
			return false;
		}

		if (GetTargetTimeBox() == null)
		{
			// 장착된 보석함이 없습니다.
			PopupManager.ShowToastID ("Time_Capsule39");
			return false;
		}

		return true;
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}
	void OnButton_btn_ok(GameObject go)
	{
		// 사용 가능한지 체크 (잔여 횟수, GP, 증폭시킬 보석함 존재여부)
		TimeBoxSceneMessage sceneMsg = GameGlobal.Instance ().currentSceneMsg as TimeBoxSceneMessage;
		// In the tutorial no request is sent. A reply is built with fixed values (slot 0, 30
		// minutes, MEDIUM grade). Slot 0's openTime is set to 10 seconds before now, so the box
		// reads as already open when GUItimebox handles the reply.
		if (sceneMsg.IsPlayingTutorial ())
		{
			P_GC_USE_GIFTPOINT_TIMEBOX pInfo = new P_GC_USE_GIFTPOINT_TIMEBOX ();
			pInfo.slotNo = 0;
			pInfo.reduceMin = 30;
			pInfo.timeBoxEffectGrade = (int)Define.GIFTPOINT_TIMEBOX_EFFECT_GRADE.MEDIUM;
			pInfo.userWalletInfo = GameGlobal.Instance().WalletInfo;
			pInfo.userEquipTimeBox = GameGlobal.Instance().Inventory._userEquipTimeBox;
			pInfo.userEquipTimeBox.timeBoxOpenSlot[0].openTime = TimeManager.GetCurrntUTCTime () - 10;

			GUItimebox gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUItimebox> ();
			if (gui != null)
			{
				gui.OnReceive_GC_USE_GIFTPOINT_TIMEBOX (pInfo);
			}
		}
		else
		{
			if (ProcessCanUseGp () == false)
			{
				// If any check fails, the popup stays open.
				return;
			}
			// gp를 이용해서 시간을 감소시킨다.
			NetworkProcess.Instance ().Send_CG_USE_GIFTPOINT_TIMEBOX ();
		}

		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}
}
