/*
 * Drives a two-slot room view. Slot 0 holds the host, and only slot 1 reacts to clicks, which
 * GUIroom turns into an invite. Show picks the ribbon and waiting text for the rank, free or guild
 * type and seats the host. RefreshInvite records each arrived user's account number in its slot's
 * _Seq. RefreshUserInfo later matches GameGlobal's Users to slots by that number, so slot order
 * need not follow the Users array, and when CanStart then agrees, GUIroom starts the countdown.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;

public class GUIRoomTeamVsOther : MonoBehaviour
{
    /// <summary>
    /// Picks which ribbon Show turns on; GUILD also swaps in the guild waiting text.
    /// </summary>
    public enum TYPE {
        RANK,
        FREE,
        GUILD
    }
    GUIroom _guiRoom;

    GameObject _goRibbonGrade;
    GameObject _goRibbonFree;
    GameObject _goRibbonGuild;
    GameObject _goWatingTxt;
    GameObject _goWatingTxtGuild;

    List<ITEM_room_user_list> _lstItem = new List<ITEM_room_user_list>();
    // Use this for initialization
    void InitComponent() {
        _goRibbonGrade = util.Find(gameObject, "User_level/ribbon");
        _goRibbonFree = util.Find(gameObject, "User_level/ribbon_practice");
        _goRibbonGuild = util.Find(gameObject, "User_level/ribbon_guild");
        _goWatingTxt = util.Find(gameObject, "User_level/waiting_txt");
        _goWatingTxtGuild = util.Find(gameObject, "User_level/waiting_txt_guild");

        var prefabInst = util.GetComponent<PrefabInstance>(gameObject, "User1");
        prefabInst.Initialize();
        var item = util.GetOrAddComponent<ITEM_room_user_list>(prefabInst.Instance);
        item.Initialize(0);
        _lstItem.Add(item);

        prefabInst = util.GetComponent<PrefabInstance>(gameObject, "User2");
        prefabInst.Initialize();
        var item2 = util.GetOrAddComponent<ITEM_room_user_list>(prefabInst.Instance);
        item2.Initialize(1);
        item2.SetClickCb(OnItemClick);
        _lstItem.Add(item2);
    }

    public void Initialize(GUIroom guiRoom) {
        _guiRoom = guiRoom;
        InitComponent();
    }

    public void Show(TYPE type) {
        gameObject.SetActive(true);

        _goRibbonFree.SetActive(type == TYPE.FREE);
        _goRibbonGrade.SetActive(type == TYPE.RANK);
        _goRibbonGuild.SetActive(type == TYPE.GUILD);

        _goWatingTxt.SetActive(type != TYPE.GUILD);
        _goWatingTxtGuild.SetActive(type == TYPE.GUILD);

        // Every slot is cleared before the host is seated, so a guest starts with both slots
        // empty.
        for (int i = 0; i < _lstItem.Count; ++i) {
            _lstItem[i].SetFriendInfoReceived(false);
            _lstItem[i].SetGameUser(null);
        }

        if(GameGlobal.Instance().isHost) {
            _lstItem[0].SetFriendInfoReceived(true);
            _lstItem[0].SetGameUser(GameGlobal.Instance().Users[0]);
            _lstItem[0].SetRoomManster(true);
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    bool CanStart() {
        for (int i = 0; i < _lstItem.Count; ++i) {
            // For a guest, a slot with no user or no user info yet counts as ready and the
            // countdown starts. For the host, the same case counts as not ready.
            if(_lstItem[i]._GameUser == null) {
                MLog.Log("GameUser is NULL");
                return GameGlobal.Instance().isHost == false;
            }

            if (_lstItem[i]._GameUser._userInfo == null) {
                MLog.Log("GameUser.userInfo is NULL");
                return GameGlobal.Instance().isHost == false;
            }

            // A seated user whose gameDBNo is still -1 blocks the start for host and guest alike.
            if (_lstItem[i]._GameUser._userInfo.gameDBNo == -1) {
                return false;
            }
        }

        return true;
    }

    public void RefreshInvite() {
        // Users must hold at least two entries, and each of the first two needs a non-null
        // _userInfo, since it is read without a check.
        for (int i = 0; i < 2; ++i) {
            var user = GameGlobal.Instance().Users[i];
            var item = _lstItem[i];

            bool info_received = user._userInfo.accountSeq > 0;
            item.SetFriendInfoReceived(info_received);

            // _Seq is only overwritten when an account number has arrived; otherwise the slot
            // keeps its last known account.
            if (info_received) {
                item._Seq = user._userInfo.accountSeq;
            }

            if (i == 0) {
                item.SetRoomManster(true);
            }

            if (user._userInfo.accountSeq == GameGlobal.Instance()._account_Seq) {
                item.SetGameUser(user);
            }
        }
    }

    public void RefreshUserInfo() {
        for (int i = 0; i < 2; ++i) {
            var item = _lstItem[i];

            for(int j = 0 ; j < GameGlobal.Instance().Users.Length; ++j)
            {
                var user = GameGlobal.Instance().Users[j];

                if(user == null) {
                    continue;
                }

                if( user._userInfo == null) {
                    continue;
                }

                if(user._userInfo.accountSeq <= 0) {
                    continue;
                }

                // The first user with a positive account number equal to the slot's _Seq is
                // seated; a slot with no match keeps whatever user it had.
                if (item._Seq == user._userInfo.accountSeq) {
                    item.SetGameUser(user);
                    break;
                }
            }

            // Slot 0 is always shown as room master and slot 1 never is.
            if (i == 0) {
                item.SetRoomManster(true);
            }
            else {
                item.SetRoomManster(false);
            }
        }

        if (CanStart()) {
            _guiRoom.StartCount();
        }
    }

    void OnItemClick(ITEM_room_user_list item) {
        _guiRoom.OnInviteClick(item._SlotNum);
    }
}
