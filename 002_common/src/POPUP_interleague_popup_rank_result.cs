/*
 * Walks the player through interleague season results in three pages: top nations, top users, and
 * rewards for the player's nation rank and personal rank. _step selects the page, and Refresh sets
 * that page's title, plays its animation and fills its content from InterleagueManager's current
 * nation and user info. The close button, the back board and the back key all call
 * OnButton_btn_next, which advances _step and closes the popup after the reward page. On first
 * show a positive season id is saved to PlayerPrefs.
 */
using UnityEngine;

using System.Collections.Generic;

using common.dto;

public class POPUP_interleague_popup_rank_result : POPUP_Base
{
	/// <summary>
	/// Page order; OnButton_btn_next moves through these values in sequence, and CLOSE shows no
	/// page.
	/// </summary>
	public enum STEP
	{
		ALL_NATION = 0,
		MY_NATION,
		REWARD,
		CLOSE,
	}
	public class Comp
	{
		public UILabel _lblTitleAllNation;
		public UILabel _lblTitleMyNation;
		public UILabel _lblTitleReward;

		public Dictionary<STEP, GameObject> _dicGoStep = new Dictionary<STEP, GameObject>();
	}

	private Comp _c = new Comp();
	private STEP _step = STEP.ALL_NATION;

	#region Properties
	private InterleagueManager _im {
		get { return InterleagueManager.instance; }
	}
	/// <summary>
	/// Returns a new empty list when no nation info is loaded, so callers can read Count without a
	/// null check; in that case each read allocates a fresh list.
	/// </summary>
	private List<interleague_nation_ranking> _lstAllNationRank {
		get {
			if (_im._curNationInfo == null)
				return new List<interleague_nation_ranking>();

			return _im._curNationInfo.nations_ranking;
		}
	}
	private List<interleague_user_ranking> _lstUserRanking {
		get {
			if (_im._curUserInfo == null)
				return new List<interleague_user_ranking>();

			return _im._curUserInfo.users_ranking;
		}
	}
	#endregion Properties

	#region Initialize
	private void InitComponent()
	{
		_c._dicGoStep[STEP.ALL_NATION] = util.Find(gameObject, "result");
		_c._dicGoStep[STEP.MY_NATION] = util.Find(gameObject, "result_2");
		_c._dicGoStep[STEP.REWARD] = util.Find(gameObject, "rewards");

		_c._lblTitleAllNation = util.GetComponent<UILabel>(gameObject, "result/panel_result/title/lb_title");
		_c._lblTitleMyNation = util.GetComponent<UILabel>(gameObject, "result_2/panel_best/title/lb_title");
		_c._lblTitleReward = util.GetComponent<UILabel>(gameObject, "rewards/Title/lblTitle");

		UIEventListener.Get(util.Find(gameObject, "rewards/btn_close")).onClick = OnButton_btn_next;
		_cbClickBackBoard = OnButton_btn_next;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_next");
	}
	#endregion Initialize

	#region Override
	public override void OnInitialized() {
		base.OnInitialized();
		InitComponent();
		Refresh();

		// The id is saved only when positive, so a zero or negative id never reaches PlayerPrefs.
		if (InterleagueManager.instance._info.id > 0)
			PlayerPrefs.SetInt(PlayerPrefsKey.INTERLEAGUE_REWARD_ID, InterleagueManager.instance._info.id);
	}
	#endregion Override

	private void Refresh()
	{
		// Finds the season's display data by id; when nothing matches, the title label is blanked
		// instead of formatted.
		INTERLEAGUE_CLIENT_INFO info = DataManager.instance._lstInterleagueClientInfo.Find(x => x.interID == _im._info.id);

		// Each step has its own title label inside its own page; CLOSE yields null and leaves
		// every label as it is.
		UILabel lbl =
			_step == STEP.ALL_NATION ? _c._lblTitleAllNation :
			_step == STEP.MY_NATION ? _c._lblTitleMyNation :
			_step == STEP.REWARD ? _c._lblTitleReward :
			null;
		if (lbl != null)
		{
			if (info == null)
				lbl.text = "";
			else
			{
				string formatter =
					_step == STEP.ALL_NATION ? StringManager.Instance().GetString("result_interleague_nation_title") :
					_step == STEP.MY_NATION ? StringManager.Instance().GetString("result_interleague_top100_title") :
					_step == STEP.REWARD ? StringManager.Instance().GetString("result_interleague_reward_title") :
					"";
				string title = StringManager.Instance().GetString(info.stringIndex);
				// The step's format string takes the season name as {0}; for example, a format of
				// "{0} Ranking" with the title "Spring" gives "Spring Ranking".
				lbl.text = string.Format(formatter, title);
			}
		}

		// Only the current step's content is filled; the page objects in _dicGoStep are not
		// activated here.
		if (_step == STEP.ALL_NATION)
		{
			GetComponent<Animation>().Play("interleague_popup_rank_result_1");
			RefreshAllNation();
		}
		else if (_step == STEP.MY_NATION)
		{
			GetComponent<Animation>().Play("interleague_popup_rank_result_2");
			RefreshMyNation();
		}
		else if (_step == STEP.REWARD)
		{
			GetComponent<Animation>().Play("interleague_popup_rank_result_3");
			RefreshReward();
		}
	}

