/*
 * Shows the ranking reward popup with two tabs: rewards by ladder grade, and asset ranking
 * rewards. OnInitialized wires up the widgets, takes the starting tab from the popup argument and
 * the starting grade from the player's record, then calls Refresh. Tab clicks and the left/right
 * grade arrows only change _tabType, _gradeCur and _gradePrev, then call Refresh again to rebuild
 * the view. Each grid pulls its rows through OnGridItemActive, which reads whichever list Refresh
 * last filled for the active tab. Refresh also restarts the grade icon slide coroutine and the
 * season countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//-----------------------------------------------------------------------
// POPUP_lobby_popup_ranking_reward
//-----------------------------------------------------------------------
public class POPUP_lobby_popup_ranking_reward : POPUP_Base
{
	/// <summary>
	/// The value passed as the popup argument; NONE hides both grids and loads no reward list.
	/// </summary>
	public enum TAB_TYPE : int
	{
		NONE = 0,
		LADDER = 1,
		ASSET,
	}
	/// <summary>
	/// Tab currently shown; it decides which grid is active and which list OnGridItemActive reads.
	/// </summary>
	private TAB_TYPE _tabType;
	/// <summary>
	/// Ladder grade whose reward table is shown; the arrow buttons step it by one.
	/// </summary>
	private Define.RANK_LADDER_GROUP_GRADE _gradeCur;
	/// <summary>
	/// Grade shown before the last arrow click; Co_RefreshGrade compares it with _gradeCur to pick
	/// the slide direction, and equal values mean no slide.
	/// </summary>
	private Define.RANK_LADDER_GROUP_GRADE _gradePrev; // 이펙트 연출용

	public class Comp
	{
		public UnityEngine.GameObject _goGridLadder;
		public UnityEngine.GameObject _goGridAsset;
		public UIGridReuse _gridReuseLadder;
		public UIGridReuse _gridReuseAsset;
		public UILabel _lblRemainTime;
		public ITEM_lobby_popup_ranking_reward_list _itemMy;
		public UnityEngine.GameObject _goBtnLeft;
		public UnityEngine.GameObject _goBtnRight;
		public UIDefine.BtnTab _tabLadder = new UIDefine.BtnTab();
		public UIDefine.BtnTab _tabAsset = new UIDefine.BtnTab();
		public UIDefine.LadderGradeImage _ladderGrade = new UIDefine.LadderGradeImage();
	}
	private Comp _c = new Comp();
	/// <summary>
	/// Reward rows for the viewed grade, indexed by the ladder grid callback.
	/// </summary>
	private List<RANK_REWARD_INFO_LADDER_GROUP> _lstGroupRankReward = new List<RANK_REWARD_INFO_LADDER_GROUP>();
	/// <summary>
	/// Asset reward rows, indexed by the asset grid callback.
	/// </summary>
	private List<RANK_REWARD_ASSET_INFO> _lstRankRewardAsset = new List<RANK_REWARD_ASSET_INFO>();

	//-----------------------------------------------------------------------
	// Init Component
	//-----------------------------------------------------------------------
	private void InitComponent()
	{
		_c._tabLadder.Init(util.Find(gameObject, "tab/tab_genius"));
		_c._tabAsset.Init(util.Find(gameObject, "tab/tab_joy"));

		_c._goGridLadder = util.Find(this.gameObject, "reward_genius");
		_c._goGridAsset = util.Find(this.gameObject, "reward_joy");

		// Both grids build rows from the same prefab and report them to the same callback, which
		// uses _tabType to decide which list a row belongs to.
		_c._gridReuseLadder = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "reward_genius/Scroll View/Grid"));
		_c._gridReuseLadder._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_REWARD_LIST") as GameObject;
		_c._gridReuseLadder.Initialize(OnGridItemActive);

		_c._gridReuseAsset = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "reward_joy/Scroll View/Grid"));
		_c._gridReuseAsset._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_REWARD_LIST") as GameObject;
		_c._gridReuseAsset.Initialize(OnGridItemActive);

		_c._lblRemainTime = util.GetComponent<UILabel>(this.gameObject, "my_rank/title/lb_time");

		_c._ladderGrade.Initialize(util.Find(gameObject, "reward_genius/grade/grade"));

		// The "my rank" row is an instance of the same row item type that fills the grids.
		var iPrefab = util.GetComponent<PrefabInstance>(this.gameObject, "my_rank/my_rank");
		iPrefab.Initialize();
		_c._itemMy = util.GetOrAddComponent<ITEM_lobby_popup_ranking_reward_list>(iPrefab.Instance);

		_c._goBtnLeft = util.Find(gameObject, "reward_genius/grade/btn_left");
		_c._goBtnRight = util.Find(gameObject, "reward_genius/grade/btn_right");

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(_c._goBtnLeft).onClick = OnButton_btn_left;
		UIEventListener.Get(_c._goBtnRight).onClick = OnButton_btn_right;
		UIEventListener.Get(_c._tabLadder._Go).onClick = OnButton_btn_tab_ladder;
		UIEventListener.Get(_c._tabAsset._Go).onClick = OnButton_btn_tab_asset;

		// Clicking the back board and pressing the back button close the popup the same way the
		// close button does.
		this._cbClickBackBoard = this.OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);
	}

	//-----------------------------------------------------------------------
	// Initialize
	//-----------------------------------------------------------------------
	public override void OnInitialized()
	{
		base.OnInitialized();

		this.InitComponent();

		util.SetEmpty(_c);

		// The caller passes the opening tab as the popup argument, cast straight to TAB_TYPE.
		_tabType = (TAB_TYPE)_PopupInfo.arg;
		_gradeCur = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade;
		// Starting with prev equal to cur means the first grade icon shows without a slide.
		_gradePrev = _gradeCur;

		this.Refresh();
	}

	//-----------------------------------------------------------------------
	// Refresh
	//-----------------------------------------------------------------------
	private void Refresh()
	{
		_c._goGridLadder.SetActive(_tabType == TAB_TYPE.LADDER);
		_c._goGridAsset.SetActive(_tabType == TAB_TYPE.ASSET);
		_c._tabLadder.SetOn(_tabType == TAB_TYPE.LADDER);
		_c._tabAsset.SetOn(_tabType == TAB_TYPE.ASSET);
		// Hides an arrow at the end of the range it would step past; the click handlers check the
		// same bounds as well.
		_c._goBtnLeft.SetActive(_gradeCur != Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER);
		_c._goBtnRight.SetActive(_gradeCur != Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH);

		if (_tabType == TAB_TYPE.LADDER)
		{
			int curWeekRank = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
			int myGrade = GameGlobal.Instance().gameRecordInfo.ladder_grade;
			// The "my rank" row always uses the player's own grade and this week's rank, even
			// while another grade is being browsed.
			RANK_REWARD_INFO_LADDER_GROUP myRankRewardInfo = DataManager.instance.GetGroupRankRewardInfo(myGrade, curWeekRank);
			_c._itemMy.Initialize(myRankRewardInfo, false);

			// When the map has no entry for the grade, the list keeps its previous contents (empty
			// at first) and the grid shows those rows.
			if (DataManager.instance._groupRankRewardInfoMap.ContainsKey((int)_gradeCur))
				_lstGroupRankReward = DataManager.instance._groupRankRewardInfoMap[(int)_gradeCur];

			// Refresh on the grid takes the row count; the grid then calls OnGridItemActive for
			// each row it displays.
			_c._gridReuseLadder.Refresh(_lstGroupRankReward.Count);

			util.StartSingleCoroutine(this, Co_RefreshGrade());
		}
		else if (_tabType == TAB_TYPE.ASSET)
		{
			int curWeekRank = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank;
			RANK_REWARD_ASSET_INFO myRankRewardInfo = DataManager.instance.GetRankRewardAssetInfo(curWeekRank);
			_c._itemMy.Initialize(myRankRewardInfo, true);

			// Rows follow the map's enumeration order.
			_lstRankRewardAsset = DataManager.instance._rankRewardAssetInfoMap.Values.ToList();
			_c._gridReuseAsset.Refresh(_lstRankRewardAsset.Count);
		}

		// 시즌 남은 시간 체크
		util.StartSingleCoroutine(this, Co_RemainTime());
	}

	//-----------------------------------------------------------------------
	// GetGradeRankMinMax
	//-----------------------------------------------------------------------
	private bool GetGradeRankMinMax(int grade, out int min, out int max)
	{
		// With min 1 and max 0, a false return describes an empty range.
		min = 1;
		max = 0;

		RANK_LADDER_GROUP_INFO rankInfo;
		// The lookup uses the grade being viewed; it fails when that grade is absent or has no
		// groups.
		if (!DataManager.instance._groupRankInfoMap.TryGetValue((int)_gradeCur, out rankInfo))
		{
			return false;
		}

		if (rankInfo.groupCount == 0)
		{
			return false;
		}

		// Adds up people per group times group count for each grade in the map's enumeration order
		// until the matching grade is reached. Example: a first grade of 10 people × 2 groups and
		// a second of 5 × 4 give the second grade min 21 and max 40.
		foreach (var it in DataManager.instance._groupRankInfoMap.Values)
		{
			max += it.groupPeopleNumber * it.groupCount;

			if (it.grade == rankInfo.grade)
			{
				break;
			}

			// The next grade starts one past the running total.
			min = max + 1;
		}

		return true;
	}

	//-----------------------------------------------------------------------
	// Co_RefreshGrade
	//-----------------------------------------------------------------------
	private IEnumerator Co_RefreshGrade()
	{
		RANK_LADDER_GROUP_INFO info;
		DataManager.instance._groupRankInfoMap.TryGetValue((int)_gradeCur, out info);

		// 아이콘 처리
		_c._ladderGrade.Set(_gradeCur);

		// Stepping to a higher grade slides the new icon in from the right and the old one out to
		// the left. The old icon is hidden only after its out animation finishes.
		if (_gradeCur > _gradePrev)
		{
			_c._ladderGrade._goCurGrade.GetComponent<Animation>().Play("ranking_reward_grade_right_in");
			yield return util.WaitAnimation(_c._ladderGrade._goPrevGrade.GetComponent<Animation>(), "ranking_reward_grade_left_out");
			_c._ladderGrade._goPrevGrade.SetActive(false);
		}
		else if (_gradeCur < _gradePrev)
		{
			_c._ladderGrade._goCurGrade.GetComponent<Animation>().Play("ranking_reward_grade_left_in");
			yield return util.WaitAnimation(_c._ladderGrade._goPrevGrade.GetComponent<Animation>(), "ranking_reward_grade_right_out");
			_c._ladderGrade._goPrevGrade.SetActive(false);
		}
	}

	//-----------------------------------------------------------------------
	// OnGridItemActive
	//-----------------------------------------------------------------------
	private void OnGridItemActive(int index, UnityEngine.GameObject go)
	{
		// Rows are reused, so the existing item component is fetched or added and then filled
		// again for the new index.
		var ci = util.GetOrAddComponent<ITEM_lobby_popup_ranking_reward_list>(go);

		if (_tabType == TAB_TYPE.LADDER)
		{
			int curWeekRank = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
			int myGrade = GameGlobal.Instance().gameRecordInfo.ladder_grade;

			var info = _lstGroupRankReward[index];
			// A row is marked as the player's only when the viewed grade is the player's grade and
			// this week's rank falls inside the row's inclusive range. Example: grade 3, rank 15,
			// row 11–20 is marked only while grade 3 is shown.
			bool bMy = (int)_gradeCur == myGrade && info.rankMin <= curWeekRank && curWeekRank <= info.rankMax;  
			ci.Initialize(info, bMy);
		}
		else if (_tabType == TAB_TYPE.ASSET)
		{
			int curWeekRank = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank;

			var info = _lstRankRewardAsset[index];
			// Asset rows have no grade, so only the inclusive rank range decides the mark.
			bool bMy = (info.rank_min <= curWeekRank && curWeekRank <= info.rank_max);
			ci.Initialize(info, bMy);
		}
	}

	//-----------------------------------------------------------------------
	// Co_RemainTime
	//-----------------------------------------------------------------------
	private IEnumerator<YieldInstruction> Co_RemainTime()
	{
		string strTime = string.Empty;

		// Until ladder rank info has arrived, the coroutine ends without touching the label.
		if (!FriendManager.instance._RankInfoLadder._received)
		{
			yield break;
		}

		// Updates the label once a second for as long as the coroutine runs.
		while (true)
		{
			long remainTime = GameGlobal.Instance().lastSeasonRankRecord.nextWeekRankTime - TimeManager.GetCurrntUTCTime();
			// Clamped at zero, so an elapsed season shows the fixed string instead of a negative
			// time.
			remainTime = System.Math.Max(0, remainTime);
			if (remainTime == 0)
				strTime = StringManager.Instance().GetString("s2288");
			else
				strTime = StringManager.Instance().TimeToStr(remainTime);

			_c._lblRemainTime.text = strTime;

			yield return new WaitForSeconds(1f);
		}
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_close
	//-----------------------------------------------------------------------
	private void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_left
	//-----------------------------------------------------------------------
	private void OnButton_btn_left(GameObject btnobj)
	{
		// Bound check repeated from Refresh; decrementing the enum moves toward CHALENGER.
		if (_gradeCur == Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER)
			return;

		// Saving the old grade first lets Co_RefreshGrade slide in the right direction.
		_gradePrev = _gradeCur;
		_gradeCur--;

		this.Refresh();
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_right
	//-----------------------------------------------------------------------
	private void OnButton_btn_right(GameObject btnobj)
	{
		if (_gradeCur == Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH)
			return;

		_gradePrev = _gradeCur;
		// Incrementing moves toward BATCH.
		_gradeCur++;

		this.Refresh();
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_tab_ladder
	//-----------------------------------------------------------------------
	private void OnButton_btn_tab_ladder(GameObject btnobj)
	{
		_tabType = TAB_TYPE.LADDER;
		// Setting prev to cur stops a tab switch from replaying a grade slide.
		_gradePrev = _gradeCur;

		this.Refresh();
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_tab_asset
	//-----------------------------------------------------------------------
	private void OnButton_btn_tab_asset(GameObject btnobj)
	{
		_tabType = TAB_TYPE.ASSET;
		_gradePrev = _gradeCur;

		this.Refresh();
	}
}
