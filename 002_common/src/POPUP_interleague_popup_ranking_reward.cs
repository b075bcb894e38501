/*
 * Shows the interleague ranking rewards in two tabs and highlights the reward that applies to the
 * player now. The ALL_NATION tab is matched against the rank of the player's nation in the current
 * nation ranking. The MY_NTATION tab is matched against the player's own ranking. OnInitialized
 * finds the widgets, groups the DataManager reward rows into rank bands and then calls Refresh.
 * Refresh is also run on every tab click: it sets the tab highlight, fills the "my rank" item with
 * the band that holds the current rank, resizes the reusable grid and restarts the remaining-time
 * countdown. Every lookup goes through _lstData, so changing _tabType changes which band list all
 * of them read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class POPUP_interleague_popup_ranking_reward : POPUP_Base
{
	public enum TAB_TYPE { ALL_NATION = 0, MY_NTATION }

	/// <summary>
	/// Not set before the first Refresh, so it keeps the enum default (ALL_NATION, value 0) and the
	/// popup opens on the world tab.
	/// </summary>
	TAB_TYPE _tabType;

	Comp _c = new Comp();

	List<REWARD_DATA> _lstWorld = new List<REWARD_DATA>();
	List<REWARD_DATA> _lstPerson = new List<REWARD_DATA>();

	/// <summary>
	/// Grid indexes, rank matching and the grid row count all read this list, so it must match
	/// _tabType whenever Refresh runs.
	/// </summary>
	List<REWARD_DATA> _lstData { get { return _tabType == TAB_TYPE.ALL_NATION ? _lstWorld : _lstPerson; } }

	public class Comp
	{
		public UIGridReuse _gridReuse;
		public UILabel _lblRemainTime;
		public ITEM_interleague_popup_ranking_reward_list _myInfo;

		public Dictionary<TAB_TYPE, UIDefine.BtnTab> _dicTab = new Dictionary<TAB_TYPE, UIDefine.BtnTab>();
	}

	/// <summary>
	/// One rank range and every reward row that shares its minRank. The int.MinValue defaults are
	/// always replaced in MakeList.
	/// </summary>
	class REWARD_DATA
	{
		public int _minRank = int.MinValue;
		public int _maxRank = int.MinValue;
		public List<INTERLEAGUE_RANK_REWARD_INFO> _lst = new List<INTERLEAGUE_RANK_REWARD_INFO>();
	}

	void InitComponent()
	{
		_c._dicTab[TAB_TYPE.ALL_NATION] = new UIDefine.BtnTab();
		// OnButton_btn_tab casts the listener parameter back to TAB_TYPE, so each tab object must
		// carry its tab value as that parameter.
		_c._dicTab[TAB_TYPE.ALL_NATION].Init(util.Find(gameObject, "tab/tab_world"), OnButton_btn_tab, TAB_TYPE.ALL_NATION);
		_c._dicTab[TAB_TYPE.MY_NTATION] = new UIDefine.BtnTab();
		_c._dicTab[TAB_TYPE.MY_NTATION].Init(util.Find(gameObject, "tab/tab_person"), OnButton_btn_tab, TAB_TYPE.MY_NTATION);
		_c._lblRemainTime = util.GetComponent<UILabel>(gameObject, "my_rank/title/lb_time");

		PrefabInstance pitem = util.GetComponent<PrefabInstance>(gameObject, "my_rank/my_rank");
		pitem.Initialize();
		_c._myInfo = util.GetOrAddComponent<ITEM_interleague_popup_ranking_reward_list>(pitem.Instance);

		_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "scroll/Scroll View/Grid");
		_c._gridReuse._Prefab = ResourceManager.Load("prefab/GUI/Interleague/INTERLEAGUE_POPUP_RANKING_REWARD_LIST") as GameObject;
		_c._gridReuse.Initialize(OnGridItemActive);


		// 닫기
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		// Tapping the backdrop closes the popup in the same way as the close button.
		_cbClickBackBoard = OnButton_btn_close;
		// 뒤로가기
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);
	}

	//--------------------------------------
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
		MakeList();
		Refresh();
	}

	void MakeList()
	{
		foreach (var row in DataManager.instance._lstInterleagueWorldRankRewardInfo)
		{
			// Bands are keyed by minRank only, and a band's maxRank comes from the first row that
			// creates it. For example, rows (1,1), (1,1), (2,10) make two bands, the first holding
			// two rewards. Bands keep the order in which their ranks first appear.
			var band = _lstWorld.Find(y => y._minRank == row.minRank);
			if (band == null)
			{
				band = new REWARD_DATA()
				{
					_minRank = row.minRank,
					_maxRank = row.maxRank,
				};
				_lstWorld.Add(band);
			}
			band._lst.Add(row);
		}

		foreach (var row in DataManager.instance._lstInterleaguePerosonRewardInfo)
		{
			var band = _lstPerson.Find(y => y._minRank == row.minRank);
			if (band == null)
			{
				band = new REWARD_DATA()
				{
					_minRank = row.minRank,
					_maxRank = row.maxRank,
				};
				_lstPerson.Add(band);
			}
			band._lst.Add(row);
		}
	}

	void Refresh()
	{
		foreach (var pair in _c._dicTab)
		{
			pair.Value.SetOn(pair.Key == _tabType);
		}

		// Gives -1 whenever the manager data or the player's ranking entry is missing.
		var my = GetRank(_tabType);
		var data = GetRewardData(my);
		_c._myInfo.Initialize(data._lst, false);
		_c._gridReuse.Refresh(_lstData.Count);
		util.StartSingleCoroutine(this, Co_RemainTime());
	}

	int GetRank(TAB_TYPE tabType)
	{
		InterleagueManager im = InterleagueManager.instance;
		if (tabType == TAB_TYPE.ALL_NATION)
		{
			if (im._userData == null)
				return -1;
			if (im._curNationInfo == null)
				return -1;
			var rankobj = im._curNationInfo.nations_ranking.Find(x => x.nation == im._userData.nation);
			if (rankobj == null)
				return -1;
			return rankobj.rank;
		}
		else if (tabType == TAB_TYPE.MY_NTATION)
		{
			if (im._curUserInfo == null)
				return -1;
			var rankobj = im._curUserInfo.my_ranking;
			if (rankobj == null)
				return -1;
			return rankobj.rank;
		}
		return -1;
	}

	REWARD_DATA GetRewardData(int rank)
	{
		// A rank of 5 matches a band 2..10. A rank that no band covers, such as -1 for "no rank",
		// falls back to the last band in list order.
		var band = _lstData.Find(x => x._minRank <= rank && rank <= x._maxRank);
		if (band == null)
			band = LinqEx.LastOrDefault(_lstData);
		return band;
	}


	void OnGridItemActive(int index, GameObject go)
	{
		var data = _lstData[index];
		ITEM_interleague_popup_ranking_reward_list pitem = util.GetOrAddComponent<ITEM_interleague_popup_ranking_reward_list>(go);
		var myrank = GetRank(_tabType);
		// Worked out again each time a row becomes active, so only the row whose range holds the
		// current rank is drawn highlighted.
		bool same = (data._minRank <= myrank && myrank <= data._maxRank);
		pitem.Initialize(data._lst, same);
	}

	IEnumerator Co_RemainTime()
	{
		string strTime = string.Empty;

		InterleagueManager im = InterleagueManager.instance;
		// When the league is not in progress the label is never written.
		if(im._info.state == (int)InterleagueManager.league_state.not_in_progress)
			yield break;

		while (true)
		{
			// With end_time 1000 and a current time of 940 the label shows 60 formatted by
			// TimeToStr. Once the end time has passed, the value clamps to 0 and the fixed string
			// is shown. The label updates once a second for as long as the coroutine runs.
			long remainTime = im._info.end_time - TimeManager.GetCurrntUTCTime();
			remainTime = Math.Max(0, remainTime);
			if (remainTime == 0)
			{
				strTime = StringManager.Instance().GetString("s2288");
			}
			else
			{
				strTime = StringManager.Instance().TimeToStr(remainTime, false);
			}

			_c._lblRemainTime.text = strTime;
			yield return new WaitForSeconds(1);
		}
	}

	//--------------------------------------
	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_tab(GameObject go)
	{
		// The tab value comes from the listener parameter set in InitComponent.
		_tabType = (TAB_TYPE)UIEventListener.Get(go).parameter;
		Refresh();
	}
}
