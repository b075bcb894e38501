/*
 * Shows one day cell of the monthly stamp (attendance) board. Awake looks up the child objects and
 * hides every overlay. Initialize loads the day's data and calls Refresh, whose steps only switch
 * overlays on: VIP badge, violet frame, stamp mark, the green "next" frame, and the reward icon
 * and amount. PlayStamp swaps the green frame for the stamp when the player claims the day.
 */
using UnityEngine;

public class ITEM_month_stamp : MonoBehaviour {

	private	MONTH_STAMP_INFO	_monthStampInfo;

	private GameObject			_goStamp;

	private GameObject			_goVip;
	private UILabel				_lblVip;

	private GameObject			_goFrameViolet;
	private GameObject			_goFrameGreen;

	private UILabel				_lblCount;

	private	ITEM_alltype_icon	_icon;

	/// <summary>
	/// Overlays start hidden here, because the SetUI steps only ever activate them.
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

	public void Initialize(int monthIndex, int dayIndex) {
		// monthIndex is zero-based. An index of 0 looks up month 1.
		int month = monthIndex + 1;
		_monthStampInfo = DataManager.instance.GetMonthStampInfo(month, dayIndex);
		// With no data for that day the cell keeps all overlays hidden and shows no reward.
		if(_monthStampInfo == null) { return; }
		Refresh();
	}

	/// <summary>
	/// Needs a non-null _monthStampInfo, because every step reads it. Calling it again never hides
	/// an overlay that is already shown.
	/// </summary>
	public void Refresh() {
		SetUI_VIP();
		SetUI_FrameViolet();
		SetUI_Stamp();
		SetUI_Reward();
	}

	private void SetUI_VIP() {
		if(_monthStampInfo.vipGrade <= 0) { return; }
		
		_goVip.SetActive(true);
		_lblVip.text = StringManager.Instance().GetSpecialString("s_daily_1", _monthStampInfo.vipGrade);
	}

	private void SetUI_FrameViolet() {
		if(_monthStampInfo.violet_line != 1) { return; }
		
		_goFrameViolet.SetActive(true);
	}

	private void SetUI_Stamp() {
		// With stampCount 3, days whose count is 1 to 3 show the stamp mark.
		if(_monthStampInfo.count <= GameGlobal.Instance().monthStampInfo.stampCount) {
			_goStamp.SetActive(true);
		} else if(_monthStampInfo.count == GameGlobal.Instance().monthStampInfo.stampCount && TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.stampTime)) {
			_goStamp.SetActive(true);
		}

		// Marks the next day to claim. With stampCount 3 and a day passed since stampTime, the day
		// with count 4 gets the green frame.
		if(TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.stampTime) && _monthStampInfo.count == GameGlobal.Instance().monthStampInfo.stampCount + 1) {
			_goFrameGreen.SetActive(true);
		}
	}

	private void SetUI_Reward() {
		_icon.Initialize(_monthStampInfo.rewardItemInfo);

		string rewardValue = string.Empty;
		// JOY rewards use the money format. Cash, paid cash, gold and mystic powder use thousand
		// separators. Any other type uses the item count string.
		if(_monthStampInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY) {
			rewardValue = StringManager.Instance().GetStringFromMoney(_monthStampInfo.rewardItemInfo.reward_iteminfo_value);
		} else {
			switch((Define.ITEM_TYPE)_monthStampInfo.rewardItemInfo.reward_ItemType) {
				case Define.ITEM_TYPE.ITEM_TYPE_CASH:

				case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
				case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
				case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
					rewardValue = StringManager.Instance().GetStringThousandMarking(_monthStampInfo.rewardItemInfo.reward_iteminfo_value);
				break;
				default :
					rewardValue = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)_monthStampInfo.rewardItemInfo.reward_ItemType, _monthStampInfo.rewardItemInfo.reward_iteminfo_value, _monthStampInfo.rewardItemInfo.reward_iteminfoID);
				break;
			}
		}

		_lblCount.text = rewardValue;
	}

	/// <summary>
	/// Turns off the green frame and shows the stamp mark, without re-reading the stamp count.
	/// </summary>
	public void PlayStamp() {
		_goFrameGreen.SetActive(false);
		_goStamp.SetActive(true);
	}
}