	private void RefreshAllNation()
	{
		// 전체 국가 랭킹 Top3
		GameObject go = util.Find(_c._dicGoStep[STEP.ALL_NATION], "panel_result/ranking_best");
		// Each child is one top slot: child i shows the nation at list index i, and slots past the
		// list length are hidden, so with 2 nations and 3 slots the third slot is hidden.
		for (int i = 0;i < go.transform.childCount; i++)
		{
			bool isActive = _lstAllNationRank.Count > i;
			GameObject goChild = go.transform.GetChild(i).gameObject;
			goChild.SetActive(isActive);

			if (!isActive)
				continue;

			interleague_nation_ranking nationInfo = _lstAllNationRank[i];

			util.SetCommonRankIco(util.GetComponent<UITexture>(goChild, "grade_best/ico_rank"), nationInfo.rank);
			util.SetNationalFlag(util.GetComponent<UITexture>(goChild, "flag"), nationInfo.nation, true);
		}


		// 전체 국가 랭킹 - 내 국가
		interleague_nation_ranking korInfo = _lstAllNationRank.Find(x => x.nation == _im.GetNation());

		// The player's own nation block is hidden, and the rest of this method skipped, when that
		// nation is absent from the ranking.
		GameObject go2 = util.Find(_c._dicGoStep[STEP.ALL_NATION], "panel_result/result");
		go2.SetActive(korInfo != null);
		if (korInfo == null)
			return;

		util.SetRank(util.Find(go2, "grade_mycountry"), korInfo.rank, true);

		interleague_user_ranking userRanking = _im._curUserInfo == null ? null : _im._curUserInfo.my_ranking;
		// Without user info or a personal ranking, the personal badge gets rank 0.
		int myRank = userRanking == null ? 0 : userRanking.rank;
		util.SetRank(util.Find(go2, "grade_mybest"), myRank);
		util.SetNationalFlag(util.GetComponent<UITexture>(go2, "flag"), korInfo.nation, true);
		// win_rate is shown with two decimals; for example, 53.456 becomes "53.46 %".
		util.GetComponent<UILabel>(go2, "lb_score").text = string.Format("{0:F2} %", korInfo.win_rate);
	}

	/// <summary>
	/// Fills a user row by child name: the rank badge, the picture created from the PI_IMG prefab
	/// instance, the nickname, the guild name and the win-count text.
	/// </summary>
	private void SetUserInfo(GameObject goItem, interleague_user_ranking userInfo)
	{
		util.SetRank(util.Find(goItem, "grade/grade_best"), userInfo.rank);

		PrefabInstance pi = util.GetComponent<PrefabInstance>(goItem, "PI_IMG");
		pi.Initialize();
		ITEM_UserPic itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		itemUserPic.Initialize();

		itemUserPic.Refresh(userInfo.account_seq, userInfo.nation);

		util.GetComponent<UILabel>(goItem, "lb_name").text = userInfo.nickname;
		util.GetComponent<UILabel>(goItem, "lb_guild").text = userInfo.guildname;
		util.GetComponent<UILabel>(goItem, "lb_score").text = StringManager.Instance().GetSpecialString("Tournament_39", userInfo.total_win);
	}

