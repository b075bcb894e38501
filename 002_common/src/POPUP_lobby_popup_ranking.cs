/*
 * Shows a ranking popup with three tabs (own ladder standing, best ladder list, asset ranking), a
 * reward panel for the player's ladder grade, and a countdown to the next weekly reset.
 * OnInitialized binds the UI and sets the season title. It then starts a chain of server requests
 * (best ladder list, my ladder list, my asset info, asset list, then the asset reward load) and a
 * coroutine that waits for that chain to set _webDataLoaded before opening the own-ladder tab.
 * SetState changes _tabType and calls Refresh, which toggles lists and tabs, fills the pinned own
 * row and sizes the reused grid. The grid then calls OnGridItemActive for each row, which reads
 * the list that matches the current tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MLog = GodLib.MLog;

public class POPUP_lobby_popup_ranking : POPUP_Base
{

    /// <summary>
    /// NONE is the starting value of _tabType, so the first SetState call always refreshes.
    /// </summary>
    enum TAB_TYPE
    {
        NONE,
        LADDER_MY,
        LADDER_BEST,
        ASSET,
    };

    TAB_TYPE _tabType;

    /// <summary>
    /// Number of reward slots for a grade; it sizes the three reward arrays in Comp.
    /// </summary>
    private const int _maxReward = 3;

    Comp _c = new Comp();

    /// <summary>
    /// Bound UI: tab buttons, three reused grids with their list roots, title and countdown labels,
    /// the pinned own-rank row, the network error view and the grade reward panel.
    /// </summary>
    public class Comp
    {
        public UIDefine.BtnTab _tabMy = new UIDefine.BtnTab();
        public UIDefine.BtnTab _tabBest = new UIDefine.BtnTab();
        public UIDefine.BtnTab _tabAsset = new UIDefine.BtnTab();

        public UIGridReuse      _gridReuseMy;
        public UIGridReuse      _gridReuseBest;
        public UIGridReuse      _gridReuseAsset;

        public GameObject       _goMy;
        public GameObject       _goBest;
        public GameObject       _goAsset;

        public UILabel _lblTitle;
        public UILabel _lblRemainTime;

        public ITEM_lobby_popup_ranking_list _itemMy;

        public GameObject _goNetworkError;

        // 보상
        public UIDefine.LadderGradeImage   _ladderGrade = new UIDefine.LadderGradeImage();
        public UILabel  _lblGradeDesc;
        public UIGrid   _gridReward;
        public GameObject[]     _goReward = new GameObject[_maxReward];
        public ITEM_alltype_icon[]    _itemReward = new ITEM_alltype_icon[_maxReward];
        public UILabel[]        _lblReward = new UILabel[_maxReward];
    }

    void InitComponent()
    {
        _c._tabMy.Init((util.Find(gameObject, "tab/my")));
        _c._tabBest.Init((util.Find(gameObject, "tab/best")));
        _c._tabAsset.Init((util.Find(gameObject, "tab/joy")));

        _c._goMy = util.Find(gameObject, "ranking/list_my");
        _c._goBest = util.Find(gameObject, "ranking/list_best");
        _c._goAsset = util.Find(gameObject, "ranking/list_joy");

        // All three grids use the same row prefab and callback; OnGridItemActive tells them apart
        // by _tabType.
        _c._gridReuseMy = (util.Find(gameObject, "ranking/list_my/Scroll View/Grid")).GetOrAddComponent<UIGridReuse>();
        _c._gridReuseMy._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_LIST") as GameObject;
        _c._gridReuseMy.Initialize(OnGridItemActive);

        _c._gridReuseBest = (util.Find(gameObject, "ranking/list_best/Scroll View/Grid")).GetOrAddComponent<UIGridReuse>();
        _c._gridReuseBest._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_LIST") as GameObject;
        _c._gridReuseBest.Initialize(OnGridItemActive);

        _c._gridReuseAsset = (util.Find(gameObject, "ranking/list_joy/Scroll View/Grid")).GetOrAddComponent<UIGridReuse>();
        _c._gridReuseAsset._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_LIST") as GameObject;
        _c._gridReuseAsset.Initialize(OnGridItemActive);


        _c._lblTitle = util.GetComponent<UILabel>(gameObject, "title/lb_title");
        _c._lblRemainTime = util.GetComponent<UILabel>(gameObject, "title/lb_time");



        _c._itemMy = util.GetOrAddComponent<ITEM_lobby_popup_ranking_list>(gameObject, "ranking/rank_list_my");

        _c._ladderGrade.Initialize((util.Find(gameObject, "info/grade_info/grade")));
        _c._lblGradeDesc = util.GetComponent<UILabel>(gameObject, "info/grade_info/lb_desc");
        _c._gridReward = util.GetComponent<UIGrid>(gameObject, "info/reward_info/reward");
        // Reward slots are found as reward_01 to reward_03; each slot's PrefabInstance is
        // initialized before its Instance is read to get the icon component.
        for (int i = 0; i < _c._itemReward.Length; ++i)
        {
            _c._goReward[i] = util.Find(gameObject, "info/reward_info/reward/reward_0" + (i + 1).ToString());
            var prefab = util.GetComponent<PrefabInstance>(_c._goReward[i], "item");
            prefab.Initialize();
            _c._itemReward[i] = util.GetOrAddComponent<ITEM_alltype_icon>(prefab.Instance);
            _c._lblReward[i] = util.GetComponent<UILabel>(_c._goReward[i], "lb_num");
        }

        _c._goNetworkError = util.Find(gameObject, "ranking/error_network");

        UIEventListener.Get(_c._tabMy._Go).onClick = this.OnButton_btn_rank_ladder_my;
        UIEventListener.Get(_c._tabBest._Go).onClick = this.OnButton_btn_rank_ladder_best;
        UIEventListener.Get(_c._tabAsset._Go).onClick = this.OnButton_btn_rank_asset;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = this.OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "info/reward_info/btn_reward_view")).onClick = this.OnButton_btn_reward;
        UIEventListener.Get(util.Find(gameObject, "ranking/rank_list_my/btn_myrank_view")).onClick = this.OnButton_btn_myrank_view;
        UIEventListener.Get(util.Find(gameObject, "info/grade_info/btn_guide")).onClick = this.OnButton_btn_guide;

        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();
        util.SetEmpty(_c);

        // 맨 위에 시즌 정보
        {
            var lt = DataManager.instance.GetCurrentLadderTitleInfo();
            // Without current ladder title info, the title label is not written here.
            if (lt != null)
            {
                string seasonText = StringManager.Instance().GetString(lt.name_index);
                _c._lblTitle.text = StringManager.Instance().GetSpecialString("s2691", seasonText, lt.league_num);
            }
        }    

        LoadLadderWebData();

		// The coroutine checks the flag once per frame; if a request in the chain fails or the
		// popup is disconnected, the flag stays false and no tab is selected.
		StartCoroutine(Co_LoadWebDataAndRefresh());

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

	IEnumerator Co_LoadWebDataAndRefresh()
	{
		while (false == _webDataLoaded)
		{
			yield return null;
		}

		SetState(TAB_TYPE.LADDER_MY); // 기본은 내 순위
	}

	/// <summary>
	/// Set only in the innermost callback of LoadAssetWebData, after every request has succeeded.
	/// </summary>
	bool _webDataLoaded = false;

    void Refresh()
    {
        // For the three real tab values exactly one list root and one tab is on; NONE turns them
        // all off.
        _c._goAsset.gameObject.SetActive(_tabType == TAB_TYPE.ASSET);
        _c._goBest.gameObject.SetActive(_tabType == TAB_TYPE.LADDER_BEST);
        _c._goMy.gameObject.SetActive(_tabType == TAB_TYPE.LADDER_MY);

        _c._tabAsset.SetOn(_tabType == TAB_TYPE.ASSET);
        _c._tabBest.SetOn(_tabType == TAB_TYPE.LADDER_BEST);
        _c._tabMy.SetOn(_tabType == TAB_TYPE.LADDER_MY);

        // The pinned own row shows on the own-ladder and asset tabs but not on the best tab.
        _c._itemMy.gameObject.SetActive(_tabType == TAB_TYPE.LADDER_MY || _tabType == TAB_TYPE.ASSET);


        // Fallback row for the player built from owner info. It is used when the player is missing
        // from the fetched list, with rank and points taken from the weekly summary instead.
        UserInfo tempInfo = new UserInfo();
        tempInfo.userkey = GameGlobal.Instance()._account_Seq;
        tempInfo.rank = -1;
        tempInfo.rankpoint = -1;
        tempInfo.nickname = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
        tempInfo.guildname = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.guildName);

        if (_tabType == TAB_TYPE.LADDER_MY)
        {
            // The player's own entry is matched by account number; a list entry is used in
            // preference to the fallback.
            UserInfo my = FriendManager.instance._RankInfoLadder.lstUserInfoMy.Find(x => { return x.userkey == GameGlobal.Instance()._account_Seq; });

            if (my == null)
            {
                my = tempInfo;
                my.rank = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
                my.rankpoint = FriendManager.instance._RankInfoLadder.curWeekLadderPoint;
            }
            _c._itemMy.Initialize(my, ITEM_lobby_popup_ranking_list.TYPE.LADDER, true);
            _c._gridReuseMy.Refresh(FriendManager.instance._RankInfoLadder.lstUserInfoMy.Count);

            // An empty list shows the network error view.
            _c._goNetworkError.SetActive(FriendManager.instance._RankInfoLadder.lstUserInfoMy.Count == 0);
        }
        else if (_tabType == TAB_TYPE.LADDER_BEST)
        {
            _c._gridReuseBest.Refresh(FriendManager.instance._RankInfoLadder.lstUserInfoBest.Count);

            _c._goNetworkError.SetActive(FriendManager.instance._RankInfoLadder.lstUserInfoBest.Count == 0);
        }
        else if (_tabType == TAB_TYPE.ASSET)
        {
            UserInfo my = FriendManager.instance._RankInfoAsset.lstUserInfo.Find(x => { return x.userkey == GameGlobal.Instance()._account_Seq; });
            if (my == null)
            {
                my = tempInfo;
                my.rank = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank;
                my.rankpoint = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rankpoint;
            }

            _c._itemMy.Initialize(my, ITEM_lobby_popup_ranking_list.TYPE.ASSET, true);
            _c._gridReuseAsset.Refresh(FriendManager.instance._RankInfoAsset.lstUserInfo.Count);

            _c._goNetworkError.SetActive(FriendManager.instance._RankInfoAsset.lstUserInfo.Count == 0);
        }

        {// 보상
            // The reward panel depends only on the player's ladder grade, not on the current tab.
            Define.RANK_LADDER_GROUP_GRADE grade = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade;
            _c._ladderGrade.Set(grade);
            _c._lblGradeDesc.text = StringManager.Instance().GetString(GetGradeDescStringIndex(grade));

            // Uses the first reward info for the grade, so the map must contain that grade's key.
            var rewardInfo = DataManager.instance._groupRankRewardInfoMap[(int)grade][0];
            for (int i = 0; i < _c._itemReward.Length; ++i)
            {
                var ritem = rewardInfo.rewardItemInfo[i];
                // A negative item id hides the slot and clears its label; shown slots get an icon
                // and a count text derived from item type and value, and the grid is repositioned
                // afterwards.
                if (ritem.reward_iteminfoID >= 0)
                {
                    _c._goReward[i].SetActive(true);
                    _c._itemReward[i].Initialize(ritem);
                    _c._lblReward[i].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)ritem.reward_ItemType, ritem.reward_iteminfo_value);
                }
                else
                {
                    _c._goReward[i].SetActive(false);
                    _c._lblReward[i].text = string.Empty;
                }
            }
            _c._gridReward.Reposition();
        }

        util.StartSingleCoroutine(this, Co_RemainTime());
    }

    IEnumerator Co_RemainTime()
    {
        string strTime = string.Empty;

        // 나의 왕좌 랭킹에 대한 
		if (!FriendManager.instance._RankInfoLadder._received)
		{
			yield break;
		}

        while (true)
        {
            // The time left until the next weekly reset is floored at zero; zero shows a fixed
            // string, otherwise a prefix plus the formatted time, updated every second.
            long remainTime = GameGlobal.Instance().lastSeasonRankRecord.nextWeekRankTime - TimeManager.GetCurrntUTCTime();
            remainTime = System.Math.Max(0L, remainTime);

            if (remainTime == 0)
            {
                strTime = StringManager.Instance().GetString("s2288");
            }
            else
            {
                string timeStr = StringManager.Instance().GetString("s1954");
                strTime = StringManager.Instance().TimeToStr(remainTime);
                strTime = string.Format("{0} {1}", timeStr, strTime);
            }

            _c._lblRemainTime.text = strTime;

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Maps each ladder grade to its description key, challenger as 1 down to bronze as 7; any
    /// other value gets unrank_desc.
    /// </summary>
    string GetGradeDescStringIndex(Define.RANK_LADDER_GROUP_GRADE grade)
    {
        switch (grade)
        {
        case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER:
                return "grade_desc_1";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER:
                return "grade_desc_2";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND:
                return "grade_desc_3";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM:
                return "grade_desc_4";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD:
                return "grade_desc_5";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER:
                return "grade_desc_6";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE:
                return "grade_desc_7";
        default:
            return "unrank_desc";
        }
    }

    /// <summary>
    /// index is a row in the current tab's list; the grid row count came from that same list in
    /// Refresh.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        ITEM_lobby_popup_ranking_list listitem = go.GetOrAddComponent<ITEM_lobby_popup_ranking_list>();

        if (_tabType == TAB_TYPE.ASSET)
        {
            listitem.Initialize(FriendManager.instance._RankInfoAsset.lstUserInfo[index], ITEM_lobby_popup_ranking_list.TYPE.ASSET);
        }
        else if (_tabType == TAB_TYPE.LADDER_BEST)
        {
            listitem.Initialize(FriendManager.instance._RankInfoLadder.lstUserInfoBest[index], ITEM_lobby_popup_ranking_list.TYPE.LADDER);
        }
        else if (_tabType == TAB_TYPE.LADDER_MY)
        {
            listitem.Initialize(FriendManager.instance._RankInfoLadder.lstUserInfoMy[index], ITEM_lobby_popup_ranking_list.TYPE.LADDER);
        }
        else
        {
            // Reached only while _tabType is still NONE.
            MLog.LogError("Invalid rank type: " + _tabType);
        }
    }

    /// <summary>
    /// A call for the tab already shown returns without refreshing.
    /// </summary>
    void SetState(TAB_TYPE type)
    {
        if (_tabType == type)
            return;
        _tabType = type;

        Refresh();
    }

    /// <summary>
    /// Requests run one after another; each callback stops the chain on failure or when the popup
    /// is disconnected.
    /// </summary>
    void LoadLadderWebData()
    {
        FriendManager.instance.SendGetBestRankLaddertList(success2 => 
        {
            if (!success2 || util.Disconnected(this))
            {
                return;
            }

            FriendManager.instance.SendGetMyRankLaddertList(success3 =>
            {
                if (!success3 || util.Disconnected(this))
                {
                    return;
                }

                LoadAssetWebData();
            });
        });
    }

    void LoadAssetWebData()
    {
        FriendManager.instance.SendGetMyRankAssetInfo(success =>
        {
            if (!success || util.Disconnected(this))
            {
                return;
            }

            FriendManager.instance.SendGetRankAssetList(success2 =>
            {
                if (!success2 || util.Disconnected(this))
                {
                    return;
                }

                // The asset reward info for the week starting at this week's rank time is loaded
                // before the flag is set.
                long weekStartDate = GameGlobal.Instance().lastSeasonRankRecord.thisWeekRankTime;
                DataManager.instance.LoadRankRewardAssetInfo(weekStartDate);

                _webDataLoaded = true;
            });
        });
    }

    void OnButton_btn_rank_asset(GameObject btnobj)
    {
        if (TAB_TYPE.ASSET == _tabType)
            return;

        SetState(TAB_TYPE.ASSET);
    }

    void OnButton_btn_rank_ladder_my(GameObject btnobj)
    {
        if (TAB_TYPE.LADDER_MY == _tabType)
            return;

        SetState(TAB_TYPE.LADDER_MY);
    }

    void OnButton_btn_rank_ladder_best(GameObject btnobj)
    {
        if (TAB_TYPE.LADDER_BEST == _tabType)
            return;

        SetState(TAB_TYPE.LADDER_BEST);
    }

    void OnButton_btn_img(GameObject go)
    {
        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.USER_INFO;
        info.arg = GameGlobal.Instance().OwnerInfo.accountSeq;
        PopupManager.Instance.ShowPopup(info);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);

        // Closing also sends a mission notice for visiting the ranking menu.
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_MOVE_RANKING_MENU);
    }

    void OnButton_btn_reward(GameObject btnobj)
    {
        // The asset tab opens the reward popup on its asset page; both ladder tabs open its ladder
        // page.
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.RANK_REWARD,
            arg = _tabType == TAB_TYPE.ASSET ? POPUP_lobby_popup_ranking_reward.TAB_TYPE.ASSET : POPUP_lobby_popup_ranking_reward.TAB_TYPE.LADDER
        });
    }

    void OnButton_btn_myrank_view(GameObject go)
    {
        // Any tab other than asset uses the own-ladder list and grid.
        var dataList = _tabType == TAB_TYPE.ASSET ? FriendManager.instance._RankInfoAsset.lstUserInfo : FriendManager.instance._RankInfoLadder.lstUserInfoMy;
        var gridReuse = _tabType == TAB_TYPE.ASSET ? _c._gridReuseAsset : _c._gridReuseMy;

        int index = dataList.FindIndex(x => { return x.userkey == GameGlobal.Instance()._account_Seq; });

        // Nothing scrolls when the player is not in the list; otherwise the player's row is
        // centred.
        if(index != -1)
        {
            gridReuse.MoveToLine(index, UIGridReuse.LINE_PIVOT.CENTER);
        }
    }

    void OnButton_btn_guide(GameObject go)
    {
        // The guide popup receives a bool, true only on the asset tab.
        bool asset = _tabType == TAB_TYPE.ASSET;
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.RANK_GUIDE,
            arg = asset
        });
    }
}
