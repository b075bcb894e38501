/*
 * Runs a friends popup with four tabs (friend list, recommended users, incoming requests, user
 * search), a gift-point gauge, and a recommender panel with two reward targets. Initialize wires
 * the widgets. OnInitialized reads the ARG, fills the gauge, and asks the server for the request
 * list, then the friend list; OnFinishLoadFriend then picks the first tab and requests recommend
 * info. SetState swaps tabs and rebuilds the visible list. The all-send/receive button starts a
 * chain: every server reply calls SendFriendSpointAll or ReceiveFriendSpointAll again while
 * _gpState stays ALL_SEND or ALL_RECEIVE.
 */
using ObveVik;
using System;
using System.Collections.Generic;
using UnityEngine;
public class POPUP_common_popup_community : POPUP_Base
{
    /// <summary>
    /// Tab selector. ADMIN, RECOMMENDED, REQUESTED and SEARCH each map to one tab. RECOMMENDER has
    /// no tab: it only makes SetUserRecommendInfo open the recommender panel by itself, and
    /// OnFinishLoadFriend opens the ADMIN tab for it. NONE is the default value of _state, so the
    /// first SetState call always goes through.
    /// </summary>
    public enum STATE
    {
        NONE,
        ADMIN,
        RECOMMENDED,
        REQUESTED,
        SEARCH,
        RECOMMENDER
    }

    /// <summary>
    /// Progress of the gift-point chain. ALL_SEND and ALL_RECEIVE keep the reply handlers calling
    /// the next step. NONE means the chain is idle.
    /// </summary>
    public enum GP_STATE
    {
        NONE,
        SEND,
        RECEIVE,
        ALL_SEND,
        ALL_RECEIVE,
    }

    /// <summary>
    /// Popup argument, cast from _PopupInfo.arg in OnInitialized. _State picks the starting tab.
    /// _OpenRewardPopup opens the gift-point reward popup on top of this one.
    /// </summary>
    public class ARG
    {
        public POPUP_common_popup_community.STATE _State;
        public bool _OpenRewardPopup;
    }

    /// <summary>
    /// Bundles one tab button (on/off sprites and a "new" badge) with its menu panel, scroll view
    /// and grid. _LstItem mirrors the row components created under the grid, so each add and remove
    /// must update both.
    /// </summary>
    private class Tab
    {
        private GameObject _goOn;
        private GameObject _goOff;
        private GameObject _goNew;
        private GameObject _goMenu;
        public GameObject _GoEmpty;
        public UIGrid _Grid;
        public UIScrollView _ScrollView;
        public List<ITEM_common_popup_community_list> _LstItem = new List<ITEM_common_popup_community_list>();

        public GameObject _Go { get; private set; }

        /// <summary>
        /// goEmpty may be null; the recommend and search tabs pass null, so only admin and
        /// requested code touches _GoEmpty. The "new" badge starts hidden until Refresh or
        /// RefreshRequested sets it.
        /// </summary>
        public void Init(GameObject go, GameObject goMenu, GameObject goEmpty)
        {
            this._Go = go;
            this._goMenu = goMenu;
            this._goOn = util.Find(go, "on", false);
            this._goOff = util.Find(go, "off", false);
            this._goNew = util.Find(go, "ico_new", false);
            this._goNew.SetActive(false);
            this._GoEmpty = goEmpty;
            this._Grid = util.GetComponent<UIGrid>(goMenu, "ScrollView/Grid", false);
            this._ScrollView = util.GetComponent<UIScrollView>(goMenu, "ScrollView", false);
        }

        /// <summary>
        /// Shows or hides the whole menu panel together with the tab's on/off look. SetState turns
        /// every tab off before turning one on, so only one panel is visible at a time.
        /// </summary>
        public void SetOn(bool flag)
        {
            this._goMenu.SetActive(flag);
            this._goOn.SetActive(flag);
            this._goOff.SetActive(!flag);
        }

        public void SetNew(bool flag)
        {
            this._goNew.SetActive(flag);
        }

        /// <summary>
        /// Each row is a fresh copy of the list prefab parented to the grid on the grid's layer.
        /// The row component is added at runtime and must receive InitItem before SetState, because
        /// the state is applied to the user just bound.
        /// </summary>
        public void AddUser(UserInfo userInfo, GameObject objItem, ITEM_common_popup_community_list.State state)
        {
            GameObject goItem = ResourceManager.Instantiate(objItem, this._Grid.transform, this._Grid.gameObject.layer, false);
            ITEM_common_popup_community_list item = goItem.AddComponent<ITEM_common_popup_community_list>();
            item.InitItem(userInfo);
            item.SetState(state);
            this._LstItem.Add(item);
        }

        public void ClearUser()
        {
            this._Grid.transform.DestroyChildren();
            this._LstItem.Clear();
        }

