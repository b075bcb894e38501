/*
 * Today-buff banner: Initialize binds the widgets, and SetUI fills them from the
 * TodayBuffEventInfo for GameGlobal.todayBuffEvent. A valid event starts a per-second countdown to
 * todayBuffEventLimitTime and records itself as lastDisplayedBuffEvent. The popup closes after
 * five seconds or on a tap of touch_box.
 */
using UnityEngine;
using System.Collections;
using GodLib;
public class POPUP_common_popup_todaybuff : POPUP_Base
{
	private UITexture _txtrImage;
	private UILabel	_lblSubTitle;
	private UILabel	_lblDesc;
	private UILabel	_lblTime;
	private GameObject _golabel_toll_l;
	private GameObject _golabel_toll_r;

	public POPUP_common_popup_todaybuff()
	{

	}

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
		SetUI();
	}

	private void InitComponent()
	{
		_txtrImage	= util.GetComponent<UITexture>(gameObject,"ico/ico_Texture");
		_lblSubTitle= util.GetComponent<UILabel>(gameObject,"sub_title/sub_title_Label");
		_lblDesc	= util.GetComponent<UILabel>(gameObject,"sub_title/Label");
		_lblTime	= util.GetComponent<UILabel>(gameObject,"time/time_Label");
		_golabel_toll_l	= util.Find(gameObject,"ico/ico_Texture/label_toll_l");
		_golabel_toll_r	= util.Find(gameObject,"ico/ico_Texture/label_toll_r");

		_golabel_toll_l.SetActive(false);
		_golabel_toll_r.SetActive(false);
	}

	private void SetUI()
	{
		Define.DAY_BUFF_EVENT buffEvent = GameGlobal.Instance().todayBuffEvent;
		// The continuous-win event is not shown here: it is logged and the popup closes after 0.1
		// seconds.
		if( buffEvent == Define.DAY_BUFF_EVENT.DAY_BUFF_CONTINUOUS_WIN )
		{
			MLog.LogError("today buff event should not handle continuos win");
			StartCoroutine( CoWaitAndClose(0.1f) );
			return ;
		}

		TodayBuffEventInfo info = DataManager.instance.GetTodayBuffEventInfo(buffEvent);
		// With no info, the method returns before the timers, the buff record and the tap handler
		// are set up.
		if( info == null )
		{
			MLog.LogError("Invalid TodayBuffEvent:" + buffEvent );
			return; 
		}

		if(buffEvent == Define.DAY_BUFF_EVENT.DAY_BUFF_BETTING)
		{
			_golabel_toll_l.SetActive(true);
			_golabel_toll_r.SetActive(true);
		}

		_txtrImage.mainTexture = ResourceManager.Load("Sprite"+info.textureName)as Texture;
		_lblSubTitle.text = StringManager.Instance().GetString(info.titleIndex);
		_lblDesc.text = StringManager.Instance().GetString(info.descIndex);

		// DoTimer is stopped and started by name, so a repeated SetUI leaves a single countdown
		// running.
		StopCoroutine("DoTimer");
		StartCoroutine("DoTimer");
		StartCoroutine( CoWaitAndClose(5.0f) );

		GameGlobal.Instance().lastDisplayedBuffEvent = buffEvent;

		// click evnet
		GameObject board_go = util.Find(gameObject, "touch_box");
		UIEventListener.Get(board_go).onClick = OnButton_btn_close;
	}

	IEnumerator CoWaitAndClose(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	IEnumerator DoTimer( )
	{
		// expiredTime 은 서버로 부터 받아온, 종료 유닉스타임(초단위)
		long expiredTime = GameGlobal.Instance().todayBuffEventLimitTime;
		while(true)
		{
			// Remaining seconds are recomputed from the clock on each pass; e.g. an expiry 90
			// seconds ahead shows 90, then about 89 a second later, and the loop ends after
			// writing a value at or below 0.
			long remainTime = expiredTime - TimeManager.GetCurrntUTCTime();
			_lblTime.text = StringManager.Instance().TimeToStrHMS(remainTime);
			if(remainTime <= 0)
				break;
		
			yield return new WaitForSeconds(1.0f);
		}
	}

	private void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
