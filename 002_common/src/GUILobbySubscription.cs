/*
 * Drives the lobby subscription badge and its info popup from how much subscription time remains.
 * Initialize wires the widgets only once. Refresh compares subscriptionInfo.expiretime_1 with the
 * current UTC time to choose the on or off icon. Each icon opens the popup in its own mode: buy
 * button and description, or remaining time. The popup starts hidden and is closed by its
 * lock-back or the back button.
 */
using UnityEngine;
using GodLib;

public class GUILobbySubscription : MonoBehaviour 
{
	bool			_initialized					= false;
	Comp			_c								= default(Comp);
	
	private struct Comp
	{
		// 정기회원.
		public MojitoLocalize		_mllActive;
		public GameObject			_goBtnInActive;
		public GameObject			_goBtnActive;

		// 팝업 정보.
		public GameObject			_goPopupInfo;
		public MojitoLocalize		_mllDesc;
		public GameObject			_goBtnBuy;

		// 정기회원 + 기간제.
		public GameObject			_goRemainTime;
		public MojitoLocalize		_mllRemainTime;
	}
	
	void			InitComponent()
	{
		_c._goBtnInActive				= util.Find(gameObject, "ico_off");
		_c._goBtnActive					= util.Find(gameObject, "ico_on");
		_c._mllActive					= util.GetComponent<MojitoLocalize>(_c._goBtnActive, "label");

		_c._goPopupInfo					= util.Find(gameObject, "popupInfo");
		_c._mllDesc						= util.GetComponent<MojitoLocalize>(_c._goPopupInfo, "pivot/Label");
		_c._goBtnBuy					= util.Find(_c._goPopupInfo, "pivot/off_btn_buy");

		_c._goRemainTime				= util.Find(_c._goPopupInfo, "pivot/on_d-day");
		_c._mllRemainTime				= util.GetComponent<MojitoLocalize>(_c._goRemainTime, "title_label");

		// The lock-back is added to the popup before it is hidden, and its click handler below
		// closes the popup.
		GameObject lockBack				= util.AddLockBack(_c._goPopupInfo);
		_c._goPopupInfo.SetActive(false);

		UIEventListener.Get(_c._goBtnInActive).onClick						= OnButton_btn_inactive;
		UIEventListener.Get(_c._goBtnActive).onClick						= OnButton_btn_active;

		UIEventListener.Get(util.Find(gameObject, "popupInfo/pivot/btn_restore")).onClick	= OnButton_btn_restore;

		UIEventListener.Get(lockBack).onClick								= OnButton_btn_close;
		// The close handler is registered by its method name as a string, so renaming
		// OnButton_btn_close breaks back-button closing.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}
	
	
	public void		Initialize()
	{
		// This guard keeps the click handlers and back-button event from being registered twice.
		if(_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}
	}

	public void		Refresh()
	{
		long curTime		= TimeManager.GetCurrntUTCTime();
		long remainTime		= GameGlobal.Instance().subscriptionInfo.expiretime_1 - curTime;
		// Time is active only when remaining time is above zero. For example, an expiry of 1000
		// and a current time of 400 leave 600, which shows the on icon. At zero or below, the off
		// icon shows and the label keeps its old text.
		bool active			= (remainTime > 0);
		
		// 정기회원.
		_c._goBtnActive.SetActive(active);
		_c._goBtnInActive.SetActive(!active);

		if(active)
		{
			string lbl		= StringManager.Instance().TimeToStrDay(remainTime);
			_c._mllActive.Set(lbl);
		}
	}


	private void	OnButton_btn_inactive(GameObject go)
	{
		_c._goPopupInfo.SetActive(true);

		_c._goBtnBuy.SetActive(true);
		_c._goRemainTime.SetActive(false);

		// The description comes from subscription entry 1. If that entry is missing, the popup
		// stays open with the buy button and its previous description.
		SUBSCRIPTION_INFO subscriptionInfo	= DataManager.instance.GetSubscriptionInfo(1);
		if(subscriptionInfo == null)
		{
			return;
		}

		_c._mllDesc.Set(subscriptionInfo.abilityValue);
	}

	private void	OnButton_btn_active(GameObject go)
	{
		_c._goPopupInfo.SetActive(true);

		_c._goBtnBuy.SetActive(false);
		_c._goRemainTime.SetActive(true);
		
		long curTime		= TimeManager.GetCurrntUTCTime();
		// Remaining time is computed again at click time rather than reused from Refresh, and it
		// uses the day-or-hour-minute formatter.
		long remainTime		= GameGlobal.Instance().subscriptionInfo.expiretime_1 - curTime;

		string lbl			= StringManager.Instance().TimeToStrDayOrHourMin(remainTime);
		_c._mllRemainTime.Set(lbl);
	}

	private void	OnButton_btn_restore(GameObject go)
	{
	}

	private void	OnButton_btn_close(GameObject go)
	{
		_c._goPopupInfo.SetActive(false);
	}

}