        /// <summary>
        /// The _LstItem lookup is only a fast exit when the user has no row. The real removal walks
        /// the grid's children, so a row present in the list but not under the grid is left in
        /// place. Object.Destroy only takes effect at the end of the frame, so the child is taken
        /// out of the grid first.
        /// </summary>
        public void RemoveUser(long seq)
        {
            ITEM_common_popup_community_list one = this._LstItem.Find((ITEM_common_popup_community_list x) => x._info.userkey == seq);
            if (one == null)
            {
                return;
            }
            List<Transform> childList = this._Grid.GetChildList();
            for (int i = 0; i < childList.Count; i++)
            {
                ITEM_common_popup_community_list listItem = childList[i].GetComponent<ITEM_common_popup_community_list>();
                // Grid children without a row component are skipped rather than dereferenced.
                if (!(listItem == null))
                {
                    if (listItem._info.userkey == seq)
                    {
                        this._Grid.RemoveChild(childList[i]);
                        this._LstItem.Remove(listItem);
                        UnityEngine.Object.Destroy(listItem.gameObject);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// repositionNow asks the grid to lay out its children again on its next update. The scroll
        /// view is looked up from the grid's parent and reset to its start position, so a rebuilt
        /// list opens scrolled to the top.
        /// </summary>
        public void Reposition()
        {
            this._Grid.repositionNow = true;
            UIScrollView scrollView = this._Grid.transform.parent.GetComponent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }

        /// <summary>
        /// Only the scroll view is hidden, not the tab's menu. This lets the recommender panel
        /// cover a tab and later hand it back through ShowGrid.
        /// </summary>
        public void HideGrid()
        {
            this._ScrollView.gameObject.SetActive(false);
        }

        public void ShowGrid()
        {
            this._ScrollView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Widgets and reward flag for one recommender target. It is a struct held in an array, so
    /// writes such as _recommend_info_data[idx]._can_recieve_reward = true change the array element
    /// in place; copying an element into a local variable and writing to that copy would not.
    /// </summary>
    private struct RecommendInfoData
    {
        /// <summary>
        /// Set by ShowUserRecommendInfo and RefreshRewardButtons. The reward button handlers send a
        /// claim only while this is true.
        /// </summary>
        public bool _can_recieve_reward;
        /// <summary>
        /// Holds the target level as text; the counting loops parse it back with int.Parse.
        /// InitRecommendInfo must fill it before any recommend info is shown.
        /// </summary>
        public UILabel _ui_lable_target_level;
        public UILabel _ui_lable_recommender_count;
        public GameObject _inactive_reward_btn;
        public UILabel _ui_label_inactive;
        public UITexture _ui_texture_reward;
        public UILabel _ui_label_reward_1;
        public UILabel _ui_label_reward_2;
    }

    private POPUP_common_popup_community.ARG _arg;
    private POPUP_common_popup_community.STATE _state;
    private POPUP_common_popup_community.Tab _tabAdmin = new POPUP_common_popup_community.Tab();

    private POPUP_common_popup_community.Tab _tabRecommend = new POPUP_common_popup_community.Tab();

    private POPUP_common_popup_community.Tab _tabRequested = new POPUP_common_popup_community.Tab();

    private POPUP_common_popup_community.Tab _tabSearch = new POPUP_common_popup_community.Tab();
   
    private UILabel _lblCount;

    private GameObject _goGp;

    private UILabel _lblGp;

    private UIProgressBar _pgbGp;

    private UILabel _lblGiftCount;
    private GameObject _goGiftCount;

    private UILabel _lblUserKey;

    private UIToggle _tgSearchByNickName;

    /// <summary>
    /// Backing field for _gpState; read and write it through the property so every change is
    /// logged.
    /// </summary>
    private POPUP_common_popup_community.GP_STATE _gpStateTemp;
    private GameObject _objItem;

    private GameObject _goBtnAllSend;

    private UIViewport _viewPort;

    private GameObject _goRecommendInfo;
    private UILabel _ui_recommender_name;
    private UILabel _ui_recommendee_count;

    private MojitoLocalize _mllTimeBoxMsg;

    /// <summary>
    /// Latest recommend-info packet. It stays null until SetUserRecommendInfo runs, and
    /// ShowUserRecommendInfo refuses to open while it is null.
    /// </summary>
    public P_GC_USER_RECOMMEND_INFO user_recommend_info;

    /// <summary>
    /// Starts true for each all-send run and is cleared by any send or receive that fires. If it is
    /// still true when nothing is left to receive, the "all failed" toast is shown.
    /// </summary>
    private bool _gpAllSendReceiveFailed = true;
    /// <summary>
    /// Index 0 is target_01 and index 1 is target_02, matching GetRecommendAchieveInfo(0) and
    /// GetRecommendAchieveInfo(1) and the achieved[] indexes in the packets.
    /// </summary>
    private POPUP_common_popup_community.RecommendInfoData[] _recommend_info_data = new POPUP_common_popup_community.RecommendInfoData[2];

    public POPUP_common_popup_community.GP_STATE _gpState
    {
        get
        {
            return this._gpStateTemp;
        }
        set
        {
            GodLib.MLog.Log("_gpState set: " + value);
            this._gpStateTemp = value;
        }
    }

    /// <summary>
    /// Looks up every widget by its hierarchy path and attaches the click handlers. A path that no
    /// longer matches the prefab gives a null here and fails later at first use.
    /// </summary>
    private void InitComponent()
    {
        this._objItem = ResourceManager.Load("Prefab/COMMON_POPUP_COMMUNITY_LIST") as GameObject;
        GameObject goEmpty = util.Find(base.gameObject, "menu/admin/empty_freind", false);
        GameObject goEmpty2 = util.Find(base.gameObject, "menu/requested/accept_friend/none", false);
        // The admin and requested tabs get their empty-list placeholders; the other two tabs have
        // none.
        this._tabAdmin.Init(util.Find(base.gameObject, "tab1", false), util.Find(base.gameObject, "menu/admin", false), goEmpty);
        this._tabRecommend.Init(util.Find(base.gameObject, "tab2", false), util.Find(base.gameObject, "menu/recommend", false), null);
        this._tabRequested.Init(util.Find(base.gameObject, "tab3", false), util.Find(base.gameObject, "menu/requested", false), goEmpty2);
        this._tabSearch.Init(util.Find(base.gameObject, "tab4", false), util.Find(base.gameObject, "menu/search", false), null);

        this._lblCount = util.GetComponent<UILabel>(base.gameObject, "menu/admin/friends_count/count/count_label", false);
        this._goGp = util.Find(base.gameObject, "gp_gauge", false);
        this._lblGp = util.GetComponent<UILabel>(base.gameObject, "gp_gauge/gauge/Label", false);
        this._pgbGp = util.GetComponent<UIProgressBar>(base.gameObject, "gp_gauge/gauge", false);
        this._lblGiftCount = util.GetComponent<UILabel>(base.gameObject, "gp_gauge/get_count/Label", false);
        this._goGiftCount = util.Find(base.gameObject, "gp_gauge/get_count", false);
        this._lblUserKey = util.GetComponent<UILabel>(base.gameObject, "menu/search/invite_friend/search/Input/Label", false);
        this._tgSearchByNickName = util.GetComponent<UIToggle>(base.gameObject, "menu/search/invite_friend/ToggleNickName", false);
        this._goBtnAllSend = util.Find(base.gameObject, "btn_allsend", false);
        this._viewPort = util.GetComponent<UIViewport>(base.gameObject, "menu/admin/ClippingCamera", false);

        GameObject goBtnSearch = util.Find(base.gameObject, "menu/search/invite_friend/search/btn_search", false);
        UIEventListener.Get(goBtnSearch).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_search);

        _goRecommendInfo = util.Find(base.gameObject, "menu/recommender", false);
        _ui_recommendee_count = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/info/txt1/tit", false);
        _ui_recommender_name = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/info/txt2/Label", false);

        _mllTimeBoxMsg = util.GetComponent<MojitoLocalize>(base.gameObject, "timebox/Label", false);

        _recommend_info_data[0] = new RecommendInfoData();
        _recommend_info_data[0]._ui_lable_target_level = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_01/label_num", false);
        _recommend_info_data[0]._ui_lable_recommender_count = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_01/label", false);
        _recommend_info_data[0]._inactive_reward_btn = util.Find(base.gameObject, "menu/recommender/target_01/cover", false);
        _recommend_info_data[0]._ui_label_inactive = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_01/cover/Label", false);
        _recommend_info_data[0]._ui_texture_reward = util.GetComponent<UITexture>(base.gameObject, "menu/recommender/target_01/btn/reward/Texture", false);
        _recommend_info_data[0]._ui_label_reward_1 = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_01/btn/Label1", false);
        _recommend_info_data[0]._ui_label_reward_2 = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_01/btn/Label2", false);

        _recommend_info_data[1] = new RecommendInfoData();
        _recommend_info_data[1]._ui_lable_target_level = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_02/label_num", false);
        _recommend_info_data[1]._ui_lable_recommender_count = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_02/label", false);
        _recommend_info_data[1]._inactive_reward_btn = util.Find(base.gameObject, "menu/recommender/target_02/cover", false);
        _recommend_info_data[1]._ui_label_inactive = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_02/cover/Label", false);
        _recommend_info_data[1]._ui_texture_reward = util.GetComponent<UITexture>(base.gameObject, "menu/recommender/target_02/btn/reward/Texture", false);
        _recommend_info_data[1]._ui_label_reward_1 = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_02/btn/Label1", false);
        _recommend_info_data[1]._ui_label_reward_2 = util.GetComponent<UILabel>(base.gameObject, "menu/recommender/target_02/btn/Label2", false);

        UIEventListener.Get(util.Find(this.gameObject, "btn_recommender",false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_open_recommender);
        UIEventListener.Get(util.Find(this.gameObject, "menu/recommender/target_01/btn", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_reward_target_1);
        UIEventListener.Get(util.Find(this.gameObject, "menu/recommender/target_02/btn", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_reward_target_2);
        UIEventListener.Get(util.Find(_goRecommendInfo, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close_recommender);


        UIEventListener.Get(util.Find(base.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        UIEventListener.Get(util.Find(base.gameObject, "gp_gauge/btn_get", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_receive_gp_gift);
        UIEventListener.Get(this._goBtnAllSend).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_btn_all_send_receive);
        UIEventListener.Get(this._tabAdmin._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_1);
        UIEventListener.Get(this._tabRecommend._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_2);
        UIEventListener.Get(this._tabRequested._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_3);
        UIEventListener.Get(this._tabSearch._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_4);

        UIEventListener.Get(util.Find(this.gameObject, "timebox/btn_timebox", false)).onClick = new UIEventListener.VoidDelegate(OnButton_btn_timebox);
        // Clicking the dimmed back board closes the popup the same way as the close button.
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);

        //리뷰 빌드에서는 선물력이 보이지 않도록 처리한다.
        bool is_show_spoint = GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW || (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && !GameGlobal.Instance().patch_review_hide);
        this.transform.Find("gp_gauge").gameObject.SetActive(is_show_spoint);

        // A blocking layer behind the recommender panel; clicking it closes the panel like its
        // close button does.
        GameObject locker = util.AddLockBack(_goRecommendInfo);
        UIEventListener.Get(locker).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close_recommender);
    }

    /// <summary>
    /// base.Initialize runs first, then the widgets are bound, so the later lifecycle calls find
    /// every field set.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        this.InitComponent();
    }

    /// <summary>
    /// The clipping viewport of the admin list follows whatever camera the popup manager assigns to
    /// this popup's layer.
    /// </summary>
    public override void OnLayerChanged(GUIManager.PopupInfo popupInfo)
    {
        base.OnLayerChanged(popupInfo);
        this._viewPort.sourceCamera = popupInfo._Camera;
    }

    /// <summary>
    /// The order matters. The search result is cleared so the search tab starts empty.
    /// InitRecommendInfo writes the target levels that later counting parses. Refresh shows cached
    /// counts at once. _arg is cast before the async requests, so OnFinishLoadFriend can read it.
    /// </summary>
    public override void OnInitialized()
    {
        base.OnInitialized();
        //리뷰 빌드에서는 선물력이 보이지 않도록 처리한다.
        bool is_show_spoint = GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW || (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && !GameGlobal.Instance().patch_review_hide);
        this._goGp.SetActive(is_show_spoint);

        FriendManager.instance._searchResultItemInfo = null;
        InitRecommendInfo();
        this.Refresh();
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
        this._arg = (POPUP_common_popup_community.ARG)this._PopupInfo.arg;

        // The request list is fetched first, and the friend list is loaded only from its callback.
        // The callback checks that this component still exists because the popup may close before
        // the reply arrives.
        FriendManager.instance.SendGetFriendRequestList(delegate(bool x)
        {
            if (this == null || this.gameObject == null)
            {
                return;
            }
            FriendManager.instance.LoadFriend(new Action(this.OnFinishLoadFriend), true, true);
        }, true);

        // The reward popup opens right away, before the friend list loads.
        if (this._arg._OpenRewardPopup)
        {
            PopupInfo info = new PopupInfo();
            info.popupType = PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD;
            PopupManager.ShowPopupEx(info);
        }
    }

    /// <summary>
    /// Runs when the friend list has loaded. It refreshes the gauge and counts, opens the
    /// RECOMMENDED tab if the arg asked for it and the ADMIN tab otherwise, and then requests
    /// recommend info, which arrives through SetUserRecommendInfo.
    /// </summary>
    private void OnFinishLoadFriend()
    {
        if (util.Disconnected(this))
        {
            return;
        }
        this.Refresh();
        if (this._arg._State == POPUP_common_popup_community.STATE.RECOMMENDED)
        {
            this.SetState(POPUP_common_popup_community.STATE.RECOMMENDED);
        }
        else
        {
            this.SetState(POPUP_common_popup_community.STATE.ADMIN);
        }
        NetworkProcess.Instance().Send_CG_USER_RECOMMEND_INFO();
    }

    /// <summary>
    /// Sends to the first friend in list order who can still receive gift points, then returns and
    /// waits; OnFinishSendFriendSpoint calls this again on reply. When no friend qualifies, the
    /// chain switches to ALL_RECEIVE. The chain moves on only because OnFinishSendGiftPoint makes
    /// CanSendGp false for the friend just handled.
    /// </summary>
    private void SendFriendSpointAll()
    {
        for (int i = 0; i < this._tabAdmin._LstItem.Count; i++)
        {
            ITEM_common_popup_community_list item = this._tabAdmin._LstItem[i];
            if (item.CanSendGp())
            {
                item.SendGp(false);
                // At least one action took place, so the final failure toast is suppressed.
                this._gpAllSendReceiveFailed = false;
                return;
            }
        }
        this._gpState = POPUP_common_popup_community.GP_STATE.ALL_RECEIVE;
        this.ReceiveFriendSpointAll();
    }

    /// <summary>
    /// Receiving half of the chain, driven the same way by OnFinishReceiveFriendSpoint. Example: A
    /// can be sent to and B has points waiting. The chain sends to A, then on reply finds no one
    /// else and switches to ALL_RECEIVE. It receives from B, then on reply finds nothing and sets
    /// NONE without the toast, because the flag was cleared.
    /// </summary>
    private void ReceiveFriendSpointAll()
    {
        for (int i = 0; i < this._tabAdmin._LstItem.Count; i++)
        {
            ITEM_common_popup_community_list item = this._tabAdmin._LstItem[i];
            if (item.CanReceiveGp())
            {
                item.ReceiveGp();
                this._gpAllSendReceiveFailed = false;
                return;
            }
        }
        if (this._gpAllSendReceiveFailed)
        {
            PopupManager.ShowToastID("COMMUNITY_SEND_RECEIVE_GP_ALL_FAIL", new object[0]);
        }
        this._gpState = POPUP_common_popup_community.GP_STATE.NONE;
    }

    /// <summary>
    /// Matches the reply to a row by friend_accountSeq and lets the row record sendTime. A single
    /// send with _gpState NONE stops here; during ALL_SEND the chain continues.
    /// </summary>
    public void OnFinishSendFriendSpoint(P_GC_SEND_FRIEND_SPOINT packet)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        for (int i = 0; i < this._tabAdmin._LstItem.Count; i++)
        {
            ITEM_common_popup_community_list item = this._tabAdmin._LstItem[i];
            if (item._info.userkey == packet.friend_accountSeq)
            {
                item.OnFinishSendGiftPoint(packet.sendTime);
                break;
            }
        }
        if (this._gpState == POPUP_common_popup_community.GP_STATE.ALL_SEND)
        {
            this.SendFriendSpointAll();
            return;
        }
    }

    /// <summary>
    /// Same as the send reply, for received gift points; during ALL_RECEIVE it moves on to the next
    /// friend.
    /// </summary>
    public void OnFinishReceiveFriendSpoint(P_GC_RECEIVE_FRIEND_SPOINT packet)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        for (int i = 0; i < this._tabAdmin._LstItem.Count; i++)
        {
            ITEM_common_popup_community_list item = this._tabAdmin._LstItem[i];
            if (item._info.userkey == packet.friend_accountSeq)
            {
                item.OnFinishReceiveGiftPoint();
                break;
            }
        }
        if (this._gpState == POPUP_common_popup_community.GP_STATE.ALL_RECEIVE)
        {
            this.ReceiveFriendSpointAll();
        }
    }

    /// <summary>
    /// Rebuilds the header numbers from global data and the wallet. Example: social_value 1234 with
    /// a charge maximum of 3000 gives "1,234/3,000" (highlighted part first) with the bar at 0.411.
    /// A sellValue of 500 gives a count of 1234 / 500 = 2 by long division.
    /// </summary>
    public void Refresh()
    {
        this._tabRequested.SetNew(FriendManager.instance._lstRequestedFriend.Count > 0);
        // Friend limit comes from the global data table entry at SOCIAL_FIREND_MAX_COUNT.
        long value = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_FIREND_MAX_COUNT].value;
        int friendCount = FriendManager.instance.GetFriendCount();
        this._lblCount.text = string.Format("{0}/{1}", friendCount, value);
        long social_value = GameGlobal.Instance().WalletInfo.social_value;
        long value2 = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_GIFT_CHARGE_MAX_COUNT].value;
        this._lblGp.text = string.Format("[F0CC3E]{0}[-]/{1}", social_value.ToString("N0", ResourceManager.GetCultureInfo()), value2.ToString("N0", ResourceManager.GetCultureInfo()));
        this._pgbGp.value = (float)social_value / (float)value2;
        long sellValue = DataManager.instance._giftPointMallInfo[0].sellValue;
        this._lblGiftCount.text = (social_value / sellValue).ToString();

        // The count badge shows only when at least one unit can be paid for and reward draws
        // remain.
        this._goGiftCount.SetActive(social_value >= sellValue && util.GetRemainedGpRewardDrawCount() > 0);
        this._mllTimeBoxMsg.Set(new object[] {util.GetRemainedGpUseCountForTimeBox(), util.GetMaxGpRewardDrawCount()});
    }

    /// <summary>
    /// Binds a row GameObject to the friend at indexer in FriendManager as a FRIEND row. A
    /// GameObject without the row component is logged and left unchanged.
    /// </summary>
    private void SetAdminItemInfo(GameObject itmobj, int indexer, bool isOut = false)
    {
        ITEM_common_popup_community_list item = itmobj.GetComponent<ITEM_common_popup_community_list>();
        if (item == null)
        {
            GodLib.MLog.LogError("SetAdminItemInfo failed. indexer = " + indexer);
            return;
        }
        UserInfo friendForIndex = FriendManager.instance.GetFriendForIndex(indexer);
        item.InitItem(friendForIndex);
        item.SetState(ITEM_common_popup_community_list.State.FRIEND);
    }

    /// <summary>
    /// Refreshes the counts and opens the friend tab; if ADMIN is already open, SetState returns at
    /// once and the list is not rebuilt.
    /// </summary>
    private void OnFinishSendGetFriendRequestList(bool success)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        this.Refresh();
        this.SetState(POPUP_common_popup_community.STATE.ADMIN);
    }

    /// <summary>
    /// Calling it with the current state does nothing, so clicking the open tab does not reload it.
    /// Every tab and the all-send button are turned off, then only the chosen one is turned on.
    /// ADMIN, REQUESTED and SEARCH rebuild from local FriendManager data; RECOMMENDED asks the
    /// server. Any other state, such as RECOMMENDER, leaves all tabs off.
    /// </summary>
    private void SetState(POPUP_common_popup_community.STATE state)
    {
        if (this._state == state)
        {
            return;
        }
        this._state = state;
        this._tabAdmin.SetOn(false);
        this._tabRecommend.SetOn(false);
        this._tabRequested.SetOn(false);
        this._tabSearch.SetOn(false);
        this._goBtnAllSend.SetActive(false);
        if (this._state == POPUP_common_popup_community.STATE.ADMIN)
        {
            this._tabAdmin.SetOn(true);
            this._goBtnAllSend.SetActive(true);
            this.RefreshAdmin();
        }
        else if (this._state == POPUP_common_popup_community.STATE.RECOMMENDED)
        {
            this._tabRecommend.SetOn(true);
            this.SendGetFriendRecommendList();
        }
        else if (this._state == POPUP_common_popup_community.STATE.REQUESTED)
        {
            this._tabRequested.SetOn(true);
            this.RefreshRequested();
        }
        else if (this._state == POPUP_common_popup_community.STATE.SEARCH)
        {
            this._tabSearch.SetOn(true);
            this.RefreshSearch();
        }
    }

    /// <summary>
    /// Rebuilds every row from FriendManager._lstFriend, shows the placeholder only when no rows
    /// were created, and calls Refresh so the friend count label matches.
    /// </summary>
    public void RefreshAdmin()
    {
        this._tabAdmin.ClearUser();
        for (int i = 0; i < FriendManager.instance._lstFriend.Count; i++)
        {
            UserInfo userInfo = FriendManager.instance._lstFriend[i];
            this._tabAdmin.AddUser(userInfo, this._objItem, ITEM_common_popup_community_list.State.FRIEND);
        }
        this._tabAdmin.Reposition();
        this._tabAdmin._GoEmpty.SetActive(this._tabAdmin._LstItem.Count == 0);
        this.Refresh();
    }

    /// <summary>
    /// Removes the single deleted row instead of rebuilding the list, then updates the placeholder
    /// and the count label.
    /// </summary>
    public void OnFinishDeleteFriend(long seq)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        this._tabAdmin.RemoveUser(seq);
        this._tabAdmin._GoEmpty.SetActive(this._tabAdmin._LstItem.Count == 0);
        this.Refresh();
    }

    /// <summary>
    /// Incoming requests become WAIT_FOR_ACCEPT_ME rows. The "new" badge follows the request list,
    /// so it clears once the list is empty.
    /// </summary>
    public void RefreshRequested()
    {
        this._tabRequested.ClearUser();
        for (int i = 0; i < FriendManager.instance._lstRequestedFriend.Count; i++)
        {
            UserInfo userInfo = FriendManager.instance._lstRequestedFriend[i];
            this._tabRequested.AddUser(userInfo, this._objItem, ITEM_common_popup_community_list.State.WAIT_FOR_ACCEPT_ME);
        }
        this._tabRequested.Reposition();
        this._tabRequested.SetNew(FriendManager.instance._lstRequestedFriend.Count > 0);
        this._tabRequested._GoEmpty.SetActive(this._tabRequested._LstItem.Count == 0);
    }

    /// <summary>
    /// Has no empty placeholder, because this tab was set up with a null one.
    /// </summary>
    public void RefreshRecommendedList()
    {
        this._tabRecommend.ClearUser();
        for (int i = 0; i < FriendManager.instance._lstRecommendedFriend.Count; i++)
        {
            UserInfo userInfo = FriendManager.instance._lstRecommendedFriend[i];
            this._tabRecommend.AddUser(userInfo, this._objItem, ITEM_common_popup_community_list.State.RECOMMEND);
        }
        this._tabRecommend.Reposition();
    }

    /// <summary>
    /// The list is rebuilt only if the reply succeeds and the popup still exists; on failure the
    /// old rows remain.
    /// </summary>
    private void SendGetFriendRecommendList()
    {
        FriendManager.instance.SendGetFriendRecommendList(delegate (bool success)
        {
            if (util.Disconnected(this))
            {
                return;
            }
            if (!success)
            {
                return;
            }
            this.RefreshRecommendedList();
        }, true);
    }

    /// <summary>
    /// Shows the single cached search result, if any. A user whose friend_search_flag is false gets
    /// no row, only a toast. Because the tab is cleared first, a null result leaves it empty.
    /// </summary>
    public void RefreshSearch()
    {
        this._tabSearch.ClearUser();
        UserInfo searchResultItemInfo = FriendManager.instance._searchResultItemInfo;
        if (searchResultItemInfo == null)
        {
            return;
        }
        if (searchResultItemInfo.friend_search_flag)
        {
            this._tabSearch.AddUser(searchResultItemInfo, this._objItem, ITEM_common_popup_community_list.State.SEARCH_RESULT);
        }
        else
        {
            PopupManager.ShowToastID("FRIEND_SEARCH_REJECTED", new object[0]);
        }
    }

    public void SetNickName(string nickName)
    {
    }

    private void OnButton_btn_tab_1(GameObject gp)
    {
        this.SetState(POPUP_common_popup_community.STATE.ADMIN);
    }

    private void OnButton_btn_tab_2(GameObject gp)
    {
        this.SetState(POPUP_common_popup_community.STATE.RECOMMENDED);
    }

    private void OnButton_btn_tab_3(GameObject gp)
    {
        this.SetState(POPUP_common_popup_community.STATE.REQUESTED);
    }

    private void OnButton_btn_tab_4(GameObject gp)
    {
        this.SetState(POPUP_common_popup_community.STATE.SEARCH);
    }

    /// <summary>
    /// Turns off the clipping viewport, asks for the request list and the friend list again so the
    /// lobby stays in step, and closes the popup. The lobby refresh callback is attached only when
    /// the current root UI has a GUIlobby.
    /// </summary>
    private void OnButton_btn_close(GameObject go)
    {
        this._viewPort.enabled = false;
        FriendManager.instance.SendGetFriendRequestList(null, false);
        Action<bool> sccb = null;
        GUIlobby guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
        if (guiLobby != null)
        {
            sccb = delegate (bool x)
            {
                guiLobby.Refresh();
            };
        }
        FriendManager.instance.SendGetFriendRequestList(sccb, false);
        FriendManager.instance.LoadFriend(null, true, false);
        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.COMMUNITY;
        PopupManager.ClosePopupEx(info, base.gameObject);
    }

    private void OnButton_btn_receive_gp_gift(GameObject go)
    {
        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD;
        PopupManager.ShowPopupEx(info);
    }

    /// <summary>
    /// The input is first parsed as a numeric user key. If parsing fails, error 1 is shown; if the
    /// key is the player's own, error 2 is shown; otherwise a server lookup starts. RefreshSearch
    /// at the end runs before any reply, so the tab stays empty until OnFinishSendGetUsersInfo
    /// fills the result.
    /// </summary>
    private void SearchByUserKey()
    {
        FriendManager.instance._searchResultItemInfo = null;
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.OK;
        string s = this._lblUserKey.text;
        long userKey;
        if (!long.TryParse(s, out userKey))
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_1");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else if (userKey == GameGlobal.Instance()._account_Seq)
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_2");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else
        {
            WebNetworkMgr.instance.SendGetUsersInfo(new Action<PacketWrapper>(this.OnFinishSendGetUsersInfo), userKey.ToString(), true);
        }
        this.RefreshSearch();
    }

    /// <summary>
    /// A failed request returns early, leaving the cleared search tab empty. An empty user list
    /// shows error 1. Otherwise a shallow copy of the first user becomes the cached result, which
    /// RefreshSearch shows.
    /// </summary>
    private void OnFinishSendGetUsersInfo(PacketWrapper packetWrapper)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        if (!packetWrapper._Success)
        {
            return;
        }
        FriendManager.instance._searchResultItemInfo = null;
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.OK;
        ObveVik.Packet.ReceiveGetUsersInfoPacket receiveGetUsersInfoPacket = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
        if (receiveGetUsersInfoPacket.lstUserInfo.Count == 0)
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_1");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else
        {
            FriendManager.instance._searchResultItemInfo = receiveGetUsersInfoPacket.lstUserInfo[0].ShallowCopy();
        }
        this.RefreshSearch();
    }

