/*
 * Drives the four-slot lobby for the free team invite mode. Initialize must run before Show,
 * because it builds the slot list that Show, RefreshInvite and RefreshUserInfo index. Show clears
 * every slot and seats the host in slot 0. The refresh methods then copy GameGlobal's Users into
 * the first _slotNum slots. Once every one of those slots has a game DB number, the owning GUIroom
 * starts its countdown, and clicks on slots 1 to 3 are passed to GUIroom as invite requests.
 */
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class GUIRoomFreeTeam : MonoBehaviour
{
    GUIroom _guiRoom;
    /// <summary>
    /// Number of slots the refresh methods walk. It stays 0, so those loops do nothing, until Show
    /// sees the four-player invite type.
    /// </summary>
    int _slotNum;
    List<ITEM_room_user_list> _lstItem = new List<ITEM_room_user_list>();
    // Use this for initialization
    void InitComponent()
    {
        for (int i = 0; i < 4; ++i)
        {
            var prefabInst = util.GetComponent<PrefabInstance>(gameObject, string.Format("User{0}", i + 1));
            prefabInst.Initialize();

            var item = util.GetOrAddComponent<ITEM_room_user_list>(prefabInst.Instance);
            item.Initialize(i);

            // Slot 0 is the host's own seat, so only the other three slots react to clicks.
            if (i > 0) {
                item.SetClickCb(OnItemClick);
            }

            _lstItem.Add(item);
        }
    }

    public void Initialize(GUIroom guiRoom) {
        _guiRoom = guiRoom;
        InitComponent();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);

        if (_guiRoom.GetPlayType() == Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_INVITE_4) {
            _slotNum = 4;
        } else {
            MLog.LogError("Invalid play type : " + _guiRoom.GetPlayType());
            return;
        }

        for (int i = 0; i < _lstItem.Count; ++i) {
            _lstItem[i].SetFriendInfoReceived(false);
            _lstItem[i].SetGameUser(null);
        }

        if (GameGlobal.Instance().isHost) {
            _lstItem[0].SetFriendInfoReceived(true);
            _lstItem[0].SetGameUser(GameGlobal.Instance().Users[0]);
            _lstItem[0].SetRoomManster(true);
        }
    }

    bool CanStart() {
        for (int i = 0; i < _slotNum; ++i) {
            // Any of the first _slotNum slots whose user still has gameDBNo -1 blocks the start.
            if (_lstItem[i]._GameUser._userInfo.gameDBNo == -1) {
                return false;
            }
        }

        return true;
    }

    public void RefreshInvite() {
        for (int i = 0; i < _slotNum; ++i) {
            var user = GameGlobal.Instance().Users[i];
            var item = _lstItem[i];

            bool info_received = user._userInfo.accountSeq > 0;
            item.SetFriendInfoReceived(info_received);

            if (i == 0) {
                item.SetRoomManster(true);
            }

            // Only the local player's own slot gets its user set here; the other slots only show
            // whether their info has arrived.
            if (user._userInfo.accountSeq == GameGlobal.Instance()._account_Seq) {
                item.SetGameUser(user);
            }
        }
    }

    public void RefreshUserInfo() {
        for (int i = 0; i < _slotNum; ++i) {
            var user = GameGlobal.Instance().Users[i];
            var item = _lstItem[i];

            item.SetGameUser(user);

            if (i == 0) {
                item.SetRoomManster(true);
            } else {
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
