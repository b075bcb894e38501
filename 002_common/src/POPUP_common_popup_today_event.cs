/*
 * Weekly sale popup with seven day boxes, each holding an on tab for the current day and an off
 * tab. Awake binds the boxes to children 01 to 07, and InitComponent fills them from DataManager's
 * weekly sale map and turns on the box whose day equals today. Update rewrites every box's
 * remaining-time text each frame against the next midnight.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class POPUP_common_popup_today_event : POPUP_Base
{
	/// <summary>
	/// Indexes the two-element tab arrays in TodayEventBox; COUNT bounds the fill loop.
	/// </summary>
	private enum TAB : int
	{ 
		ON = 0,
		OFF = 1,
		COUNT = 2
	}

	private class Component
	{
		public TodayEventBox[] _todayEventBox = new TodayEventBox[7];
	}

	private class TodayEventBox
	{
		private UILabel   _lblRemainTime;

		private GameObject[] _goTab = new GameObject[2];
		private UILabel[]    _lblDescription = new UILabel[2];
		private UITexture[]  _texItem = new UITexture[2];
		
		public void BindUI(GameObject box)
		{
			_goTab[ 0 ] = util.Find(box, "on");
			_goTab[ 1 ] = util.Find(box, "off");
			
			_lblDescription[ 0 ] = util.GetComponent<UILabel>(_goTab[0] ,"label_desc");
			_lblDescription[ 1 ] = util.GetComponent<UILabel>(_goTab[1], "label_desc");

			_texItem[ 0 ] =  util.GetComponent<UITexture>(_goTab[0] ,"Texture");
			_texItem[ 1 ] = util.GetComponent<UITexture>(_goTab[1] ,"Texture");
			
			// Only the on tab has a time label, so the remaining time shows only on today's box.
			_lblRemainTime = util.GetComponent<UILabel>(_goTab[0] ,"label_time");
		}
		
		public void SetBox(WeeklySaleDisplayInfo info, bool on)
		{
			const bool IS_ON = true;
			
			for( int i = 0 ; i < (int)TAB.COUNT ; i++)
			{
				_lblDescription[i].text = StringManager.Instance().GetString(info.stringIndex);

				// An empty imageName leaves the textures as they were.
				if( !string.IsNullOrEmpty(info.imageName) )
				{
					UtilForNGUI.SetTexture2(_texItem[i], string.Format("Sprite{0}", info.imageName));
				}
			}
			
			_goTab[0].SetActive(on == IS_ON);
			_goTab[1].SetActive(on != IS_ON);
		}
		
		public void SetRemainTime(string remainTime)
		{
			_lblRemainTime.text = remainTime;
		}
	}

	const int BOX_COUNT = 7;
	private  long _todayMidnight; //다음날 0시
	private  long _currentTime;
	
	private Component _c = new Component();



	public POPUP_common_popup_today_event()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		for(int i = 0 ; i < BOX_COUNT; i++)
		{
			_c._todayEventBox[i] = new TodayEventBox();

			// i + 1 written after a 0 gives child names 01 to 07, e.g. i = 6 finds 07.
			_c._todayEventBox[i].BindUI(util.Find(gameObject, string.Format("0{0}", i + 1)));
		}
	}

	void Update()
	{

		_currentTime = TimeManager.GetCurrntUTCTime();
		// Once the stored midnight has passed, it moves to NowDayTime plus DAY_SEC, so the
		// countdown keeps going after a day change.
		if(_todayMidnight - _currentTime < 0 )
		{
			_todayMidnight = TimeManager.NowDayTime() + TimeManager.DAY_SEC;
		}

		for(int i = 0 ; i < BOX_COUNT; i++)
		{
			string remainTime = StringManager.Instance().TimeToStr(_todayMidnight - _currentTime);
			string promotionRemainTime = StringManager.Instance().GetSpecialString("PROMOTION_REMAIN_TIME", remainTime);
			_c._todayEventBox[i].SetRemainTime(promotionRemainTime);
		}
	}

	private void InitComponent()
	{
		var now = TimeManager.NowDayOfWeek();
		int currentEventWeek = (int)now;

		Dictionary<int,WeeklySaleDisplayInfo>.Enumerator enumerator = DataManager.instance._weeklySaleDisplayInfoMap.GetEnumerator();
		while(enumerator.MoveNext())
		{
			WeeklySaleDisplayInfo info = enumerator.Current.Value;
			// info.day is used as the box index and must lie in 0 to 6.
			_c._todayEventBox[info.day].SetBox(info, info.day == currentEventWeek);
		}

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	private void OnButton_btn_close(GameObject btn_obj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		// Set after InitComponent to NowDayTime plus 86400 seconds; Update rolls it forward with
		// DAY_SEC.
		_todayMidnight = TimeManager.NowDayTime() + 86400L;
	}
}