    /// <summary>
    /// Checks use the trimmed, lower-case input. Example: " A " becomes "a", length 1, and is
    /// rejected. A name equal to the player's own nickname, ignoring case, gives error 2. The
    /// request itself carries the label text as typed.
    /// </summary>
    private void SearchByNickName()
    {
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.OK;
        string searchName = this._lblUserKey.text.Trim().ToLower();
        FriendManager.instance._searchResultItemInfo = null;
        if (searchName.Length < 2)
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_1");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else if (searchName == Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName, -1).ToLower())
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_2");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else
        {
            WebNetworkMgr.instance.SendGetUsersInfoByNickName(new Action<PacketWrapper>(this.OnFinishSendGetUsersInfoByNickName), this._lblUserKey.text);
        }
        this.RefreshSearch();
    }

    /// <summary>
    /// Same handling as the user-key reply, for the nickname lookup packet; only the first match is
    /// kept.
    /// </summary>
    private void OnFinishSendGetUsersInfoByNickName(PacketWrapper packetWrapper)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        if (!packetWrapper._Success)
        {
            return;
        }
        FriendManager.instance._searchResultItemInfo = null;
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.OK;
        ObveVik.Packet.ReceiveGetUsersInfoByNickNamePacket receivePacket = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoByNickNamePacket;
        if (receivePacket.lstUserInfo.Count == 0)
        {
            popupInfo.message = StringManager.Instance().GetString("r_account_error_1");
            PopupManager.ShowPopupEx(popupInfo);
        }
        else
        {
            FriendManager.instance._searchResultItemInfo = receivePacket.lstUserInfo[0].ShallowCopy();
        }
        this.RefreshSearch();
    }

