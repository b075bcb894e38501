/*
 * Shows the league tournament winners for one ladder rank, with one rank tab per grade. A rank
 * choice goes to the server as a winner request. The reply reaches LoadWinnerPacket, which builds
 * the list of winner account numbers and asks the web service for their profiles.
 * OnFinishSendGetUsersInfo then fills _userMap and calls SetInfo. SetInfo lights the matching tab
 * and sizes one of two reusable grids. Both grids fill their rows through OnGridItemActive from
 * _winnerList and _userMap together.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUILeagueTournamentReward : UIRootEx
{
	/// <summary>
	/// Tab index i stands for rank i + 1; OnButton_btn_rank and SetInfo both rely on this mapping.
	/// </summary>
	private GameObject[] _btnRankTab;
    private GameObject _goRewardNormal;
    private UIGridReuse _gridNormal;
    private GameObject _goRewardChallenger;
    private UIGridReuse _gridChallenger;
    /// <summary>
    /// Rank 1 selects the challenger panel and grid; every other value selects the normal one.
    /// </summary>
    private int _selectedRank = 0;

    /// <summary>
    /// Winner account numbers in packet order; a row index in either grid is an index into this
    /// list.
    /// </summary>
    private List<long> _winnerList = new List<long>();
    /// <summary>
    /// Profiles keyed by userkey, rebuilt from scratch on every web reply.
    /// </summary>
    private Dictionary<long, UserInfo> _userMap = new Dictionary<long, UserInfo>();
    
    /// <summary>
    /// The winner request below runs on every Initialize, not just the first, so the list is
    /// refetched each time the screen opens.
    /// </summary>
    public override void Initialize()
    {
        if (_isInitialized == false)
        {
            base.Initialize();

            InitComponent();
        }

        // A ladder grade of zero or less, or exactly 8, falls back to asking for rank 1.
        if (GameGlobal.Instance().gameRecordInfo.ladder_grade > 0 && GameGlobal.Instance().gameRecordInfo.ladder_grade != 8)
            NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_WINNER(GameGlobal.Instance().gameRecordInfo.ladder_grade);
        else
            NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_WINNER(1);
    }

	private void InitComponent()
    {
        _btnRankTab = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Tabs are taken by child position 0 to 6 under "Anchor/tab", so that node needs at
            // least seven children in this order.
            _btnRankTab[i] = util.Find(gameObject, "Anchor/tab", false).transform.GetChild(i).gameObject;
            UIEventListener.Get(_btnRankTab[i]).onClick = OnButton_btn_rank;
        }

        _goRewardNormal = util.Find(gameObject, "Anchor/reward_normal");
        _gridNormal = util.GetOrAddComponent<UIGridReuse>(_goRewardNormal, "ScrollView/Grid");
        _gridNormal._Prefab = ResourceManager.Load("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_REWARD_LIST") as GameObject;
        // Both grids share OnGridItemActive, so both prefabs must carry the labels and PI_IMG
        // child that the row component looks up.
        _gridNormal.Initialize(OnGridItemActive, false);

        _goRewardChallenger = util.Find(gameObject, "Anchor/reward_challenger");
        _gridChallenger = util.GetOrAddComponent<UIGridReuse>(_goRewardChallenger, "ScrollView/Grid");
        _gridChallenger._Prefab = ResourceManager.Load("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_REWARD_CHALLENGER_LIST") as GameObject;
        _gridChallenger.Initialize(OnGridItemActive, false);

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
		// The back key is bound by method name as a string, so renaming OnButton_btn_back also
		// requires changing this string.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
	}

    public void LoadWinnerPacket(P_GC_LEAGUE_TOURNAMENT_WINNER winnerPacket)
    {
        _winnerList.Clear();

        _selectedRank = winnerPacket.rankLadderGrade;

        System.Text.StringBuilder userListString = new System.Text.StringBuilder();
        // All 512 slots are scanned and only positive entries are kept, which compacts gaps: slots
        // [0, 15, 0, 22] give a list {15, 22} and the query string "15,22," with its trailing
        // comma.
        for (int i = 0; i < 512; i++)
        {
            if(winnerPacket.accountSeq[i] > 0)
            {
                _winnerList.Add(winnerPacket.accountSeq[i]);
                userListString.AppendFormat("{0},", winnerPacket.accountSeq[i]);
            }
        }

        // The request is sent even when no winner was found, in which case the query string is
        // empty.
        WebNetworkMgr.instance.SendGetUsersInfo(OnFinishSendGetUsersInfo, userListString.ToString(), true);
    }

    private void SetInfo()
    {
        for (int i = 0; i < _btnRankTab.Length; i++)
        {
            // Only tab rank - 1 is turned on; rank 3 lights tab index 2, and a rank outside 1 to 7
            // leaves every tab off.
            if (_selectedRank - 1 == i)
            {
                util.Find(_btnRankTab[i], "off").SetActive(false);
                util.Find(_btnRankTab[i], "on").SetActive(true);
            }
            else
            {
                util.Find(_btnRankTab[i], "off").SetActive(true);
                util.Find(_btnRankTab[i], "on").SetActive(false);
            }
        }

        _goRewardNormal.SetActive(_selectedRank != 1);
        _goRewardChallenger.SetActive(_selectedRank == 1);

        // ResetPosition gets the count of winners, not of profiles, so rows without a profile stay
        // unfilled but still take space.
        if (_selectedRank == 1)
            _gridChallenger.ResetPosition(_winnerList.Count);
        else
            _gridNormal.ResetPosition(_winnerList.Count);
    }

    private void OnGridItemActive(int index, GameObject go)
    {      
        var listItem = util.GetOrAddComponent<LEAGUE_TOURNAMENT_REWARD_LIST>(go);
        // Rows whose seq is not a key in _userMap, or lie past the current list, are skipped.
        // Row number index + 1 is shown as the group number.
        UserInfo userInfo;
        if (index >= _winnerList.Count || _userMap.TryGetValue(_winnerList[index], out userInfo) == false)
            return;
        listItem.Initialized(userInfo, index + 1);
    }
    #region Button CallBack
    /// <summary>
    /// The map is cleared before the success check, so a failed reply leaves it empty and SetInfo
    /// is not called, and the visible tabs and grid stay as they were.
    /// </summary>
    private void OnFinishSendGetUsersInfo(ObveVik.PacketWrapper packetWrapper)
    {
        _userMap.Clear();

        if (packetWrapper._Success == true)
        {
            var userListPacket = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;

            for (int i = 0; i < userListPacket.lstUserInfo.Count; i++)
            {
                // Dictionary.Add throws if the reply lists the same userkey twice.
                _userMap.Add(userListPacket.lstUserInfo[i].userkey, userListPacket.lstUserInfo[i]);
            }

            SetInfo();
        }
    }

    /// <summary>
    /// The tab is matched by GameObject name, so tabs need distinct names; with no match, rank 0 is
    /// sent. The display does not change here and waits for the new winner packet.
    /// </summary>
    private void OnButton_btn_rank(GameObject btnObj)
    {
        int rank = 0;
        for(int i = 0; i < _btnRankTab.Length; i++)
        {
            if (_btnRankTab[i].name == btnObj.name)
                rank = i + 1;
        }

        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_WINNER(rank);
    }

    private void OnButton_btn_back(GameObject btnobj)
    {
        GameGlobal.Instance().PrevScene();
    }
    #endregion

    /// <summary>
    /// Row component that the grids reuse; its parts are looked up once, on the first Initialized
    /// call, and then only the values are refreshed.
    /// </summary>
    private class LEAGUE_TOURNAMENT_REWARD_LIST : MonoBehaviour
    {
        private bool _isInitialized = false;

        private ITEM_UserPic _itemUserPic = null;
        private UILabel _lblName = null;
        private UILabel _lblGuild = null;
        private UILabel _lblGroup = null;

        public void Initialized(UserInfo userInfo, int groupNum)
        {
            if (_isInitialized == false)
            {
                InitComponent();
                _isInitialized = true;
            }

            SetInfo(userInfo, groupNum);
        }

        private void InitComponent()
        {
            // The PI_IMG prefab instance has to be initialized before its Instance can receive the
            // ITEM_UserPic component.
            PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
            prefabInstance.Initialize();

            _itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(prefabInstance.Instance);

            _lblName = util.GetComponent<UILabel>(gameObject, "lb_name");
            _lblGuild = util.GetComponent<UILabel>(gameObject, "lb_guild");
            _lblGroup = util.GetComponent<UILabel>(gameObject, "lb_group");
        }

        private void SetInfo(UserInfo userInfo, int groupNum)
        {
            _itemUserPic.Initialize();
            _itemUserPic.Refresh(userInfo.userkey, userInfo.mcc);

            _lblName.text = userInfo.nickname;

            // A guild name equal to the literal text "null" is treated as no guild and shows an
            // empty label.
            if (userInfo.guildname != "null")
                _lblGuild.text = userInfo.guildname;
            else
                _lblGuild.text = string.Empty;

            // Shows the row number (index + 1 from the grid) followed by a fixed suffix.
            _lblGroup.text = groupNum + "조 우승!";
        }
    }
}
