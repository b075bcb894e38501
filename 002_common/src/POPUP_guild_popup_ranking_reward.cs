/*
 * Shows the player's guild weekly ranking and reward status: rank, weekly points, grade icon, a
 * countdown, the top three members and a list of all members. On open it fills these at once with
 * the member list it holds, which starts empty, and then requests the member rank list. The reply
 * copies and sorts that list and calls SetInfo again. When the player has no guild, SetInfo falls
 * back to dashes through SetEmpty.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class POPUP_guild_popup_ranking_reward : POPUP_Base
{
	/// <summary>
	/// Number of MVP slots. The label arrays and the mvp/1 to mvp/3 paths are sized from it.
	/// </summary>
	const int _mvpMax = 3;

	List<GuildUserInfo>_lstGuildUserInfo = new List<GuildUserInfo>();

	UIGrid _grid;
	UIScrollView _scrollView;

	UITexture _texGuildRankGradeIco;
	UILabel _lblGuildRank;
	UILabel _lblGuildRankPoint;
	UILabel _lblRemainTime;

	UILabel[] _lblNickRank = new UILabel[_mvpMax];
	UILabel[] _lblPointRank = new UILabel[_mvpMax];

	void InitComponent()
	{
		_scrollView = util.GetComponent<UIScrollView>(gameObject, "member_point/ScrollView");
		_grid = util.GetComponent<UIGrid>(gameObject, "member_point/ScrollView/Grid");

		_texGuildRankGradeIco = util.GetComponent<UITexture>(gameObject, "my_guild/grade/Texture");
		_lblGuildRank = util.GetComponent<UILabel>(gameObject, "my_guild/rank/label_num");
		_lblGuildRankPoint = util.GetComponent<UILabel>(gameObject, "my_guild/guild_point/label");
		_lblRemainTime = util.GetComponent<UILabel>(gameObject, "time/label");


		for (int i=0; i< _mvpMax; ++i)
		{
			// Paths are 1-based: slot index 0 reads mvp/1.
			_lblNickRank[i] = util.GetComponent<UILabel>(gameObject, string.Format("mvp/{0}/label_username", i + 1));
			_lblNickRank[i].UseArial = true;

			_lblPointRank[i] = util.GetComponent<UILabel>(gameObject, string.Format("mvp/{0}/label_point", i + 1));
		}

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "my_guild/Button")).onClick = OnButton_btn_reward_view;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		SetInfo();

		GuildManager.instance.SendGuildUserRankList(OnFinishSendGuildUserRankList, true);
	}

	void OnFinishSendGuildUserRankList(bool success)
	{
		if (util.Disconnected(this))
			return;

		// Copies GuildManager's list so that sorting does not reorder the shared one.
		_lstGuildUserInfo = new List<GuildUserInfo>(GuildManager.instance._lstGuildUserInfo);
		// Order is: members in this week's ranking first, then higher week_rankpoint, then earlier
		// join_time, then lower seq. For example, two ranked members with 300 points each and join
		// times 10 and 20 put the one with join time 10 first.
		_lstGuildUserInfo.Sort((lhs, rhs) =>
		{
			//위클리 기여도 들어온 사람이 더 높게
			if(lhs.IsJoinThisWeekRank() && rhs.IsJoinThisWeekRank() == false)
			{
				return -1;
			}
			else if(lhs.IsJoinThisWeekRank() == false && rhs.IsJoinThisWeekRank() == true)
			{
				return 1;
			}		
			else
			{
				//점수 높은 순서
				int point = -lhs.week_rankpoint.CompareTo(rhs.week_rankpoint);
				if (point != 0)
					return point;

				//가입순서 오래된 유저가 더 높게
				int joinTime = lhs.join_time.CompareTo(rhs.join_time);
				if (joinTime != 0)
					return joinTime;

				//시퀀스 낮은 유저가 더 높게
				return lhs.seq.CompareTo(rhs.seq);
			}
		});

		SetInfo();
	}

	void SetInfo()
	{
		GuildInfo guild = GuildManager.instance._ownerGuildInfo;
		if(guild == null)
		{
			SetEmpty();
			return;
		}

		//길드 주간기여도 랭킹 보상
		RANK_REWARD_GUILD_INFO reward = guild.GetRankRewardGuildInfo();

		string strOrdinalNum = StringManager.GetOrdinalNumber(guild.rank);

		// When the guild has no reward tier, both rank and points show "-", even though guild.rank
		// is set.
		_lblGuildRank.text = reward == null ? "-" : StringManager.Instance().GetSpecialString("r_RankStringIndex2", strOrdinalNum);
		_lblGuildRankPoint.text = reward == null ? "-" : StringManager.Instance().GetStringFromMoney(guild.week_rankpoint);
		util.SetGuildRankIco(_texGuildRankGradeIco, reward);

		SetMvp();
		SetGrid();

		// Starts the countdown that refreshes once a second.
		StartCoroutine(CoRemainTime());
	}

	void SetEmpty()
	{
		_lblGuildRank.text = "-";
		_lblGuildRankPoint.text = "-";
		util.SetGuildRankIco(_texGuildRankGradeIco, null);

		SetMvp();
	}

	/// <summary>
	/// Each of the three slots reads the matching entry of the sorted list. A slot shows "-" when
	/// the list is shorter, when that member is not in this week's ranking, or when their points
	/// are 0 or less. For example, with 2 members, slot 3 shows dashes.
	/// </summary>
	void SetMvp()
	{
		for(int i=0; i<_mvpMax; ++i)
		{
			if(_lstGuildUserInfo.Count >= i+1 &&
				_lstGuildUserInfo[i].IsJoinThisWeekRank() &&
				_lstGuildUserInfo[i].week_rankpoint > 0)
			{
				_lblNickRank[i].text = _lstGuildUserInfo[i].nickname;
				string strPointFormat = StringManager.Instance().GetStringFromMoney(_lstGuildUserInfo[i].week_rankpoint, false);
				_lblPointRank[i].text = strPointFormat;
			}
			else
			{
				_lblNickRank[i].text = "-";
				_lblPointRank[i].text = "-";
			}
		}
	}

	IEnumerator CoRemainTime()
	{
		// Without a schedule, the label shows "-" and the coroutine ends. Otherwise the text is
		// refreshed every second for as long as the coroutine runs.
		GuildWeekRankInfo info = GuildManager.instance._guildSchedule;

		if(info == null)
		{
			_lblRemainTime.text = "-";
			yield break;
		}

		while (true)
		{
			_lblRemainTime.text = StringManager.Instance().GetGuildRemainTime();

			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Instantiates one reward-list row per member under the grid, then repositions the grid and
	/// resets the scroll view.
	/// </summary>
	void SetGrid()
	{
		GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_POPUP_RANKING_REWARD_LIST") as GameObject;

		for (int i = 0; i < _lstGuildUserInfo.Count; ++i)
		{
			GameObject go = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer, false);
			ITEM_guild_popup_ranking_reward_list item = go.AddComponent<ITEM_guild_popup_ranking_reward_list>();
			item.Initialize(_lstGuildUserInfo[i], true);
		}

		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// Opens the reward table popup on top of this one.
	/// </summary>
	void OnButton_btn_reward_view(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.GUILD_RANKING_REWARD_VIEW });
	}
}
