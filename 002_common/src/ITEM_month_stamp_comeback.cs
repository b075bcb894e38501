/*
 * Shows one day cell of the comeback-user stamp board. It has the same layout and flow as the
 * monthly stamp cell, but reads the comeback stamp count and time. Awake looks up the child
 * objects and hides all overlays. Initialize loads the day's data by dayIndex and calls Refresh to
 * switch on the VIP badge, violet frame, stamp or green "next" frame and the reward display.
 * PlayStamp swaps the green frame for the stamp.
 */
using GodLib;
using UnityEngine;

public class ITEM_month_stamp_comeback : MonoBehaviour {
	private	COMEBACK_STAMP_INFO	_comebackStampInfo;

	private GameObject			_goStamp;

	private GameObject			_goVip;
	private UILabel				_lblVip;

	private GameObject			_goFrameViolet;
	private GameObject			_goFrameGreen;

	private UILabel				_lblCount;

	private	ITEM_alltype_icon	_icon;

	/// <summary>
	/// Overlays are hidden once here, because the SetUI steps only activate them.
	/// </summary>
	private void Awake() {
		InitComponent();
	}

	private void InitComponent() {
		_goStamp		= util.Find(gameObject, "Pivot/ico_stamp");

		_goVip			= util.Find(gameObject, "Pivot/vip");
		_lblVip			= util.GetComponent<UILabel>(gameObject, "Pivot/vip/label");

		_goFrameViolet	= util.Find(gameObject, "Pivot/frame_v");
		_goFrameGreen	= util.Find(gameObject, "Pivot/frame_g");

		_lblCount		= util.GetComponent<UILabel>(gameObject, "Pivot/Count/label");

		_icon			= util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "Pivot/PI_ALLTYPE").Instance);

		_goStamp.SetActive(false);
		_goVip.SetActive(false);
		_goFrameViolet.SetActive(false);
		_goFrameGreen.SetActive(false);
	}

	public void Initialize(int dayIndex) {
		// dayIndex is passed on unchanged. There is no month offset as in the monthly cell.
		_comebackStampInfo = DataManager.instance.GetComebackStampInfo(dayIndex);
		// Missing data is logged with the day index, and the cell keeps its hidden overlays.
		if(_comebackStampInfo == null) {
			MLog.LogError("ComebackStampInfo is NULL. dayIndex:" + dayIndex);
			return; 
		}
		Refresh();
	}

	/// <summary>
	/// Needs a non-null _comebackStampInfo. Repeated calls do not hide overlays that are already
	/// shown.
	/// </summary>
	public void Refresh() {
		SetUI_VIP();
		SetUI_FrameViolet();
		SetUI_Stamp();
		SetUI_Reward();
	}

	private void SetUI_VIP() {
		// A vipGrade of 0 or less leaves the VIP badge hidden.
		if(_comebackStampInfo.vipGrade <= 0) { return; }
		
		_goVip.SetActive(true);
		_lblVip.text = StringManager.Instance().GetSpecialString("s_daily_1", _comebackStampInfo.vipGrade);
	}

	private void SetUI_FrameViolet() {
		if(_comebackStampInfo.violet_line != 1) { return; }
		
		_goFrameViolet.SetActive(true);
	}

	private void SetUI_Stamp() {
		// With comebackuserStampCount 2, the days with count 1 and 2 show the stamp mark.
		if(_comebackStampInfo.count <= GameGlobal.Instance().monthStampInfo.comebackuserStampCount) {
			_goStamp.SetActive(true);
		} else if(_comebackStampInfo.count == GameGlobal.Instance().monthStampInfo.comebackuserStampCount && TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.comebackuserStampTime)) {
			_goStamp.SetActive(true);
		}

		// The green frame marks the next claimable day, count equal to comebackuserStampCount + 1,
		// and only after a day has passed since comebackuserStampTime.
		if(TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.comebackuserStampTime) && _comebackStampInfo.count == GameGlobal.Instance().monthStampInfo.comebackuserStampCount + 1) {
			_goFrameGreen.SetActive(true);
		}
	}

	private void SetUI_Reward() {
		_icon.Initialize(_comebackStampInfo.rewardItemInfo);

		string rewardValue = string.Empty;
		// JOY uses the money format. Cash, paid cash, gold and mystic powder get thousand
		// separators. Other types use the item count string.
		if(_comebackStampInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY) {
			rewardValue = StringManager.Instance().GetStringFromMoney(_comebackStampInfo.rewardItemInfo.reward_iteminfo_value);
		} else {
			switch((Define.ITEM_TYPE)_comebackStampInfo.rewardItemInfo.reward_ItemType) {
				case Define.ITEM_TYPE.ITEM_TYPE_CASH:
				case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
				case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
				case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
					rewardValue = StringManager.Instance().GetStringThousandMarking(_comebackStampInfo.rewardItemInfo.reward_iteminfo_value);
				break;
				default :
					rewardValue = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)_comebackStampInfo.rewardItemInfo.reward_ItemType, _comebackStampInfo.rewardItemInfo.reward_iteminfo_value, _comebackStampInfo.rewardItemInfo.reward_iteminfoID);
				break;
			}
		}

		_lblCount.text = rewardValue;
	}

	/// <summary>
	/// Shows the claimed state right away, without re-reading the stamp count.
	/// </summary>
	public void PlayStamp() {
		_goFrameGreen.SetActive(false);
		_goStamp.SetActive(true);
	}
}
