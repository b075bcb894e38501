using GodLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using common.def.siege;

class LocalPushController : MonoBehaviour {

	static private LocalPushController s_Instance = null;

	private const int DAILY_PUSH_INDEX = 100;
	private const int PUSH_START_INDEX = 10000;
	private const int PUSH_DAY_COUNT = 5;

	public const int HOTTIME_PUSH_START_INDEX = 20000;
	public const int HOTTIME_PUSH_COUNT = 3;
	private static int MAX_HOTTIME
	{
		get
		{
			return 5 * HOTTIME_PUSH_COUNT;
		}
	}
	public const int HOTTIME_DAY_COUNT = 5;

	public const int TIMEBOX_PUSH_START_INDEX = 30000;
	public const int TOURNAMENT_PUSH_INDEX = 40000;
	public const int STAMP_PUSH_INDEX = 50000;
	public const int SIEGE_PUSH_INDEX = 60000;

	public enum TYPE
	{
		ALL = 0,
		COMMON = 1,
		HOTTIME = 2,
		TIMEBOX = 3,
		TIME_NEWBIE_STAMP = 4,
		TIME_COMBACK_STAMP = 5,
		TIME_NORMAL_STAMP = 6,
		SIEGE = 7,
	}



	public static LocalPushController instance
	{
		get
		{
			if( !s_Instance )
			{
				s_Instance = ( FindObjectOfType( typeof( LocalPushController ) ) as LocalPushController );
				if( !s_Instance )
				{
					GameObject _gameObject = new GameObject();
					_gameObject.name = "LocalPushController";
					s_Instance = _gameObject.AddComponent( typeof( LocalPushController ) ) as LocalPushController;
					DontDestroyOnLoad(s_Instance);
				}
			}

			return s_Instance;
		}
	}

	void Awake()
	{
		GameObject GO = GameObject.Find("PlatformControllerBase");
		if(GO == null)
		{
			GO = new GameObject("PlatformControllerBase");
			DontDestroyOnLoad(GO);
		}

		GO.transform.localPosition = Vector3.zero;
		GO.transform.localScale = Vector3.one;
		GO.transform.localRotation = Quaternion.identity;

		this.transform.parent = GO.transform;
	}

	private struct LocalPushInfo
	{
		public int _push_id;
		public int _push_year;
		public int _push_month;
		public int _push_day;
		public int _push_hour;
		public int _push_minute;
	}

	private static void GenerateLocalPushIDList(int day_count, ref List<LocalPushInfo> local_push_id_list)
	{
		DateTime t = DateTime.Now;
		string _lpid = "";
		LocalPushInfo _push_info;


		for (int i = 0; i < day_count; ++i)
		{
			if (t.DayOfWeek == System.DayOfWeek.Thursday)
			{
				t = t.AddDays(1);
				continue; 
			}

			_lpid = string.Format("1{0}12", t.ToString("MMdd"));
			_push_info = new LocalPushInfo();
			_push_info._push_id		= System.Convert.ToInt32(_lpid);
			_push_info._push_year	= t.Year;
			_push_info._push_month	= t.Month;
			_push_info._push_day	= t.Day;
			_push_info._push_hour	= 12;
			_push_info._push_minute	= 33;

			local_push_id_list.Add(_push_info);
			t = t.AddDays(1);
		}
	}

	// 공용 푸시 ON
	// 알림 order가 중요하
	public static void SetPushOnCommon()
	{
#if !SERVERVERSION_R //리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
#endif
		// 설정에서 통제
		if(DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_STATE) == UIDefine.VALUE_ON)
			return;

		// 공용 설정 확인
		if(IsUsePushCommon() == false)
			return;

