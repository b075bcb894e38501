/*
 * Shows a scrolling list of hall-of-fame tournaments, each with its winner's profile, a replay
 * button and a reward badge. On initialization the popup asks the game server for the account's
 * reward list. When that reply arrives it maps every hall-of-fame id to its row, asks the web
 * server for the winners' profiles as one comma-separated key string, and sizes a reusable grid to
 * the hall-of-fame list. Rows are filled as the grid activates them, and the profile callback
 * fills any row already showing. This way winner info reaches the rows whether the profiles or the
 * rows come first. Both paths share the row map, the user-info map and the reward list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class POPUP_lobby_popup_hall_of_fame : POPUP_Base
{
    /// <summary>
    /// Recycling grid: it keeps a few row objects and rebinds them to data indexes through
    /// OnGridItemActive.
    /// </summary>
    private UIGridReuse _grid = null;
    /// <summary>
    /// Maps each hall-of-fame id to the row component currently showing it. The value is null while
    /// no active row shows that id.
    /// </summary>
    private Dictionary<int, lobby_popup_hall_of_fame_item> _HallofFameItemDataMap = null;
    /// <summary>
    /// Winner profiles keyed by _userkey32. It stays null until a profile request succeeds, and
    /// OnGridItemActive checks for that.
    /// </summary>
    private Dictionary<long, UserInfo> _userInfoMap = null;
    /// <summary>
    /// Ids from the server's reward-list reply. OnGridItemActive reads it without a null check,
    /// which works because the grid is only initialized after this is assigned.
    /// </summary>
    private List<int> _hallofFameRewardList = null;

    public override void OnInitialized()
    {
        base.OnInitialized();

        this.InitComponent();

        // Nothing else is set up here. The grid, profile request and close handlers all wait for
        // the GC_HALL_OF_FAME_REWARD_LIST reply handled below.
        NetworkProcess.Instance().Send_CG_HALL_OF_FAME_REWARD_LIST(GameGlobal.Instance()._account_Seq);
    }

    void InitComponent()
    {
        this._grid = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "Panel/ScrollView/Grid"));
    }

    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);

        switch (packetType)
        {
            case Packet_GC.PACKET_GC.GC_HALL_OF_FAME_REWARD_LIST:
                {
                    P_GC_HALL_OF_FAME_REWARD_LIST packet = packetObj as P_GC_HALL_OF_FAME_REWARD_LIST;
                    // It must be stored before the grid is initialized a few lines below, because
                    // row activation reads it.
                    this._hallofFameRewardList = packet.rewardList;

                    this._HallofFameItemDataMap = new Dictionary<int, lobby_popup_hall_of_fame_item>();

                    StringBuilder stringBuilder = new StringBuilder();

                    for (int i = 0; i < DataManager.instance._hallofFameList.Count; ++i)
                    {
                        // Every id gets a null entry up front, so the indexer lookups in
                        // OnFinishSendGetUsersInfo always find the key. A duplicate id in the list
                        // would make Add throw.
                        this._HallofFameItemDataMap.Add(DataManager.instance._hallofFameList[i].id, null);

                        // Only positive winner keys are requested. For winners 12, 0 and 40 the
                        // string becomes "12,40," with a trailing comma.
                        if (0 < DataManager.instance._hallofFameList[i].winnerSeq)
                        {
                            stringBuilder.Append(string.Format("{0},", DataManager.instance._hallofFameList[i].winnerSeq));
                        }
                    }

                    // The reply comes back through OnFinishSendGetUsersInfo. It can arrive before
                    // or after rows become active, and both orders are handled.
                    WebNetworkMgr.instance.SendGetUsersInfo(OnFinishSendGetUsersInfo, stringBuilder.ToString(), true);

                    this._grid._Prefab = ResourceManager.Load("Prefab/GUI/Lobby/LOBBY_POPUP_HALL_OF_FAME_LIST") as GameObject;
                    this._grid.Initialize(OnGridItemActive);
                    // The grid gets the total row count, and rows are bound on demand through
                    // OnGridItemActive.
                    this._grid.ResetPosition(DataManager.instance._hallofFameList.Count);

                    // The close button and back-key handler are attached only once the reply has
                    // arrived.
                    UIEventListener.Get(util.Find(gameObject, "Panel/btn_close")).onClick = OnButton_btn_Close;

                    // The back key calls the method by this name string, so renaming
                    // OnButton_btn_Close means changing this string too.
                    BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_Close");
                }
                break;
        }
    }

    void OnGridItemActive(int index, GameObject go)
    {
        util.GetOrAddComponent<UIDragScrollView>(go);

        // The map entry is overwritten with the component currently showing this index, and any
        // other id still pointing at this recycled GameObject is cleared.
        lobby_popup_hall_of_fame_item item = util.GetOrAddComponent<lobby_popup_hall_of_fame_item>(go);
        // The keys are copied into a list first, because assigning through the indexer while
        // enumerating the live key collection would invalidate the enumerator.
        foreach (int key in new List<int>(this._HallofFameItemDataMap.Keys))
        {
            if (this._HallofFameItemDataMap[key] == item)
            {
                this._HallofFameItemDataMap[key] = null;
            }
        }
        this._HallofFameItemDataMap[DataManager.instance._hallofFameList[index].id] = item;
        // Initialize resets the row to its tournament name with an empty picture, so a recycled
        // row shows no stale winner until SetInfo runs.
        this._HallofFameItemDataMap[DataManager.instance._hallofFameList[index].id].Initialize(DataManager.instance._hallofFameList[index]);

        // The profile is applied only if the web reply succeeded and included this winner. Rows
        // whose winnerSeq is zero were never requested, so they keep the empty picture.
        if (null != this._userInfoMap && this._userInfoMap.ContainsKey(DataManager.instance._hallofFameList[index].winnerSeq) && null != this._userInfoMap[DataManager.instance._hallofFameList[index].winnerSeq])
        {
            this._HallofFameItemDataMap[DataManager.instance._hallofFameList[index].id].SetInfo(this._userInfoMap[DataManager.instance._hallofFameList[index].winnerSeq]);
        }

        // This is a linear search for the row id in the reward list. Given the list [3, 7], row 7
        // calls SetReward(false) and returns early, while row 5 falls through and calls
        // SetReward(true).
        for (int i = 0; i < this._hallofFameRewardList.Count; ++i)
        {
            if (this._hallofFameRewardList[i] == DataManager.instance._hallofFameList[index].id)
            {
                this._HallofFameItemDataMap[DataManager.instance._hallofFameList[index].id].SetReward(false);

                return;
            }
        }

        this._HallofFameItemDataMap[DataManager.instance._hallofFameList[index].id].SetReward(true);
    }

    // 유저 목록의 정보를 가져오고 업데이트 합니다.
    void OnFinishSendGetUsersInfo(ObveVik.PacketWrapper packetWrapper)
    {
        // On failure _userInfoMap stays null, so active rows keep the empty profile and later rows
        // skip SetInfo.
        if (packetWrapper._Success)
        {
            // Each successful reply replaces the whole map rather than merging into it.
            this._userInfoMap = new Dictionary<long, UserInfo>();

            ObveVik.Packet.ReceiveGetUsersInfoPacket rp = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
            for (int cnt = 0; cnt < rp.lstUserInfo.Count; cnt++)
            {
                UserInfo userInfo = FriendManager.instance.UpdateUserPic(rp.lstUserInfo[cnt]);
                // Every hall-of-fame entry won by this user key is collected; the list is empty
                // when there is none.
                List<HALL_OF_FAME_DATA> dataList = DataManager.instance._hallofFameList.FindAll(x => x.winnerSeq == rp.lstUserInfo[cnt].userkey);
                userInfo.picture_reject_flag = rp.lstUserInfo[cnt].picture_reject_flag;
                userInfo.picture_url = rp.lstUserInfo[cnt].picture_url;

                if (!rp.lstUserInfo[cnt].picture_reject_flag)
                {// 승인이 안된 사진인 경우에는 캐싱을 하지 않습니다.
                    StartCoroutine(TextureManager.instance.CoDownloadOrCashingTexture(rp.lstUserInfo[cnt].picture_url));
                }

                foreach (HALL_OF_FAME_DATA data in dataList)
                {
                    // Rows not currently showing are skipped. They pick up the profile from
                    // _userInfoMap when the grid activates them.
                    if (null != this._HallofFameItemDataMap[data.id])
                    {
                        this._HallofFameItemDataMap[data.id].SetInfo(userInfo);
                    }
                }

                // Add throws if the reply holds the same key twice.
                this._userInfoMap.Add(userInfo._userkey32, userInfo);
            }
        }
    }

    public override void OnReceiveOCPacket(Packet_OC.PACKET_OC packetType, object packetObj)
    {
        base.OnReceiveOCPacket(packetType, packetObj);

        switch (packetType)
        {
            case Packet_OC.PACKET_OC.OC_LOGIN:
                {
                    // A login event closes the popup.
                    PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
                }
                break;
        }
    }

    void OnButton_btn_Close(GameObject go)
    {
        // "홀오브 팸에 생각박아!" 미션을 체크해야 합니다.
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
        // The mission notice is sent after the close call, so it is still sent even though the
        // popup is being closed.
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_MOVE_HALL_OF_FRAME);
    }

    // 그리드 내부 아이템 클래스
    private class lobby_popup_hall_of_fame_item : MonoBehaviour
    {
        /// <summary>
        /// This is set by Initialize. SetInfo, SetReward and both replay handlers read it, so
        /// Initialize must run before any of them.
        /// </summary>
        HALL_OF_FAME_DATA _data = null;

        private UILabel _lbTournamentName = null;

        private UILabel _lbUserName = null;

        private GameObject _goBtnReplay = null;
        private GameObject _goBtnReplay_disable = null;

        private ITEM_UserPic _userpPic = null;
        private UITexture _texNationalFlag = null;
        private UITexture _texUserPic = null;
        private UITexture _texUserSex = null;
        private UITexture _texUserFrame = null;

        private GameObject _goReward = null;
        private UITexture _textureReward = null;
        private UILabel _lblReward = null;

        public void Initialize(HALL_OF_FAME_DATA data)
        {
            this._data = data;
            // The child lookups and the profile prefab setup run again each time the grid rebinds
            // this row.
            this.InitComponent();
            this._lbTournamentName.text = StringManager.Instance().GetString(this._data.tournamentName);

            this._userpPic.SetEmpty();
        }

        void InitComponent()
        {
            this._lbTournamentName = util.GetComponent<UILabel>(gameObject, "lb_tournament_name");
            this._lbUserName = util.GetComponent<UILabel>(gameObject, "lb_id");

            PrefabInstance p = util.GetComponent<PrefabInstance>(gameObject, "PI_profile");
            p.Initialize();

            this._userpPic = util.GetOrAddComponent<ITEM_UserPic>(p.Instance);
            this._userpPic.Initialize();

            this._texNationalFlag = util.GetComponent<UITexture>(gameObject, "national_flag/flag");
            this._texUserPic = util.GetComponent<UITexture>(p.Instance, "Texture");
            this._texUserSex = util.GetComponent<UITexture>(p.Instance, "frame/sex");
            this._texUserFrame = util.GetComponent<UITexture>(p.Instance, "frame/frame");

            this._goBtnReplay = util.Find(gameObject, "btn_replay");
            this._goBtnReplay_disable = util.Find(gameObject, "btn_replay_disable");

            this._goReward = util.Find(gameObject, "cpature_reward");
            this._textureReward = util.GetComponent<UITexture>(this._goReward, "ico");
            this._lblReward = util.GetComponent<UILabel>(this._goReward, "Label");
        }

        public void SetInfo(UserInfo userInfo)
        {
            this._lbTournamentName.text = StringManager.Instance().GetString(this._data.tournamentName);
            this._lbUserName.text = userInfo.nickname;

            // 국기
            this._userpPic.SetNationalFlagOnOff(false);
            util.SetNationalFlag(this._texNationalFlag, userInfo.mcc, false);

            // 프로필 사진
            util.SetUserPicFromCache(_texUserPic, _texUserSex, _texUserFrame, (long)userInfo._userkey32);

            // replayType 0 shows the disabled button, 1 replays the server record and 2 opens a
            // web link. Any other value leaves both buttons in whatever state they already had.
            if (0 == this._data.replayType)
            {
                this._goBtnReplay.SetActive(false);
                this._goBtnReplay_disable.SetActive(true);
            }
            else if (1 == this._data.replayType)
            {
                this._goBtnReplay.SetActive(true);
                this._goBtnReplay_disable.SetActive(false);

                // Assigning onClick replaces any earlier handler, so a recycled row that switches
                // replay type keeps only the new one.
                UIEventListener.Get(this._goBtnReplay).onClick = OnButton_Replay_ServerData;
            }
            else if (2 == this._data.replayType)
            {
                this._goBtnReplay.SetActive(true);
                this._goBtnReplay_disable.SetActive(false);

                UIEventListener.Get(this._goBtnReplay).onClick = OnButton_Replay_URL;
            }
        }

        void OnButton_Replay_ServerData(GameObject go)
        {
            // The tournament id is stored globally before the record request is sent.
            GameGlobal.Instance()._observeTournamentID = this._data.id;

            NetworkProcess.Instance().Send_CG_TOURNAMENT_TOP_RECORD(this._data.id);
        }

        void OnButton_Replay_URL(GameObject go)
        {
            string url = string.Empty;
            // The link is chosen by the current UI language. Any language other than these five
            // leaves url empty, and the click then does nothing.
            if (ResourceManager.LANGUAGE_TYPE.LT_KOREAN == ResourceManager.LangType)
            {
                url = this._data.link_kr;
            }
            else if (ResourceManager.LANGUAGE_TYPE.LT_ENGLISH == ResourceManager.LangType)
            {
                url = this._data.link_en;
            }
            else if (ResourceManager.LANGUAGE_TYPE.LT_JAPANESE == ResourceManager.LangType)
            {
                url = this._data.link_jp;
            }
            else if (ResourceManager.LANGUAGE_TYPE.LT_CHINESE == ResourceManager.LangType)
            {
                url = this._data.link_cs;
            }
            else if (ResourceManager.LANGUAGE_TYPE.LT_TAIWAN == ResourceManager.LangType)
            {
                url = this._data.link_ct;
            }

            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            UnityEngine.Application.OpenURL(url);
        }

        public void SetReward(bool isReward)
        {
            // The reward badge exists only for replayType 1. For every other type it is hidden
            // whatever isReward says.
            if (1 != this._data.replayType)
            {
                this._goReward.SetActive(false);

                return;
            }
            this._goReward.SetActive(isReward);

            // The icon and amount come from the single DataManager._hallofFameReward, so every row
            // shows the same reward. They are also written while the badge is hidden.
            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)DataManager.instance._hallofFameReward.reward_ItemType, 0);
            UtilForNGUI.SetTexture2(this._textureReward, textureName);
            this._lblReward.text = "+" + DataManager.instance._hallofFameReward.reward_iteminfo_value;
        }
    }
}