    /// <summary>
    /// The nickname toggle chooses how the same input label is read: as a nickname or as a numeric
    /// user key.
    /// </summary>
    private void OnButton_btn_search(GameObject btnobj)
    {
        if (this._tgSearchByNickName.value)
        {
            this.SearchByNickName();
        }
        else
        {
            this.SearchByUserKey();
        }
    }

    /// <summary>
    /// Reloads the friend list first, then rebinds each existing row to its fresh friend data so
    /// CanSendGp and CanReceiveGp see current values. Only then does it start the chain in ALL_SEND
    /// with the failure flag set. Rows whose friend is no longer returned keep their old data.
    /// </summary>
    private void OnButton_btn_btn_all_send_receive(GameObject go)
    {
        FriendManager.instance.LoadFriend(delegate
        {
            if (util.Disconnected(this))
            {
                return;
            }
            for (int i = 0; i < this._tabAdmin._LstItem.Count; i++)
            {
                UserInfo info = this._tabAdmin._LstItem[i]._info;
                UserInfo friend = FriendManager.instance.GetFriend(info.userkey);
                if (friend != null)
                {
                    this._tabAdmin._LstItem[i].InitItem(friend);
                    this._tabAdmin._LstItem[i].SetState(ITEM_common_popup_community_list.State.FRIEND);
                }
            }
            this._gpState = POPUP_common_popup_community.GP_STATE.ALL_SEND;
            this._gpAllSendReceiveFailed = true;
            this.SendFriendSpointAll();
        }, true, true);
    }