	private void RefreshMyNation()
	{
		// 전체 유저 랭킹 Top 100
		GameObject go = util.Find(_c._dicGoStep[STEP.MY_NATION], "panel_best/ranking_best");
		// Each child slot holds a prefab instance for one ITEM_interleague_rank_result row, filled
		// from the user ranking in list order; slots past the list length are hidden.
		for (int i = 0; i < go.transform.childCount; i++)
		{
			bool isActive = _lstUserRanking.Count > i;
			GameObject goChild = go.transform.GetChild(i).gameObject;
			goChild.SetActive(isActive);

			if (!isActive)
				continue;

			interleague_user_ranking userInfo = _lstUserRanking[i];

			PrefabInstance pi = util.GetComponent<PrefabInstance>(goChild);
			pi.Initialize();
			ITEM_interleague_rank_result item = util.GetOrAddComponent<ITEM_interleague_rank_result>(pi.Instance);
			item.Initialize(userInfo);
		}

		// 전체 유저 랭킹 - 내 정보
		interleague_user_ranking userRanking = _im._curUserInfo == null ? null : _im._curUserInfo.my_ranking;

		PrefabInstance pi2 = util.GetComponent<PrefabInstance>(_c._dicGoStep[STEP.MY_NATION], "panel_best/result/My");
		pi2.Initialize();
		ITEM_interleague_rank_result item2 = util.GetOrAddComponent<ITEM_interleague_rank_result>(pi2.Instance);
		// With no personal ranking the row is hidden rather than shown as an empty entry.
		if (userRanking == null)
			item2.gameObject.gameObject.SetActive(false);
		else
			item2.Initialize(userRanking);
	}

	private void RefreshReward()
	{
		// An unranked own nation gives rank 0 for the lookup; the reward query gets true here and
		// false for the personal rewards below.
		interleague_nation_ranking korInfo = _lstAllNationRank.Find(x => x.nation == _im.GetNation());
		int myRank = korInfo == null ? 0 : korInfo.rank;
		List<INTERLEAGUE_RANK_REWARD_INFO> korReward = DataManager.instance.GetInterLeagueReward(myRank, true);

		util.SetRank(
			util.Find(_c._dicGoStep[STEP.REWARD], "reward_mycountry/grade_mycountry"),
			myRank,
			true);

		GameObject go = util.Find(_c._dicGoStep[STEP.REWARD], "reward_mycountry/items");
		for (int i = 0; i < go.transform.childCount; i++)
		{
			bool isActive = korReward.Count > i;
			GameObject goChild = go.transform.GetChild(i).gameObject;
			goChild.SetActive(isActive);

			if (!isActive)
				continue;

			INTERLEAGUE_RANK_REWARD_INFO info = korReward[i];

			PrefabInstance pi = util.GetComponent<PrefabInstance>(goChild, "list_box/PI_ICON");
			pi.Initialize();
			ITEM_alltype_icon item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
			item.Initialize(info.rewardItemInfo);

			// 보상받은 재화의 갯수
			util.GetComponent<UILabel>(goChild, "list_box/label/Label").text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);

		}



		interleague_user_ranking userRanking = _im._curUserInfo == null ? null : _im._curUserInfo.my_ranking;
		List<INTERLEAGUE_RANK_REWARD_INFO> myReward = new List<INTERLEAGUE_RANK_REWARD_INFO>();
		int myUserRank = userRanking == null ? 0 : userRanking.rank;
		// The personal reward list stays empty unless a positive personal rank exists, which hides
		// every personal reward slot below.
		if (userRanking != null && myUserRank > 0)
			myReward = DataManager.instance.GetInterLeagueReward(myUserRank, false);

		util.SetRank(
			util.Find(_c._dicGoStep[STEP.REWARD], "reward_mybest/grade_mybest"),
			myUserRank);

		GameObject go2 = util.Find(_c._dicGoStep[STEP.REWARD], "reward_mybest/items");
		for (int i = 0; i < go2.transform.childCount; i++)
		{
			bool isActive = myReward.Count > i;
			GameObject goChild = go2.transform.GetChild(i).gameObject;
			goChild.SetActive(isActive);

			if (!isActive)
				continue;

			INTERLEAGUE_RANK_REWARD_INFO info = myReward[i];

			PrefabInstance pi = util.GetComponent<PrefabInstance>(goChild, "list_box/PI_ICON");
			pi.Initialize();
			ITEM_alltype_icon item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
			item.Initialize(info.rewardItemInfo);

			// 보상받은 재화의 갯수
			util.GetComponent<UILabel>(goChild, "list_box/label/Label").text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);

		}
	}

	private void OnButton_btn_next(GameObject go)
	{
		// Passes this handler to the back button controller again on each press, before the page
		// changes.
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_next");

		if (_step == STEP.ALL_NATION)
		{
			_step = STEP.MY_NATION;
			Refresh();
		}
		else if (_step == STEP.MY_NATION)
		{
			_step = STEP.REWARD;
			Refresh();
		}
		else if (_step == STEP.REWARD)
		{
			// After REWARD the step becomes CLOSE, so later presses match no branch and do
			// nothing.
			_step = STEP.CLOSE;
			PopupManager.ClosePopupEx(_PopupInfo, gameObject);
		}
	}
}
