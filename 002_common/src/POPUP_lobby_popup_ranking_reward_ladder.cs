/*
 * Shows ladder ranking rewards in a popup with three grade tabs, a reusable scrolling grid of
 * reward rows, a row for the player's own reward and a season countdown. OnInitialized wires the
 * tabs and grid, opens the tab for the player's recorded ladder grade, then starts the countdown
 * coroutine. Every tab switch goes through SelectTab. SelectTab sets the current grade, replaces
 * the shared reward list and refreshes the grid, and the grid's row callback reads that list and
 * grade to build and highlight rows. Closing is guarded so it runs only once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_lobby_popup_ranking_reward_ladder : POPUP_Base
{
	private UIGridReuse _gridReuse;
	private ITEM_lobby_popup_ranking_reward_ladder_list _myInfo;
	private ObveVik.Packet.LADDER_GRADE _curTabGrade;
	private bool _isClosing;

	private List<RANK_REWARD_LADDER_INFO> _rewardLadderList = new List<RANK_REWARD_LADDER_INFO>();
	/// <summary>
	/// One entry per tab object named 0 to 2 under Panel/new/tab; SelectTab maps index 0 to
	/// CHAMPION, 1 to PLATINUM and 2 to GOLD.
	/// </summary>
	private UIDefine.BtnTab[] _arrBtnTab = new UIDefine.BtnTab[3];

	private void InitComponent()
	{
		PrefabInstance instance = util.GetComponent<PrefabInstance>(gameObject, "Panel/new/my_reward/PI_LIST");
		instance.Initialize();
		_myInfo = instance.Instance.AddComponent<ITEM_lobby_popup_ranking_reward_ladder_list>();

		for (int i = 0; i < _arrBtnTab.Length; i++)
		{
			_arrBtnTab[i] = new UIDefine.BtnTab();
			_arrBtnTab[i].Init(util.Find(gameObject, string.Format("Panel/new/tab/{0}", i)));
		}

		UIEventListener.Get(util.Find(_arrBtnTab[0]._Go, "off")).onClick = OnButton_btn_tab0;
		UIEventListener.Get(util.Find(_arrBtnTab[1]._Go, "off")).onClick = OnButton_btn_tab1;
		UIEventListener.Get(util.Find(_arrBtnTab[2]._Go, "off")).onClick = OnButton_btn_tab2;
		UIEventListener.Get(util.Find(gameObject, "Panel/new/reward_list/btn_reward_info")).onClick = OnButton_btn_reward_info;
		UIEventListener.Get(util.Find(gameObject, "Panel/new/btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
		// Clicking the backing board closes through the same guarded handler as the close button
		// and the back key.
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
		GridInit();

		// A recorded grade of 2 opens the CHAMPION tab, 1 the PLATINUM tab, and any other value,
		// including 0, the GOLD tab.
		int curGrade = GameGlobal.Instance().gameRecordInfo.ladder_grade;
		if( curGrade == 2 )
			SelectTab(0);
		else if( curGrade == 1 )
			SelectTab(1);
		else
			SelectTab(2);

		// Started by name only after the first tab is shown, so the rows and the own-reward entry
		// are already in place.
		StartCoroutine("FlowSeasonTime");
	}

	private void MyInfoSetting()
	{
		// Stays null when ladder rank data is absent or has no placement (IsValid), and the
		// own-reward row is then initialized with null.
		RANK_REWARD_LADDER_INFO info = null;
		if (FriendManager.instance._RankInfoLadder != null && FriendManager.instance._RankInfoLadder.IsValid())
		{
			int rank = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
			int grade = FriendManager.instance._RankInfoLadder.curWeekLadderGrade;
			info = DataManager.instance.GetContainsRankRewardLadderInfo(grade, rank);
		}
		_myInfo.Initialize(info);
	}

	private void GridInit()
	{
		GameObject grid_list = util.Find(gameObject, "Panel/new/grid_list/Scroll View/Grid");
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(grid_list);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_REWARD_LADDER_LIST") as GameObject;
		_gridReuse.Initialize(OnGridItemActive);
	}

	private void ItemLoad()
	{
		_gridReuse._Panel.Refresh();
		_gridReuse.Refresh(_rewardLadderList.Count);
	}

	private IEnumerator FlowSeasonTime()
	{
		string strTime = string.Empty;

		// Without received ladder data the label shows one fixed string and the coroutine ends, so
		// no countdown runs.
		if (!FriendManager.instance._RankInfoLadder._received)
		{
			strTime = StringManager.Instance().GetString("s2289");
			util.GetComponent<UILabel>(gameObject, "Panel/new/des/Label_time").text = strTime;
			yield break;
		}

		while (true)
		{
			// Recomputed every tick from the global next-week rank time, so a change to that value
			// shows within a second; a time already past clamps to 0. Example: 1060 minus 1000
			// gives 60, which is formatted by TimeToStr; 990 minus 1000 gives 0, and the fixed
			// string is shown instead.
			long remainTime = GameGlobal.Instance().lastSeasonRankRecord.nextWeekRankTime - TimeManager.GetCurrntUTCTime();
			remainTime = System.Math.Max(0, remainTime);

			if (remainTime == 0)
			{
				strTime = StringManager.Instance().GetString("s2288");
			}
			else
			{
				strTime = StringManager.Instance().TimeToStr(remainTime, true);
			}

			util.GetComponent<UILabel>(gameObject, "Panel/new/des/Label_time").text = strTime;

			yield return new WaitForSeconds(1f);
		}
	}

	private bool IsMyInfo(RANK_REWARD_LADDER_INFO info)
	{
		LadderRankInfo rankInfo = FriendManager.instance._RankInfoLadder;
		if (rankInfo == null || !rankInfo.IsValid())
			return false;

		int rank = rankInfo.curWeekLadderRank;
		int grade = rankInfo.curWeekLadderGrade;
		// Rows are highlighted only on the tab of the player's own grade, so a matching rank_id
		// under another tab never marks a row.
		if (grade != (int)_curTabGrade)
			return false;

		RANK_REWARD_LADDER_INFO myInfo = DataManager.instance.GetContainsRankRewardLadderInfo(grade, rank);
		if (myInfo == null)
			return false;

		return myInfo.rank_id == info.rank_id;
	}

	private void OnGridItemActive(int index, GameObject go)
	{
		ITEM_lobby_popup_ranking_reward_ladder_list item = util.GetOrAddComponent<ITEM_lobby_popup_ranking_reward_ladder_list>(go);
		// Grid objects are reused, so the item component is fetched, or added the first time, and
		// re-initialized with the entry at this index and whether it is the player's own reward.
		item.Initialize(_rewardLadderList[index], IsMyInfo(_rewardLadderList[index]));
	}

	private void SelectTab(int num)
	{
		// _curTabGrade is set first because IsMyInfo compares against it while the grid rebuilds
		// the rows.
		if (num == 0) _curTabGrade = ObveVik.Packet.LADDER_GRADE.CHAMPION;
		else if (num == 1) _curTabGrade = ObveVik.Packet.LADDER_GRADE.PLATINUM;
		else _curTabGrade = ObveVik.Packet.LADDER_GRADE.GOLD;

		for (int i = 0; i < _arrBtnTab.Length; i++)
		{
			_arrBtnTab[i].SetOn(num == i);
		}

		// A fresh list is taken from this grade's map values before ItemLoad, since the row
		// callback indexes this list at the positions the grid asks for.
		_rewardLadderList = DataManager.instance._rankRewardLadderInfoMap[(int)_curTabGrade].Values.ToList();
		ItemLoad();
		MyInfoSetting();
	}

	public void OnButton_btn_close(GameObject btnobj)
	{
		// The back key, the board and the close button all route here, so the flag stops a second
		// call from closing the popup again.
		if (_isClosing)
			return;

		_isClosing = true;
		CoroutineEx.StopAllCoroutineEx(this);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_reward_info(GameObject btnobj)
	{
		// Returns without opening anything while a reward info popup is already open, so repeated
		// clicks open only one.
		if (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.RANK_REWARD_INFO) != null)
			return;

		PopupManager.ShowPopupEx(new PopupInfo() { isLock = true, popupType = PopupManager.POPUPTYPE.RANK_REWARD_INFO });
	}

	private void OnButton_btn_tab0(GameObject go)
	{
		SelectTab(0);
	}

	private void OnButton_btn_tab1(GameObject go)
	{
		SelectTab(1);
	}

	private void OnButton_btn_tab2(GameObject go)
	{
		SelectTab(2);
	}

}