    /// <summary>
    /// A claim goes to the server only when the last recommend-info update allowed it; otherwise
    /// the click is only logged.
    /// </summary>
    private void OnButton_btn_reward_target_1(GameObject btn_obj)
    {
        if (_recommend_info_data[0]._can_recieve_reward)
        {
            RECOMMEND_ACHIEVE_INFO info = DataManager.instance.GetRecommendAchieveInfo(0);
            NetworkProcess.Instance().Send_CG_REWARD_RECOMMEND_ACHIEVE(info.index);
        }
        else
        {
            GodLib.MLog.Log("OnButton_btn_reward_target_1");
        }
    }

    private void OnButton_btn_reward_target_2(GameObject btn_obj)
    {
        if (_recommend_info_data[1]._can_recieve_reward)
        {
            RECOMMEND_ACHIEVE_INFO info = DataManager.instance.GetRecommendAchieveInfo(1);
            NetworkProcess.Instance().Send_CG_REWARD_RECOMMEND_ACHIEVE(info.index);
        }
        else
        {
            GodLib.MLog.Log("OnButton_btn_reward_target_2");
        }
    }

    private void OnButton_btn_open_recommender(GameObject btn_obj)
    {
        ShowUserRecommendInfo();
    }

    /// <summary>
    /// Stores the packet. The panel opens by itself only when the popup was opened with the
    /// RECOMMENDER state. Because each reward claim and each recommendation asks for recommend info
    /// again, in that state the panel reopens after every reply.
    /// </summary>
    public void SetUserRecommendInfo(P_GC_USER_RECOMMEND_INFO info_packet)
    {
        user_recommend_info = new P_GC_USER_RECOMMEND_INFO();
        user_recommend_info = info_packet;
        if (_arg._State == STATE.RECOMMENDER)
        {
            ShowUserRecommendInfo();
        }
    }

