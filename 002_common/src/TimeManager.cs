using System;
using System.Linq;
using UnityEngine;
using GodLib;

/// <summary>
/// 시간을 관리하는 컨테이너. 서버에게 시간 받은 시간을 기준으로 현재 시간을 계산.
/// </summary>
public static class TimeManager
{
	public static readonly long MIN_SEC = 60;
	public static readonly long HOUR_SEC = MIN_SEC*60;
	public static readonly long DAY_SEC = HOUR_SEC*24;
	
    private static long _UTCStandard = 0;
    public static float _realTimeSinceStartUp = 0f;

    public static long runTime
    {
		// Whole seconds since SetUTCStandard, counted on the real-time clock, so a change to the
		// device clock doesn't move the result.
		get { return (long)(Time.realtimeSinceStartup - _realTimeSinceStartUp); }
	}
    
    public static void SetUTCStandard(long std)
    {
		_UTCStandard = std;
		_realTimeSinceStartUp = Time.realtimeSinceStartup;
	}

	//UTC Time(1970년부터 초단위)를 리턴.
	public static long GetCurrntUTCTime()
	{
		// Server UTC seconds plus elapsed run time; this is 0-based until SetUTCStandard is
		// called.
		return _UTCStandard+runTime;	
	}

	/// <summary>
    /// 서버로부터 받은 UTCime을 현재 로컬 시간으로 변환
    /// </summary>
    public static DateTime ToLocalTime(long utcTime)
    {
		// The local offset is taken from the current moment, so times on the other side of a
		// daylight-saving change are off by that shift.
		TimeSpan time = DateTime.Now - DateTime.UtcNow;

		long convertTime = utcTime + (long)time.TotalSeconds;
		return ToCSharpTime(convertTime);
	}
	
	/// <summary>
    /// 받은 Date를 UTCime으로 변환
    /// </summary>
	public static long ToUTCTime(DateTime date)
    {
		DateTime standard = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return Convert.ToInt64( (date - standard).TotalSeconds );
	}
	
	/// <summary>
	/// 받은 Date를 UTCime으로 변환
	/// </summary>
	public static long ToUTCTime(string date_str)
	{
		DateTime dt_date = DateTime.Parse(date_str);
		// The parsed fields are used again as UTC, whatever zone was in the string.
		DateTime date = new DateTime(dt_date.Year,dt_date.Month,dt_date.Day,dt_date.Hour,dt_date.Minute,dt_date.Second,System.DateTimeKind.Utc);

		DateTime standard = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return Convert.ToInt64( (date - standard).TotalSeconds );
	}
	
	
	/// <summary>
    /// 현재 시간만을 기준으로, 로컬 시간대와 UTC표준시간대의 차이를 분 단위로 반환. 양수는 로컬이 UTC보다 앞서 있음을 나타냄.
    /// </summary>
	public static int GetLocalDateDiffMinutesUTC()
	{
		DateTime dtUTC = System.DateTime.UtcNow;
		DateTime dtNow = System.DateTime.Now;
		TimeSpan tsGapTime = dtNow - dtUTC;
		// Only Hours and Minutes are used. For example, +5:30 gives 330; the day part of the span
		// is dropped.
		int diffHours = tsGapTime.Hours; // 뺄셈의 결과로 나온 TimeSpan의 Hours
		int diffMinuts	= tsGapTime.Minutes; // 뺄셈의 결과로 나온 TimeSpan의 Minutes
		return diffHours*60 + diffMinuts;
	}
	
	/// <summary>
    /// 날짜가 바뀌었는지 여부를 판단.
	/// 파라미터 checkTime에는 UTCTime을 넘겨야한다.
    /// </summary>
    public static bool IsDayPassed(long checkTime, long fromTime = -1)
    {
		// A time of 0 means never recorded and always counts as a new day.
		if(checkTime == 0)
		{
			return true;	
		}
		
		DateTime dtNow;
		if( fromTime == -1 )
			dtNow = ToCSharpTime( GetCurrntUTCTime() );
		else
			dtNow = ToCSharpTime( fromTime );
		
		DateTime dtEncodedTime = ToCSharpTime( checkTime );
		
		if( dtNow.Year > dtEncodedTime.Year )
			return true;
		if( dtNow.Year == dtEncodedTime.Year  && dtNow.Month > dtEncodedTime.Month )
			return true;
		if( dtNow.Year == dtEncodedTime.Year && dtNow.Month == dtEncodedTime.Month && dtNow.Day > dtEncodedTime.Day )
			return true;

		return false;
	}
	
	public static int NowYear()
	{
		return ToCSharpTime( GetCurrntUTCTime() ).Year;
	}
	
	public static int NowMonth()
	{
		return ToCSharpTime( GetCurrntUTCTime() ).Month;
	}
	
	
	// UTCtime을 UTC 표준시간대 DateTime으로 변환
	public static DateTime ToCSharpTime(long unixTime)
	{
		DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return utcTime.AddSeconds(Convert.ToDouble(unixTime));
	}
	

	/// <summary>
	/// 오늘 00시기준 UTC타임 리턴
	/// </summary>
	public static long NowDayTime()
	{
		DateTime nowDate = ToCSharpTime( GetCurrntUTCTime() );
		DateTime newDate = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day);
		long newTime = ToUTCTime(newDate);
		return newTime;
	}

	/// <summary>
	/// 이달의 마지막 시간
	/// </summary>
	public static long EndOfThisMonthTime()
	{
		// 이번 달이 몇일까지 잇는지 확인
		DateTime nowDate = ToCSharpTime( GetCurrntUTCTime() );
		int lastDay = DateTime.DaysInMonth (nowDate.Year, nowDate.Month);
		DateTime lastDate = new DateTime(nowDate.Year, nowDate.Month, lastDay);
		// The first moment of the last day plus 86399 s gives 23:59:59 on that day.
		lastDate = lastDate.AddSeconds(DAY_SEC-1); //해당일의 23:59:59(1하루는 86400초)
		return ToUTCTime( lastDate );
	}


	public static DayOfWeek ToDayOfWeek(long time)
	{
		return ToCSharpTime( time ).DayOfWeek;
	}
	
	public static DayOfWeek NowDayOfWeek()
	{
		return ToCSharpTime( GetCurrntUTCTime() ).DayOfWeek;
	}
	
	/// <summary>
	/// 현재 시간 기준으로 가장 가까운 시간(hour시) 타임을 리턴
	/// ex) 5/21 20:00 기준, 0시를 넣으면 5/22 0:00 UTCTime이 리턴
	/// </summary>
	public static long ClosestHourTime(long from, int hour)
	{
		DateTime nowDate = ToCSharpTime(GetCurrntUTCTime());
		DateTime hourDate = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day);
		hourDate = hourDate.AddHours(hour);
		if(nowDate > hourDate)
		{
			hourDate = hourDate.AddDays(1);
		}
		long newTime = ToUTCTime(hourDate);
		return newTime;
	}
}
