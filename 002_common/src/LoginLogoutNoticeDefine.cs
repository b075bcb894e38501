// 같은 날짜, 더 이상 보지 않기 종류
public enum LOCAL_LOGIN_INFO_TYPE {
	/// <summary>
	/// TODAY is 0, so a default-initialised value reads as TODAY.
	/// </summary>
	TODAY = 0,
	TOMORROW
}




// 부가팝업창 용 enum값
public enum LOADING_TIP_INFO_TYPE
{
	NORMAL	= 0		,
	SEASON_RANK	,
    ASSET_RANK	,
    GUILD_RANK	,
	INTERLEAGUE_NATION	,
	INTERLEAGUE_PLAYER	,
}