    /// <summary>
    /// Opens the recommender panel over the current tab and recounts progress. It reads 100
    /// recommendInfo slots; a slot whose account_Seq is 0 or less counts as empty. Example: targets
    /// at levels 10 and 30 and recommendees at levels 12, 35 and 5 give a total of 3. Two of them
    /// reach target 0 and one reaches target 1.
    /// </summary>
    private void ShowUserRecommendInfo()
    {
        if (user_recommend_info == null)
        {
            GodLib.MLog.LogError("[ShowUserRecommendInfo] null");
            return;
        }
        _goRecommendInfo.SetActive(true);
        // Hides the scroll view of the current tab; OnButton_btn_close_recommender shows the same
        // one again.
        if (_state == POPUP_common_popup_community.STATE.ADMIN)
        {
            _tabAdmin.HideGrid();
        }
        else if(_state == POPUP_common_popup_community.STATE.RECOMMENDED)
        {
            _tabRecommend.HideGrid();
        }
        else if (_state == POPUP_common_popup_community.STATE.REQUESTED)
        {
            _tabRequested.HideGrid();
        }
        else if (_state == POPUP_common_popup_community.STATE.SEARCH)
        {
            _tabSearch.HideGrid();
        }
        int recommender_count = 0;
        Dictionary<int, int> recommendee_achive_cnt = new Dictionary<int, int>();
        for (int i = 0; i < 100; ++i)
        {
            if (user_recommend_info.recommendInfo[i].account_Seq > 0)
            {
                ++recommender_count;
                int target_lv = DataManager.instance.ExpToUserLevel(user_recommend_info.recommendInfo[i].exp);
                for (int j = 0; j < 2;++j)
                {
                    // Compares against the level text written by InitRecommendInfo; int.Parse
                    // throws if that label holds anything else.
                    if(int.Parse(_recommend_info_data[j]._ui_lable_target_level.text) <= target_lv)
                    {
                        if(recommendee_achive_cnt.ContainsKey( j))
                        {
                            recommendee_achive_cnt[j] = recommendee_achive_cnt[j] + 1;
                        }
                        else
                        {
                            recommendee_achive_cnt[j] = 1;
                        }
                    }
                }
            }
        }
        _ui_recommendee_count.text = string.Format(StringManager.Instance().GetString("RECOMMEND_COUNT_ME"), recommender_count);
        for (int idx = 0; idx < 2; ++idx)
        {
            int achive_cnt = 0;
            if(recommendee_achive_cnt.ContainsKey(idx))
            {
                achive_cnt = recommendee_achive_cnt[idx];
            }
            RECOMMEND_ACHIEVE_INFO info = DataManager.instance.GetRecommendAchieveInfo(idx);
            _recommend_info_data[idx]._ui_lable_recommender_count.text = string.Format(StringManager.Instance().GetString("RECOMMEND_COUNT"), achive_cnt, info.achieve_limit_value);
            
            // The three branches cover every case. An unclaimed target that has met its limit
            // becomes claimable; a claimed target shows the "done" cover; an unclaimed target
            // below its limit shows the "not reached" cover.
            if (!user_recommend_info.achieved[idx] && achive_cnt >= info.achieve_limit_value)
            {
                _recommend_info_data[idx]._can_recieve_reward = true;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(false);
            }
            else if(user_recommend_info.achieved[idx])
            {
                _recommend_info_data[idx]._can_recieve_reward = false;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(true);
                _recommend_info_data[idx]._ui_label_inactive.text = StringManager.Instance().GetString("s2606");//보상 완료
            }
            else if(achive_cnt < info.achieve_limit_value)
            {
                _recommend_info_data[idx]._can_recieve_reward = false;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(true);
                _recommend_info_data[idx]._ui_label_inactive.text = StringManager.Instance().GetString("s2607");//미달성
            }
        }

        // Looks up user info for recommendee_account_Seq; OnFinishSendGetRecommendUsersInfo writes
        // the nickname it returns into _ui_recommender_name.
        WebNetworkMgr.instance.SendGetUsersInfo(new Action<PacketWrapper>(this.OnFinishSendGetRecommendUsersInfo), user_recommend_info.recommendee_account_Seq.ToString(), true);
    }

