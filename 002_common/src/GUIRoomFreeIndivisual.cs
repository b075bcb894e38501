/*
 * Shows the room screen for free individual play with invites, as four player slots. Initialize
 * must come before Show, because it builds the slot list and stores the room. Show clears the
 * slots, puts the host in slot 0 and uses the play type to set how many slots are in use.
 * RefreshInvite and RefreshUserInfo then copy GameGlobal.Instance().Users into the slots that are
 * in use. Once every slot in use holds a user, RefreshUserInfo starts the room countdown.
 */
using GodLib;
using UnityEngine;
using System.Collections.Generic;

public class GUIRoomFreeIndivisual : MonoBehaviour
{
    private GUIroom _guiRoom;
    private int _slotNum;

    private List<ITEM_room_user_list> _lstItem = new List<ITEM_room_user_list>();

    void InitComponent()
    {
        // Builds the slot views from the children User1 to User4, so list index i is also the slot
        // number given to item.Initialize.
        for (int i = 0; i < 4; i++)
        {
            var comp = util.GetComponent<PrefabInstance>(this.gameObject, string.Format("User{0}", i + 1));
            comp.Initialize();
            var item = util.GetOrAddComponent<ITEM_room_user_list>(comp.Instance);
            item.Initialize(i);
            // Slot 0 gets no click callback, so it can never start an invite.
            if (i != 0)
                item.SetClickCb(OnItemClick);


            _lstItem.Add(item);
        }
    }

    public void Initialize(GUIroom guiRoom)
    {
        _guiRoom = guiRoom;
        InitComponent();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        //모든 그룹에 -1 로 세팅이 되어있음 (invite 받기전 isfriendinforreceived)
        for (int i = 0; i < _lstItem.Count; i++ )
        {
            _lstItem[i].SetFriendInfoReceived(false);
            _lstItem[i].SetGameUser(null);
        }

        // Slot 0 is filled from Users[0] and marked as room master only on the host. On other
        // clients it stays cleared by the loop above.
        if (GameGlobal.Instance().isHost)
        {
            _lstItem[0].SetFriendInfoReceived(true);
            _lstItem[0].SetGameUser(GameGlobal.Instance().Users[0]);
            _lstItem[0].SetRoomManster(true);
        }

        // INVITE_2 uses 2 slots and locks slots 2 and 3. INVITE_3 uses 3 slots and locks slot 3.
        // INVITE_4 uses all 4. Any other type logs an error and leaves _slotNum unchanged.
        if (_guiRoom.GetPlayType() == Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_2)
        {
            _slotNum = 2;
            _lstItem[2].SetLock();
            _lstItem[3].SetLock();
        }
        else if (_guiRoom.GetPlayType() == Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_3)
        {
            _lstItem[3].SetLock();
            _slotNum = 3;
        }
        else if (_guiRoom.GetPlayType() == Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_4)
        {
            _slotNum = 4;
        }
        else
        {
            MLog.LogError("Invalid play type : " + _guiRoom.GetPlayType());
            return;
        }
    }

    //초대 나간 사람 빈자리는 -1 : 초대 응답하면 accountSeq가 변경됨
    bool CanStart()
    {
        // Checks only the slots in use, so with _slotNum 3 it looks at slots 0 to 2. It returns
        // false at the first gameDBNo of -1.
        for (int i = 0; i < _slotNum; i++)
        {
            if (_lstItem[i]._GameUser._userInfo.gameDBNo == -1)
                return false;
        }
        return true;
    }

    public void RefreshInvite()
    {
        for (int i = 0; i < _slotNum; i++)
        {
            GameUser user = GameGlobal.Instance().Users[i];
            ITEM_room_user_list item = _lstItem[i];
            // A positive accountSeq marks the slot as answered. Zero or a negative value leaves it
            // waiting.
            bool isDefault = user._userInfo.accountSeq <= 0 ? false : true;
            item.SetFriendInfoReceived(isDefault);

            if (i == 0)
                item.SetRoomManster(true);

            // Binds a user only to the local player's own slot. Other slots keep whatever user
            // they had.
            if (user._userInfo.accountSeq == GameGlobal.Instance()._account_Seq)
            {
                item.SetGameUser(user);
            }
        }
    }

    // 자동으로 다들어오고 모두가 Ready를 눌러야 시작
    public void RefreshUserInfo()
    {
        for (int i = 0; i < _slotNum; i++)
        {
            GameUser user = GameGlobal.Instance().Users[i];
            GodLib.MLog.Log("gameUser : " + GameGlobal.Instance().Users[i]._userInfo.accountSeq);
            ITEM_room_user_list item = _lstItem[i];
            item.SetGameUser(user);

            if (i == 0)
                item.SetRoomManster(true);
            else
                item.SetRoomManster(false);
        }

        if (CanStart())
            _guiRoom.StartCount();
    }

    void OnItemClick(ITEM_room_user_list item)
    {
        // Passes the slot number to the room, which handles the invite.
        _guiRoom.OnInviteClick(item._SlotNum);
    }
}
