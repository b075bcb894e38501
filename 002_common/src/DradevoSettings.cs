/*
 * Holds static configuration values: CLIENT_SECRET, a game code, server info, log level and a
 * fixed market type. BranchServerURL picks one of three branch server addresses by
 * eDRADEVO_BRANCH_SERVER_TYPE, a public static field that starts at LIVE and can be reassigned
 * before the URL is read.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class DradevoSettings {
	public static readonly string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
	public static readonly int	 GAME_CODE		= 0;
	public static ServerInfo SERVER_INFO = ServerInfo.LIVE;
	public static LogLevel LOG_LEVEL = LogLevel.WARN;

	public enum DRADEVO_BRANCH_SERVER_TYPE
	{
		QA = 0,
		REVIEW,
		LIVE,
	}
	
	public static DRADEVO_BRANCH_SERVER_TYPE eDRADEVO_BRANCH_SERVER_TYPE = DRADEVO_BRANCH_SERVER_TYPE.LIVE;

	
	private static string sQABranchServer = "http://203.0.113.10/gbranch/branch/getzone";
	private static string sRevBranchServer = "https://gbranchrev.gameplatform.example/branch/getzone";
	private static string sLiveBrnachServer = "https://gbranch.gameplatform.example/branch/getzone";
	public static Market MARKET_TYPE
	{
		get
		{
			return Market.CIA;
		}
	}
	
	public static string BranchServerURL
	{
		get
		{
			// An enum value outside QA, REVIEW and LIVE, such as one cast from an int, falls
			// through to the QA address at the end.
			if(eDRADEVO_BRANCH_SERVER_TYPE == DRADEVO_BRANCH_SERVER_TYPE.QA)
			{
				return sQABranchServer;
			}
			else if(eDRADEVO_BRANCH_SERVER_TYPE == DRADEVO_BRANCH_SERVER_TYPE.REVIEW)
			{
				return sRevBranchServer;
			}
			else if(eDRADEVO_BRANCH_SERVER_TYPE == DRADEVO_BRANCH_SERVER_TYPE.LIVE)
			{
				return sLiveBrnachServer;
			}
			
			return sQABranchServer;
		}
	}
}