    /// <summary>
    /// Repeats the counting of ShowUserRecommendInfo, but takes the achieved flags from the reward
    /// reply and leaves the total count label untouched. user_recommend_info must already be set,
    /// or the first slot access throws.
    /// </summary>
    private void RefreshRewardButtons(P_GC_REWARD_RECOMMEND_ACHIEVE reward_achieve)
    {
        Dictionary<int, int> recommendee_achive_cnt = new Dictionary<int, int>();
        for (int i = 0; i < 100; ++i)
        {
            if (user_recommend_info.recommendInfo[i].account_Seq > 0)
            {
                int target_lv = DataManager.instance.ExpToUserLevel(user_recommend_info.recommendInfo[i].exp);
                for (int j = 0; j < 2; ++j)
                {
                    if (int.Parse(_recommend_info_data[j]._ui_lable_target_level.text) <= target_lv)
                    {
                        if (recommendee_achive_cnt.ContainsKey(j))
                        {
                            recommendee_achive_cnt[j] = recommendee_achive_cnt[j] + 1;
                        }
                        else
                        {
                            recommendee_achive_cnt[j] = 1;
                        }
                    }
                }
            }
        }

        for (int idx = 0; idx < 2; ++idx)
        {
            int achive_cnt = 0;
            if (recommendee_achive_cnt.ContainsKey(idx))
            {
                achive_cnt = recommendee_achive_cnt[idx];
            }
            RECOMMEND_ACHIEVE_INFO info = DataManager.instance.GetRecommendAchieveInfo(idx);
            _recommend_info_data[idx]._ui_lable_recommender_count.text = string.Format(StringManager.Instance().GetString("RECOMMEND_COUNT"), achive_cnt, info.achieve_limit_value);

            if (!reward_achieve.achieved[idx] && achive_cnt >= info.achieve_limit_value)
            {
                _recommend_info_data[idx]._can_recieve_reward = true;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(false);
            }
            else if (reward_achieve.achieved[idx])
            {
                _recommend_info_data[idx]._can_recieve_reward = false;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(true);
                _recommend_info_data[idx]._ui_label_inactive.text = StringManager.Instance().GetString("s2606");//보상 완료
            }
            else if (achive_cnt < info.achieve_limit_value)
            {
                _recommend_info_data[idx]._can_recieve_reward = false;
                _recommend_info_data[idx]._inactive_reward_btn.SetActive(true);
                _recommend_info_data[idx]._ui_label_inactive.text = StringManager.Instance().GetString("s2607");//미달성
            }
        }
    }

