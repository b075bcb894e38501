/*
 * Holds the tournament data received from server packets and derives the tournament phase and
 * current round from the info timestamps, compared with TimeManager's server-based clock. state
 * and stageIndex are recomputed on every read, so they follow the passing time without any update
 * call. stage is stageIndex plus one and feeds the applicant and final-round checks.
 */
using System.Collections.Generic;

public class TOURNAMENT_INFO
{
	public P_GC_TOURNAMENT_INFO info;
	public bool isFirstRecieve;
	public P_GC_TOURNAMENT_PLAYER_INFO _tournamentPlayInfo;
	public P_GC_TOURNAMENT_MATCHTABLE_INFO matchTableInfo;
	public P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP matchTableInGroup;
	public P_GC_TOURNAMENT_WINNER winner;
	public Define.TOURNAMENT_MATCH_RESULT _tournametResult;
	public bool _isIngameFinish = false;
	public bool IsImmediatelyMatchUpdate = false;
	
	public Dictionary<int, List<REWARD_ITEM_INFO>> rewardList = new Dictionary<int, List<REWARD_ITEM_INFO>>();
	public long observerTargetAccountSeq = -1;

	/// <summary>
	/// Each phase window opens just after its begin time and closes at its end time, inclusive. A
	/// time before registration, after results, or in a gap between windows gives TST_NONE.
	/// </summary>
	public Define.TOURNAMENT_STATE state
	{
		get
		{
			long nowTime = TimeManager.GetCurrntUTCTime();
			
			if(info == null)
			{
				return Define.TOURNAMENT_STATE.TST_NONE;
			}
			else if(info.timestampForRegistrationBegin < nowTime && info.timestampForRegistrationEnd >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION;
			}
			else if(info.timestampForRegistrationEnd < nowTime && info.timestampForDoingMatchBegin >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT;
			}
			else if(info.timestampForDoingMatchBegin < nowTime && info.timestampForDoingMatchEnd >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT;
			}
			else if(info.timestampForDoingMatchEnd < nowTime && info.timestampForShowResultBegin >= nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING;
			}
			else if(info.timestampForShowResultBegin < nowTime && info.timestampForShowResultEnd >=nowTime)
			{
				return Define.TOURNAMENT_STATE.TST_RESULTING;
			}
			
			return Define.TOURNAMENT_STATE.TST_NONE;
		}
	}

	/// <summary>
	/// N강 - 내부적으로 쓰는 인덱스 아님, 표기하는 값으로 사용
	/// datatable에서 IDb으로 가져옴 - MODE_NAME.dat에서 1부터 여야함
	/// </summary>
	public int stage
	{
		get
		{
			return stageIndex + 1;
		}
	}

	/// <summary>
	/// N강 - 내부적으로 쓰는 인덱스
	/// </summary>
	public int stageIndex
	{
		get
		{
			// Stage timestamps run backwards: index 0 is the last round. The loop returns the
			// first i with StageBegin[i] <= now < StageBegin[i-1], so higher indexes are earlier
			// rounds.
			long nowTime = TimeManager.GetCurrntUTCTime();
			// 예선은 예외처리
			if(nowTime < info.timestampForDoingMatchBegin)
			{
				//8강토너먼트는 현재 4강으로 처리
				if(info.maxStageCount == 8)
				{
					// Before matches begin, the result comes from the count alone. A count of 8
					// gives 7 (stage 8); any other count gives count+1, for example 4 gives 5
					// (stage 6).
					return info.maxStageCount - 1;
				}
				else
				{
					return info.maxStageCount + 1;
				}
			}
			else if(info.timestampForDoingMatchEnd < nowTime)
			{
				// After all matches end, index 0 is returned, which makes stage 1 and IsFinalStage
				// true.
				return 0;
			}

			// 1 ~ n-1강
			for(int i = 0; i < info.maxStageCount; i++)
			{
				if(0 < i)
				{	//Begin만 +10초 딜레이 처리(필요할경우 End도 처리, 근데 지금은 아직 필요없음.)
					// Ten seconds after round i ends, and before round i-1 begins, the next round
					// is already reported. Example: StageEnd[1]=1000, StageBegin[0]=1100 and
					// now=1010 return 0.
					if(info.timestampForStageEnd[i]+10 <= nowTime && nowTime < info.timestampForStageBegin[i-1])
					{
						return i-1;
					}
					else if(info.timestampForStageBegin[i] <= nowTime && nowTime < info.timestampForStageBegin[i-1])
					{
						return i;
					}
				}
				else if(info.timestampForStageBegin[i] <= nowTime)
				{
					return i;
				}
			}

			// NullIndex 방지를 위해 stage의 최대값 반환.
			return info.maxStageCount - 1;
		}
	}

	/// <summary>
	/// True when the player holds a tournament slot (tindex above -1), is recorded in the round
	/// that stage currently shows, and has not lost that match.
	/// </summary>
	public bool IsCurrentRoundApplicant()
	{
		if(_tournamentPlayInfo != null && _tournamentPlayInfo.tindex > -1
		   && _tournamentPlayInfo.stage == stage && _tournamentPlayInfo.matchResult != (int)Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE)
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
	/// 입력된 P_GC_GAME_END 의 유저가 토너먼트 유저인지 검증하여 리턴.
	/// </summary>
	public bool IsTournamentUserMatch(P_GC_GAME_END p)
	{
		if(_tournamentPlayInfo == null)
			return false;

		// Returns true on the first result entry that carries the local account's id, provided the
		// player holds a tournament slot. Entries with id -1 are skipped.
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
