using System.Collections.Generic;

/// <summary>
/// The league tournament as the client knows it: the server's league packets, and the day's
/// schedule row (timeInfo) from which state and stage are read. Stage index 0 is the final and
/// higher indices are earlier rounds, as in TOURNAMENT_INFO.
/// </summary>
public class LEAGUE_TOURNAMENT_INFO
{
	public P_GC_LEAGUE_TOURNAMENT_INFO info;
	public LEAGUE_TOURNAMENT_TIME_INFO timeInfo;
	public P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO _tournamentPlayInfo;
	public P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO matchTableInfo;
	public P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP matchTableInGroup;
	public P_GC_LEAGUE_TOURNAMENT_WINNER winner;
	public P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO _rankLadderInfo;
	public Define.TOURNAMENT_MATCH_RESULT _tournametResult;
	public bool _isIngameFinish = false;
	public bool IsImmediatelyMatchUpdate = false;
	public bool _isRefreshRankLadderList = false;
	public long observerTargetAccountSeq = -1;

	public Define.TOURNAMENT_STATE state
	{
		get
		{
			long nowTime = TimeManager.GetCurrntUTCTime();

			if(info == null || timeInfo == null)
			{
				return Define.TOURNAMENT_STATE.TST_NONE;
			}
			else if(timeInfo.registStartTime < nowTime && timeInfo.registEndTime >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION;
			}
			else if(timeInfo.registEndTime < nowTime && timeInfo.matchStartTime >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT;
			}
			else if(timeInfo.matchStartTime < nowTime && timeInfo.matchEndTime >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT;
			}
			else if(timeInfo.matchEndTime < nowTime && timeInfo.resultGuideStartTime >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING;
			}
			else if(timeInfo.resultGuideStartTime < nowTime && timeInfo.resultGuideEndTime >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_RESULTING;
			}

			return Define.TOURNAMENT_STATE.TST_NONE;
		}
	}

	/// <summary>
	/// The number of rounds in the schedule.
	/// </summary>
	public int GetMaxStage()
	{
		if(timeInfo == null)
			return 0;

		return timeInfo.stageStartTime.Length;
	}

	/// <summary>
	/// The round as shown (1 is the final).
	/// </summary>
	public int stage
	{
		get
		{
			return stageIndex + 1;
		}
	}

	/// <summary>
	/// The round index into timeInfo's stage times: the first round before the matches start, the
	/// final after they end.
	/// </summary>
	public int stageIndex
	{
		get
		{
			int maxStage = GetMaxStage();
			if(maxStage == 0)
				return 0;

			long nowTime = TimeManager.GetCurrntUTCTime();
			if(nowTime < timeInfo.matchStartTime)
			{
				return maxStage - 1;
			}
			else if(timeInfo.matchEndTime < nowTime)
			{
				return 0;
			}

			for(int i = 0; i < maxStage; i++)
			{
				if(0 < i)
				{
					// Ten seconds after a round ends the next round already counts.
					if(timeInfo.stageEndTime[i] + 10 <= nowTime && nowTime < timeInfo.stageStartTime[i - 1])
					{
						return i - 1;
					}
					else if(timeInfo.stageStartTime[i] <= nowTime && nowTime < timeInfo.stageStartTime[i - 1])
					{
						return i;
					}
				}
				else if(timeInfo.stageStartTime[i] <= nowTime)
				{
					return i;
				}
			}

			return maxStage - 1;
		}
	}

	public bool IsCurrentRoundApplicant()
	{
		if(_tournamentPlayInfo != null && _tournamentPlayInfo.tindex > -1
		   && _tournamentPlayInfo.stage == stage && _tournamentPlayInfo.matchResult != 1)
		{
			return true;
		}
		return false;
	}

	public bool IsFinalStage()
	{
		int currentStage = stage;
		return currentStage == 1 || currentStage == 0;
	}

	/// <summary>
	/// Whether the player of this client took part in the match that p ends, as a league player.
	/// </summary>
	public bool IsTournamentUserMatch(P_GC_GAME_END p)
	{
		if(_tournamentPlayInfo == null)
			return false;

		for(int j = 0; j < p.playResultInfoList.Length; j++)
		{
			if(-1 < _tournamentPlayInfo.tindex && p.playResultInfoList[j]._playerId != -1)
			{
				if(p.playResultInfoList[j]._playerId == GameGlobal.Instance().OwnerInfo.accountSeq)
				{
					return true;
				}
			}
		}
		return false;
	}
}