    /// <summary>
    /// Sets the panel to zero progress with a placeholder name. It also writes each target's level
    /// into the label that the counting code parses later, and fills the reward picture and texts
    /// from the achieve table.
    /// </summary>
    private void InitRecommendInfo()
    {
        _ui_recommendee_count.text = string.Format(StringManager.Instance().GetString("RECOMMEND_COUNT_ME"), 0);
        _ui_recommender_name.text = StringManager.Instance().GetString("b1296");
        for (int i = 0; i < 2; ++i)
        {
            RECOMMEND_ACHIEVE_INFO info = DataManager.instance.GetRecommendAchieveInfo(i);
            _recommend_info_data[i]._ui_lable_target_level.text = info.achieve_level.ToString();
            _recommend_info_data[i]._ui_lable_recommender_count.text = string.Format(StringManager.Instance().GetString("RECOMMEND_COUNT"), 0, info.achieve_limit_value);
            string item_texture_str = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfoID);
            UtilForNGUI.SetTexture2(_recommend_info_data[i]._ui_texture_reward, item_texture_str);
            _recommend_info_data[i]._ui_label_reward_1.text = string.Format(StringManager.Instance().GetString("RECOMMEND_ACHIEVE"), info.achieve_limit_value);
            _recommend_info_data[i]._ui_label_reward_2.text = StringManager.Instance().GetItemCountString(info.rewardItemInfo, true);
        }
    }

    /// <summary>
    /// Only the first returned user's nickname is used; an empty or failed reply keeps the
    /// placeholder name.
    /// </summary>
    private void OnFinishSendGetRecommendUsersInfo(PacketWrapper packetWrapper)
    {
        if (util.Disconnected(this))
        {
            return;
        }
        if (!packetWrapper._Success)
        {
            return;
        }

        ObveVik.Packet.ReceiveGetUsersInfoPacket receiveGetUsersInfoPacket = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
        if (receiveGetUsersInfoPacket.lstUserInfo.Count > 0)
        {
            _ui_recommender_name.text = receiveGetUsersInfoPacket.lstUserInfo[0].nickname;
        }
    }

    /// <summary>
    /// Reverses ShowUserRecommendInfo by showing the scroll view of whichever tab is current.
    /// </summary>
    private void OnButton_btn_close_recommender(GameObject btn_obj)
    {
        _goRecommendInfo.SetActive(false);
        if (_state == POPUP_common_popup_community.STATE.ADMIN)
        {
            _tabAdmin.ShowGrid();
        }
        else if (_state == POPUP_common_popup_community.STATE.RECOMMENDED)
        {
            _tabRecommend.ShowGrid();
        }
        else if (_state == POPUP_common_popup_community.STATE.REQUESTED)
        {
            _tabRequested.ShowGrid();
        }
        else if (_state == POPUP_common_popup_community.STATE.SEARCH)
        {
            _tabSearch.ShowGrid();
        }
    }

    /// <summary>
    /// Updates the buttons from the reward reply at once, then asks for full recommend info, which
    /// arrives through SetUserRecommendInfo.
    /// </summary>
    public void OnFinishRecievedRecommendReward(P_GC_REWARD_RECOMMEND_ACHIEVE reward_achieve)
    {
        RefreshRewardButtons(reward_achieve);
        NetworkProcess.Instance().Send_CG_USER_RECOMMEND_INFO();
    }

    /// <summary>
    /// Only rows of an open search tab are told about the recommendation; recommend info is
    /// requested again in any tab.
    /// </summary>
    public void OnFinishRecommendUser(long recommendee_account_Seq)
    {
        if (_state == POPUP_common_popup_community.STATE.SEARCH)
        {
            for (int i = 0; i < this._tabSearch._LstItem.Count; ++i)
            {
                _tabSearch._LstItem[i].RecieveRecommendReward(recommendee_account_Seq);
            }
        }
        NetworkProcess.Instance().Send_CG_USER_RECOMMEND_INFO();
    }

    /// <summary>
    /// Does nothing while the timebox scene is level-locked. Otherwise every popup, this one
    /// included, is destroyed before the scene change.
    /// </summary>
    private void OnButton_btn_timebox(GameObject go)
    {
        if (util.ProcessIsUserLevelLocked(GameGlobal.SCENE.SCENE_TIMEBOX))
        {
            return;
        }
        
        GUIManager.Instance.DestroyAllPopup();
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TIMEBOX, false, true, false);
    }
}
