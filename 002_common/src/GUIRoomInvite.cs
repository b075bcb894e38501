/*
 * Runs the invite popup, which has a friend tab and a guild tab, each backed by a reusable grid of
 * ITEM_room_invite_friends_list rows. Show picks the tab from GUIroom's room type, and SetState
 * loads the matching list through FriendManager or GuildManager. The load callback waits for the
 * popup animation to end, then filters the list and resets the grid, which calls
 * Set_Item_Info_Friend or Set_Item_Info_Guild for each row it fills. _dicLastInviteTime is shared
 * with the rows, which read and write it to enforce the invite delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public class GUIRoomInvite : MonoBehaviour
{
    enum STATE
    {
        NONE,
        FRIEND,
        GUILD,
    }

    GUIroom _guiRoom;
    /// <summary>
    /// Starts as NONE and is reset to NONE by Hide, so the next Show always passes SetState's
    /// same-state check.
    /// </summary>
    STATE _state;

    UIPanel _panel;
    UIGridReuse _gridReuseFriend;
    UIGridReuse _gridReuseGuild;

    GameObject _goNoneFriend;
    GameObject _goNoneGuild;

    UIDefine.BtnTab _btnTabFriend = new UIDefine.BtnTab();
    UIDefine.BtnTab _btnTabGuild = new UIDefine.BtnTab();
    GameObject _goTitleFriend;
    GameObject _goTitleGuild;

    /// <summary>
    /// Set once the load callback runs in the room scene, so later tab switches refresh from the
    /// manager's list without loading again.
    /// </summary>
    bool _friendLoaded;
    bool _guildLoaded;

    List<UserInfo> _lstUserInfoFriend = new List<UserInfo>();
    List<GuildUserInfo> _lstUserInfoGuild = new List<GuildUserInfo>();
    /// <summary>
    /// Maps an account key to the UTC time of the last invite sent to it. Rows add 0 for accounts
    /// never invited, and the entries last as long as this component does.
    /// </summary>
    public Dictionary<long, long> _dicLastInviteTime = new Dictionary<long, long>();

    void InitComponent() {
        _panel = util.GetComponent<UIPanel>(gameObject);

        _goTitleFriend = util.Find(gameObject, "title");
        _goTitleGuild = util.Find(gameObject, "title_guild");
        _goTitleGuild.SetActive(false);

        _goNoneFriend = util.Find(gameObject, "noneFriend");
        _goNoneGuild = util.Find(gameObject, "noneGuild");

        _btnTabFriend.Init(util.Find(gameObject, "tab/tab1"));
        _btnTabGuild.Init(util.Find(gameObject, "tab/tab2"));

        var scrollGridFriend = util.GetComponent<UIGrid>(gameObject, "ScrollViewFriend/Grid");
        _gridReuseFriend = util.GetOrAddComponent<UIGridReuse>(scrollGridFriend.gameObject);
        _gridReuseFriend._Prefab = ResourceManager.Load("Prefab/ROOM_INVITE_FRIENDS_LIST") as GameObject;
        _gridReuseFriend.Initialize(Set_Item_Info_Friend, false);

        var scrollGridGuild = util.GetComponent<UIGrid>(gameObject, "ScrollViewGuild/Grid");
        _gridReuseGuild = util.GetOrAddComponent<UIGridReuse>(scrollGridGuild.gameObject);
        _gridReuseGuild._Prefab = ResourceManager.Load("Prefab/ROOM_INVITE_FRIENDS_LIST") as GameObject;
        _gridReuseGuild.Initialize(Set_Item_Info_Guild, false);

        UIEventListener.Get(util.Find(_btnTabFriend._Go, "off")).onClick = OnButton_btn_tab_friend;
        UIEventListener.Get(util.Find(_btnTabGuild._Go, "off")).onClick = OnButton_btn_tab_guild;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
    }

    public void Initialize(GUIroom guiRoom) {
        _guiRoom = guiRoom;
        util.Unused(_guiRoom);

        InitComponent();

        GameObject backObj = util.AddLockBack(gameObject);
        UIEventListener.Get(backObj).onClick = OnButton_btn_close;
    }

    void Set_Item_Info_Friend(int index, GameObject itm_object) {
        ITEM_room_invite_friends_list item_object = util.GetOrAddComponent<ITEM_room_invite_friends_list>(itm_object);
        // index points into the filtered list built by RefreshFriend, whose count was passed to
        // ResetPosition.
        item_object.Initialize(this, _lstUserInfoFriend[index]);
    }

    void Set_Item_Info_Guild(int index, GameObject itm_object) {
        ITEM_room_invite_friends_list item_object = util.GetOrAddComponent<ITEM_room_invite_friends_list>(itm_object);
        item_object.Initialize(this, _lstUserInfoGuild[index]);
    }

    public void Show() {
        // Both grids stay hidden until the list callback has run and the popup animation has
        // ended.
        _gridReuseFriend.gameObject.SetActive(false);
        _gridReuseGuild.gameObject.SetActive(false);
        gameObject.SetActive(true);

        if (_guiRoom.GetRoomType() == GUIroom.RoomType.GUILD_TEAM) {
            SetState(STATE.GUILD);
        }
        else {
            SetState(STATE.FRIEND);
        }

        // Registers the close handler by name with the back button controller, so the back key
        // also closes the popup.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    void SetState(STATE state) {
        // Returning early on the same state keeps a click on the current tab from reloading the
        // list.
        if (_state == state) {
            return;
        }

        _state = state;
        _panel.Refresh();

        _goTitleFriend.SetActive(_state == STATE.FRIEND);
        _goTitleGuild.SetActive(_state == STATE.GUILD);

        _btnTabFriend.SetOn(_state == STATE.FRIEND);
        _btnTabGuild.SetOn(_state == STATE.GUILD);

        _goNoneFriend.SetActive(false);
        _goNoneGuild.SetActive(false);

        _gridReuseFriend._ScrollView.gameObject.SetActive(false);
        _gridReuseGuild._ScrollView.gameObject.SetActive(false);

        if (_state == STATE.FRIEND) {
            _gridReuseFriend._ScrollView.gameObject.SetActive(true);

            if (!_friendLoaded) {
                FriendManager.instance.LoadFriend(OnFinishGetFriendList, true, true);
            }
            else {
                OnFinishGetFriendList();
            }
        }
        else if (_state == STATE.GUILD) {
            _gridReuseGuild._ScrollView.gameObject.SetActive(true);

            // Without a guild nothing is requested, and the list GuildManager already holds is
            // shown as is.
            if (GameGlobal.Instance().OwnerGuildSeq > 0) {
                if (!_guildLoaded) {
                    GuildManager.instance.SendGuildUserInfoList(OnFinishGetGuildList, true);
                }
                else {
                    OnFinishGetGuildList(true);
                }
            }
            else {
                OnFinishGetGuildList(true);
            }
        }
        else {
            MLog.LogCritical("Invalid state : " + _state);
        }
    }

    IEnumerator CoHide() {
        // Waits for the closing animation before deactivating, so the animation plays in full.
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out"));
        gameObject.SetActive(false);
    }

    public void Hide() {
        _state = STATE.NONE;
        // An inactive object has no closing animation to show, and Unity can't start a coroutine
        // on an inactive object.
        if (!gameObject.activeSelf) {
            return;
        }

        StartCoroutine(CoHide());
    }

    void OnFinishGetFriendList() {
        // The callback may arrive after a disconnect or after the player has left the room scene;
        // in either case the result is dropped and the loaded flag stays unset.
        if (util.Disconnected(this)) {
            return;
        }

        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_ROOM) {
            return;
        }

        _friendLoaded = true;

        StartCoroutine(CoWaitAndRefreshFriend());
    }

    IEnumerator CoWaitAndRefreshFriend() {
        // Polling each frame until the opening animation stops keeps the grid from being filled
        // while the popup is still animating.
        while (GetComponent<Animation>().isPlaying) {
            yield return null;
        }

        _gridReuseFriend.gameObject.SetActive(true);
        RefreshFriend();
    }

    void OnFinishGetGuildList(bool success) {
        if (util.Disconnected(this)) {
            return;
        }

        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_ROOM) {
            return;
        }

        _guildLoaded = true;

        StartCoroutine(CoWaitAndRefreshGuildMember());
    }

    IEnumerator CoWaitAndRefreshGuildMember() {
        while (GetComponent<Animation>().isPlaying) {
            yield return null;
        }

        _gridReuseGuild.gameObject.SetActive(true);
        RefreshGuild();
    }

    void RefreshFriend() {
        _lstUserInfoFriend.Clear();

        for (int i = 0; i < FriendManager.instance._lstFriend.Count; ++i) {
            // Friends already in the room are left out of the invite list.
            if(GameGlobal.Instance().IsRoomUser(FriendManager.instance._lstFriend[i].userkey)) {
                continue;
            }

            _lstUserInfoFriend.Add(FriendManager.instance._lstFriend[i]);
        }

        _goNoneFriend.SetActive(_lstUserInfoFriend.Count <= 0);
        _gridReuseFriend.ResetPosition(_lstUserInfoFriend.Count);
    }

    void RefreshGuild() {
        _lstUserInfoGuild.Clear();

        for (int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; ++i) {
            if (GameGlobal.Instance().IsRoomUser(GuildManager.instance._lstGuildUserInfo[i].account_seq)) {
                continue;
            }

            // Guild members whose participate_guild_game flag is false are left out too.
            if (!GuildManager.instance._lstGuildUserInfo[i].participate_guild_game) {
                continue;
            }

            _lstUserInfoGuild.Add(GuildManager.instance._lstGuildUserInfo[i]);
        }

        // Online members (login_time later than logout_time) come first, and within each group the
        // latest logout_time comes first. For example, an offline member who logged out at 500
        // sorts before one who logged out at 300.
        _lstUserInfoGuild.Sort((lhs, rhs) => {
            var l_online = lhs.login_time > lhs.logout_time;
            var r_online = rhs.login_time > rhs.logout_time;

            if (l_online != r_online) {
                return r_online ? 1 : -1;
            }

            var result = lhs.logout_time.CompareTo(rhs.logout_time);
            if (result != 0) {
                return -result;
            }

            return 0;
        });

        _goNoneGuild.SetActive(_lstUserInfoGuild.Count <= 0);
        _gridReuseGuild.ResetPosition(_lstUserInfoGuild.Count);
    }

    private void OnButton_btn_tab_friend(GameObject go) {
        // In a guild team room the friend tab is refused with a toast and the guild tab stays
        // selected.
        if( _guiRoom.GetRoomType() == GUIroom.RoomType.GUILD_TEAM) {
            PopupManager.ShowToastID("GUILD_TAB_ERROR1");
            return;
        }

        SetState(STATE.FRIEND);
    }

    private void OnButton_btn_tab_guild(GameObject go) {
        SetState(STATE.GUILD);
    }

    private void OnButton_btn_close(GameObject go) {
        Hide();
    }
}