		try
		{

			int curDay = 0;
			DateTime NOW = System.DateTime.Now;

			// 제일 처음 실행인지, 하루 지났는지
			if(PlayerPrefs.HasKey("LOCAL_PUSH"))
				curDay = PlayerPrefs.GetInt("LOCAL_PUSH");

			if(NOW.DayOfYear != curDay)
			{
				// 오늘 등록했음 표시
				PlayerPrefs.SetInt("LOCAL_PUSH", NOW.DayOfYear);

				// 푸시 아이디 생성
				List<LocalPushInfo> local_push_id_list = new List<LocalPushInfo>();
				GenerateLocalPushIDList(PUSH_DAY_COUNT, ref local_push_id_list);


				int push_count = 0;
				string title = StringManager.Instance().GetString("push_title");
				for (int i = 0; i < local_push_id_list.Count; ++i)
				{
					LocalPushInfo info = local_push_id_list[i];

					bool push_state = false;
					if (	NOW.Year	< info._push_year
						||	NOW.Year	== info._push_year	&& NOW.Month < info._push_month
						||	NOW.Year	== info._push_year	&& NOW.Month == info._push_month	&& NOW.Day < info._push_day)
					{
						push_state = true;
					}
					else if (NOW.Hour < info._push_hour) push_state = true;
					else if (NOW.Hour == info._push_hour && NOW.Minute < info._push_minute) push_state = true;

					if (push_state)
					{
						string text_tag = string.Format("push_desc_{0}_{1}_1", info._push_month, info._push_day);

						if (info._push_hour == 18)
						{
							text_tag = string.Format("push_desc_{0}_{1}_2", info._push_month, info._push_day);
						}

						string desc = StringManager.Instance().GetString(text_tag);
						LocalPush(PUSH_START_INDEX + push_count, title, desc
							, info._push_year, info._push_month, info._push_day, info._push_hour, info._push_minute);
						push_count++;
					}
				}

				PlayerPrefs.SetInt("LOCAL_PUSH_COUNT", push_count);
				MLog.Log("[SetLPStart] LOCAL_PUSH_COUNT: " + push_count);

				// 리스트 클리어;
				local_push_id_list = null;
			}

			// 매일 충전이 가능하지 않은상태면 알림
			long time =GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime();
			bool bResetTime = (time == 0);
			if(!bResetTime)
			{
				int resetTimeMinute = (int)(time/60);

				// 분으로 시간 설정
				if(resetTimeMinute > 60)
				{
					instance.SetLocalPush_AddMinute(DAILY_PUSH_INDEX,StringManager.Instance().GetString("push_title"),
						StringManager.Instance().GetString("push_daily_reward"),resetTimeMinute);					
				}
			}
		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}
	}
		
    // 공용 푸시 ON
    // 알림 order가 중요하
	public static void SetPushOnTimeBox()
	{
#if !SERVERVERSION_R //리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
#endif
		// 공용 설정 확인
		if(IsUseTimeBoxPush() == false)
			return;

		if(GameGlobal.Instance().Inventory._userEquipTimeBox == null)
		{
			return;
		}

		// 설정에서 통제
		if(DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_TIMEBOX) == UIDefine.VALUE_ON)
			return;

		try
		{
			for (int i = 0; i < 3 ; ++i)
			{
				TIMEBOX_OPENSLOT_INFO info = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];
				if (info.itemInfoID <= 0)
					continue;

				long currentTime = TimeManager.ToUTCTime(DateTime.UtcNow);
				long gapSeconds = info.openTime - currentTime;

				if(gapSeconds > 0)
				{
					// UTC로 변경
					LocalPushUTC(TIMEBOX_PUSH_START_INDEX + i, StringManager.Instance().GetString("Time_Capsule_Push1"),
						StringManager.Instance().GetString("Time_Capsule_Push1"),info.openTime);
				}
			}

		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}
	}

	// 핫타임 푸시 ON
	public static void SetPushOnHotTime()
	{
#if !SERVERVERSION_R //리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
#endif
		// 설정에서 통제
		if(DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_HOTTIME) == UIDefine.VALUE_ON)
			return;

		try
		{
			long todayStart = TimeManager.NowDayTime();
			List<HOTTIME_SETTING> hottimeList = MakeHotTimeList();

			int pushIndex = 0;
			for(int i = 0 ; i < hottimeList.Count; i++)
			{
				int slotIndex = i % HOTTIME_PUSH_COUNT;

				// 핫타임의 슬롯별 On/Off 검사
				bool isOn = IsUseHotTimePush(slotIndex);

				if(false == isOn)
				{
					continue;
				}

				if(hottimeList[i].startHour < 0 || hottimeList[i].endHour < 0)
				{
					continue;
				}

				int dateIndex = i / HOTTIME_PUSH_COUNT;
				long startDate = todayStart + dateIndex * TimeManager.DAY_SEC;
				long startTime = startDate + hottimeList[i].startHour * TimeManager.HOUR_SEC;

				LocalPushUTC(HOTTIME_PUSH_START_INDEX + pushIndex, StringManager.Instance().GetString("s2815")
							, StringManager.Instance().GetString(hottimeList[i].stringIndex), startTime
				);

				pushIndex++;
			}
		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}
	}

	public static void SetPushOnSiege()
	{
#if !SERVERVERSION_R //리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
#endif
		if(IsUsePushCommon() == false)
			return;
		try
		{
			SiegeManager Manager = SiegeManager.instance;

			if(Manager._curOfficeData == null)
				return;
            if (Manager._curOfficeData._myBidInfo.bid_count == 0)
                return;

			long time = Manager._curOfficeData.GetTime(siege_state.auction_result_open);

			DateTime t = TimeManager.ToLocalTime(time);

			MLog.Log(t.Year + "/" + t.Month+ "/" + t.Day+ "/" + t.Hour+ "/" + t.Minute + "/" + t.Second);

			LocalPushUTC(SIEGE_PUSH_INDEX, StringManager.Instance().GetString("siege_auction_push_1"),
				StringManager.Instance().GetString("siege_auction_push_2"), time);
		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}

	}

	public static void SetPushOnTournament()
	{
#if !SERVERVERSION_R //리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
#endif
		// 설정에서 통제
		if(DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_TOURNAMENT) == UIDefine.VALUE_ON)
			return;

		try
		{
			TOURNAMENT_INFO tourInfo = GameGlobal.Instance().tournamentInfo;

			if (tourInfo.info == null || tourInfo._tournamentPlayInfo == null)
            {
                return;
            }

			int stage = tourInfo.stage;
			int next_stage_index = tourInfo.stageIndex;

			if ((tourInfo.state == Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT || tourInfo.state == Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT)
			    && tourInfo._tournamentPlayInfo.stage == stage
			    && -1 < tourInfo._tournamentPlayInfo.tindex
			    && TimeManager.GetCurrntUTCTime() < tourInfo.info.timestampForStageBegin[next_stage_index]
			    && IsUsePushCommon() )
			{
				if (!PlayerPrefs.HasKey(PlayerPrefsKey.TOURNAMENT_PUSH(tourInfo.info.tournamentID))
				    && PlayerPrefs.GetInt(PlayerPrefsKey.TOURNAMENT_PUSH(tourInfo.info.tournamentID)) < stage)
				{
					CancelLocalPushAnd(TOURNAMENT_PUSH_INDEX);
				}

				DateTime dtLocal = TimeManager.ToLocalTime(tourInfo.info.timestampForStageBegin[next_stage_index]);
				MLog.Log(dtLocal.Year + "/" + dtLocal.Month+ "/" + dtLocal.Day+ "/" + dtLocal.Hour+ "/" + dtLocal.Minute + "/" + dtLocal.Second);

				LocalPushUTC(TOURNAMENT_PUSH_INDEX, StringManager.Instance().GetString("tournament_push_1"),
					StringManager.Instance().GetString("tournament_push_2"),tourInfo.info.timestampForStageBegin[next_stage_index]);

				PlayerPrefs.SetInt(PlayerPrefsKey.TOURNAMENT_PUSH(tourInfo.info.tournamentID), stage);
			}
		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}
	}

	// 타임스탬프 푸시
	public static void SetPushTimeStamp(TYPE type, int stampCount)
	{

		#if !SERVERVERSION_R//리뷰 버전 푸시 미출력
		if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW &&
			BuildSetting._isQA == false)
			return;
		#endif					
		// 설정에서 통제
		if(DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_TIMESTAMP) == UIDefine.VALUE_ON)
			return;
					
		try
		{			
			int pushIndex = STAMP_PUSH_INDEX + (int)type;

			// 기존에 등록된 푸시 취소
			CancelLocalPushAnd(pushIndex);

			// 공용 설정 확인
			if(IsUsePushCommon() == false)
				return;

			int setStampCount = stampCount + 1;
			
			long timeLimitTime = 0;
			long startTime = 0;
			TIME_STAMP_COMMON_INFO resultInfo = null;

			switch(type)
			{
				case TYPE.TIME_NEWBIE_STAMP:
				{
					startTime = GameGlobal.Instance().monthStampInfo.newbeStampTime;
					timeLimitTime = GameGlobal.Instance().monthStampInfo.newbeStampLimittime;
					resultInfo = DataManager.instance.GetNewbeTimeStampInfo(setStampCount);					
				}
				break;
					
				case TYPE.TIME_COMBACK_STAMP:
				{
					startTime = GameGlobal.Instance().monthStampInfo.comebackuserStampTime;
					timeLimitTime = GameGlobal.Instance().monthStampInfo.comebackuserStampLimittime;
					resultInfo = DataManager.instance.GetComebackTimeStampInfo(setStampCount);									
				}
				break;
					
				case TYPE.TIME_NORMAL_STAMP:
				{
					startTime = GameGlobal.Instance().monthStampInfo.normalStampTime;
					timeLimitTime = GameGlobal.Instance().monthStampInfo.normalStampLimitTime;
					resultInfo = DataManager.instance.GetNormalTimeStampInfo(setStampCount);
				}
				break;
			}

			if(null != resultInfo)
			{
				long nowTime = TimeManager.GetCurrntUTCTime();
				long pushTime = startTime + resultInfo.delaySec;//타임 스탬프
				
				
				//타임스탬프 종료 시간이 있는 상품이고 넘어갔삼, 판매기간 여부
				bool isTimeLimit = true;			
				if(timeLimitTime > -1 && pushTime >= timeLimitTime)
				{
					isTimeLimit = false;
				}
				
				if(nowTime < pushTime && isTimeLimit)
				{
					//서버시간이 보정시간 지나고 판매기간이 살아있다.
					string title = StringManager.Instance().GetString("push_title");
					string desc = StringManager.Instance().GetString(resultInfo.localPushIndex);
					
					MLog.Log("[SetPushTimeStamp] pushTitle: " + title + " desc: " + desc + " tiem: " + TimeManager.ToLocalTime(pushTime));
					LocalPushUTC(pushIndex, title, desc, pushTime);
				}
			}
		}
		catch(Exception e)
		{
			MLog.LogError(e.ToString());
		}
	}

	// 전체 푸시 Off
	public static void SetPushOff(TYPE type)
	{
		CancelLocalPushiOS();

		if(PlayerPrefs.HasKey("LOCAL_PUSH_COUNT"))
		{
			int push_count	=PlayerPrefs.GetInt("LOCAL_PUSH_COUNT");
			for(int i = 0 ; i < push_count ; ++i)
				CancelLocalPushAnd(PUSH_START_INDEX + i);

			PlayerPrefs.DeleteKey("LOCAL_PUSH_COUNT");
		}

		PlayerPrefs.DeleteKey("LOCAL_PUSH");
		CancelLocalPushAnd(DAILY_PUSH_INDEX);

		for(int i=0; i<3; ++i)
		{
			CancelLocalPushAnd(TIMEBOX_PUSH_START_INDEX + i);
		}

		for(int i=0; i<MAX_HOTTIME; ++i)
		{
			CancelLocalPushAnd(HOTTIME_PUSH_START_INDEX + i);
		}

		CancelLocalPushAnd(TOURNAMENT_PUSH_INDEX);
		CancelLocalPushAnd(STAMP_PUSH_INDEX);
		// The stamp pushes are not set again below, so only turning the common pushes off cancels them.
		if(type == TYPE.COMMON)
		{
			CancelLocalPushAnd(STAMP_PUSH_INDEX + (int)TYPE.TIME_NEWBIE_STAMP);
			CancelLocalPushAnd(STAMP_PUSH_INDEX + (int)TYPE.TIME_COMBACK_STAMP);
			CancelLocalPushAnd(STAMP_PUSH_INDEX + (int)TYPE.TIME_NORMAL_STAMP);
		}
		CancelLocalPushAnd(SIEGE_PUSH_INDEX);

		if(type != TYPE.COMMON)
		{
			SetPushOnCommon();
			SetPushOnTournament();
		}

		if(type != TYPE.TIMEBOX )
			SetPushOnTimeBox();

		if(type != TYPE.HOTTIME)
			SetPushOnHotTime();

		if (type != TYPE.SIEGE)
			SetPushOnSiege();
	}

	public void SetLocalPush_AddMinute(int id, string title, string message, int minute)
	{
		DateTime NOW = System.DateTime.Now.AddMinutes(minute);
		LocalPush(id, title, message, NOW.Year, NOW.Month, NOW.Day, NOW.Hour, NOW.Minute);
	}

	public void SetLocalPush_AddDay(int id, string title, string message, int day)
	{
		System.DateTime NOW = System.DateTime.Now.AddDays(day);
		LocalPush(id, title, message, NOW.Year, NOW.Month, NOW.Day, NOW.Hour, NOW.Minute);
	}

	private static string fullClassName = "com.welmeza.god.UnityNotificationManager";

	public static void LocalPush(int id, string title, string message, int year, int month, int day, int hour, int minute)
	{
		// Android
		if(UIDefine.VALUE_ON == DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_STATE))
			return;

		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if(jc != null)
			jc.CallStatic("LocalPush", id, title, title, message, year, month, day, hour, minute);
	}

	public static void LocalPushUTC(int id, string title, string message, long utcTime)
	{
		long currentTime = TimeManager.ToUTCTime(DateTime.UtcNow);



		if(currentTime+65  > utcTime)
		{
			// 이미 지난 시간이라면 퍼미션이 실패해서 DEAD. 그래서 레디로 바꾸는 방법을 찾느니 푸시를 넣지 않음.
			return;
		}


		DateTime date = TimeManager.ToLocalTime(utcTime);

		util.Unused(date);

		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if(jc != null)
			jc.CallStatic("LocalPush", id, title, title, message, date.Year, date.Month, date.Day, date.Hour, date.Minute);
	}

	public static void LocalPushDay(int id, string title, string message, int year, int month, int day, int hour, int minute)
	{
		// Android
		if(UIDefine.VALUE_ON == DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LOCAL_PUSH_STATE))
			return;

		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if(jc != null)
			jc.CallStatic("LocalPushDAY", id, title, title, message, year, month, day, hour, minute);
	}

	public static void CancelLocalPushAnd(int id)
	{
		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if(jc != null)
			jc.CallStatic("CancelNotification", id);
	}

	public static void CancelLocalPushiOS()
	{
	}

	// 핫타임별 설정 확인 
	// slotIndex  0 ~ HOTTIME_PUSH_COUNT - 1
	public static bool IsUseHotTimePush(int slotIndex)
	{
		return PlayerPrefs.GetInt(PlayerPrefsKey.HOTTIME(slotIndex) , 0) == UIDefine.VALUE_ON;
	}
		
	public static bool IsUseTimeBoxPush()
	{		
		return PlayerPrefs.GetInt("PushSetTimeBox", 1) == UIDefine.VALUE_ON;
	}
	
	public static bool IsUsePushCommon()
	{
		return PlayerPrefs.GetInt("PushSet", 1) == UIDefine.VALUE_ON;
	}

	// 핫타임 시간 리스트
	public static List<HOTTIME_SETTING> MakeHotTimeList()
	{
		List<HOTTIME_SETTING> hottimeList = DataManager.instance._hottime_Setting_list;
		return hottimeList;
	}
 

}
