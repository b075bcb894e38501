/*
 * Runs the waiting-room screen before a match and shows the panel that fits the room's play type.
 * InitComponent attaches one controller component to each child panel. Initialize sets up every
 * panel, hides the type-specific panels and the invite popup, plays the waiting voice and
 * registers the back button. A guest asks the server to join the host and returns to the previous
 * scene if that request cannot be sent; a host shows the room at once. GetRoomType turns the play
 * type into a RoomType. Show and the friend-info and user-info callbacks use it to pick which
 * panel to show or refresh.
 */
using UnityEngine;
using GodLib;

public class GUIroom : UIRootEx
{
    public enum RoomType
    {
        NONE,
        FREE_INDIVISUAL,
        FREE_TEAM,
        FREE_DUO,
        RANK_TEAM,
        GUILD_TEAM
    }

    GUIRoomInfo _guiRoomInfo;
    GUIRoomInvite _guiRoomInvite;
    GUIRoomTeamVsOther _guiRoomTeamVsOther;
    GUIRoomFreeIndivisual _guiRoomFreeIndivisual;
    GUIRoomFreeTeam _guiRoomFreeTeam;

    public bool _IsStartCounted = false;

    /// <summary>
    /// Adds a new controller component of each panel type to its child object and keeps the
    /// reference for later calls.
    /// </summary>
    private void InitComponent()
    {
        GameObject anchor_room_info_obj = util.Find(gameObject, "Anchor/room_info");
        _guiRoomInfo = anchor_room_info_obj.AddComponent<GUIRoomInfo>();

        anchor_room_info_obj = util.Find(gameObject, "Anchor/popup_invite");
        _guiRoomInvite = anchor_room_info_obj.AddComponent<GUIRoomInvite>();
    
        anchor_room_info_obj = util.Find(gameObject, "Anchor/LEVEL");
        _guiRoomTeamVsOther = anchor_room_info_obj.AddComponent<GUIRoomTeamVsOther>();

        anchor_room_info_obj = util.Find(gameObject, "Anchor/SINGLE");
        _guiRoomFreeIndivisual = anchor_room_info_obj.AddComponent<GUIRoomFreeIndivisual>();

        anchor_room_info_obj = util.Find(gameObject, "Anchor/TEAM");
        _guiRoomFreeTeam = anchor_room_info_obj.AddComponent<GUIRoomFreeTeam>();

        GameObject btnback = util.Find(gameObject, "AnchorTopLeft/title_title/btn_back");
        UIEventListener.Get(btnback).onClick = OnButton_btn_back;
    }

    public override void Initialize() {
        base.Initialize();

        InitComponent();

		MLog.Log("guiroom:Initialize:" + GameGlobal.Instance().currentGradeType);

		_guiRoomInfo.Initialize(this);
		_guiRoomTeamVsOther.Initialize(this);
        _guiRoomInvite.Initialize(this);
        _guiRoomFreeIndivisual.Initialize(this);
        _guiRoomFreeTeam.Initialize(this);

        // The three type-specific panels and the invite popup start hidden, and Show then opens
        // the one that fits the room type.
        _guiRoomTeamVsOther.Hide();
        _guiRoomFreeIndivisual.Hide();
        _guiRoomFreeTeam.Hide();
        _guiRoomInvite.gameObject.SetActive(false);

        SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Room_Waiting2", isBGM = false });

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0.0f);

		// Only a guest has to join the host. If Send_CG_JOIN_HOST returns false, the screen backs
		// out instead of showing the room.
		if (GameGlobal.Instance().isHost == false)
        {
			bool ret = NetworkProcess.Instance().Send_CG_JOIN_HOST();
			if (ret == false)
            {
				GameGlobal.Instance().PrevScene();
			}
            else
            {
                Show();
            }
		}
        else
        {
            Show();
        }
    }

    void Show()
    {
		// GetRoomType is worked out again in each branch. A NONE room type matches no branch, so
		// no type-specific panel is opened.
		if (GetRoomType() == RoomType.GUILD_TEAM)
        {
			_guiRoomTeamVsOther.Show(GUIRoomTeamVsOther.TYPE.GUILD);
		}
        else if (GetRoomType() == RoomType.RANK_TEAM)
        {
            _guiRoomTeamVsOther.Show(GUIRoomTeamVsOther.TYPE.RANK);
        }
        else if (GetRoomType() == RoomType.FREE_INDIVISUAL)
        {
			_guiRoomFreeIndivisual.Show();
        }
        else if (GetRoomType() == RoomType.FREE_TEAM)
        {
			_guiRoomFreeTeam.Show();
        }
        else if (GetRoomType() == RoomType.FREE_DUO)
        {
            _guiRoomTeamVsOther.Show(GUIRoomTeamVsOther.TYPE.FREE);
        }

		GameGlobal.AgitData agitData = GameGlobal.Instance()._agitData;
		// A host with a pending agit guest (account seq above 0) invites that guest automatically,
		// but only if the guest is a known guild user who is not already in the room.
		if( GameGlobal.Instance().isHost && agitData._guestAcountSeq > 0 )
        {
			GuildUserInfo info = GuildManager.instance.GetGuildUserInfo(agitData._guestAcountSeq);
			if( info != null )
            {
                bool isRoomUser = GameGlobal.Instance().IsRoomUser(agitData._guestAcountSeq);
				if( isRoomUser == false )
                {
					string toastText = StringManager.Instance().GetString( "ROOM_INVITE", info.nickname );
					PopupManager.ShowToast( toastText, POPUP_common_popup_resize_toast.TYPE.COMMON );
					// Sets the same invite-slot field that OnInviteClick sets, here fixed to slot
					// 1, before the invite is sent.
					GameGlobal.Instance().roomInviteIndex = 1;
					NetworkProcess.Instance().Send_CG_INVITE_GUEST( agitData._guestAcountSeq );
				}
			}
		}
    }

    /// <summary>
    /// A host reads the play type from its own RoomInfo, and a guest reads it from the joinRoomInfo
    /// it received.
    /// </summary>
    public Define.PLAY_TYPE GetPlayType( )
    {
		if (GameGlobal.Instance().isHost)
        {
			return (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
		}
        else
        {
			return (Define.PLAY_TYPE)GameGlobal.Instance().joinRoomInfo.pt;
		}
    }

    /// <summary>
    /// The checks run in order, so a team category with a guild type is GUILD_TEAM even if it is
    /// graded. For example, a team category with no guild type, _isGrade false and isStandAlone
    /// true gives FREE_TEAM whatever isFree is. A null category, or a non-team category that is not
    /// stand-alone, gives NONE.
    /// </summary>
    public RoomType GetRoomType( )
    {
        Define.PLAY_TYPE ePlayType = GetPlayType( );

        PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory( ePlayType );
        if( category != null )
        {
            if( category.isTeam == true )
            {
				if( category.guildType != PlayTypeHelper.PlayTypeCategory.GuildType.None )
                {
                    return RoomType.GUILD_TEAM;
                }
                else if( category._isGrade == true )
                {
                    return RoomType.RANK_TEAM;
                }
                else if( category.isStandAlone == true )
                {
                    return RoomType.FREE_TEAM;
                }
                else if( category.isFree == true )
                {
                    return RoomType.FREE_DUO;
                }
            }
            else
            {
                if( category.isStandAlone == true )
                {
                    return RoomType.FREE_INDIVISUAL;
                }
            }
        }
        
        return RoomType.NONE;
    }

    public void OnReceiveFriendInfo( P_GC_FRIENDS_INFO packet )
    {
		// RANK_TEAM, FREE_DUO and GUILD_TEAM share the team-vs-other panel, as in Show.
		if (GetRoomType() == RoomType.RANK_TEAM ||
            GetRoomType() == RoomType.FREE_DUO  ||
            GetRoomType() == RoomType.GUILD_TEAM)
        {
            _guiRoomTeamVsOther.RefreshInvite( );
        }                   
        else if (GetRoomType() == RoomType.FREE_INDIVISUAL)        
        {
			_guiRoomFreeIndivisual.RefreshInvite();
        }
        else if (GetRoomType() == RoomType.FREE_TEAM)       
        {
            _guiRoomFreeTeam.RefreshInvite();
        }
    }

	public void OnReceiveUserInfo(P_GC_USER_INFO packet)
    {
        // The invite popup is closed before the active panel refreshes its user info.
        _guiRoomInvite.Hide( );

        if (GetRoomType() == RoomType.RANK_TEAM ||
            GetRoomType() == RoomType.FREE_DUO  ||
            GetRoomType() == RoomType.GUILD_TEAM)
        {
            _guiRoomTeamVsOther.RefreshUserInfo( );
        }
        else if (GetRoomType() == RoomType.FREE_INDIVISUAL)
        {
			_guiRoomFreeIndivisual.RefreshUserInfo();
        }
        else if (GetRoomType() == RoomType.FREE_TEAM)
        {
            _guiRoomFreeTeam.RefreshUserInfo();
        }
    }

    /// <summary>
    /// Nothing here sets _IsStartCounted back to false, and StopCount leaves it as it is. After the
    /// first call, later calls return early unless another caller clears the public flag.
    /// </summary>
    public void StartCount()
    {
		if (_IsStartCounted)
		{
			return;
		}

        _IsStartCounted = true;

		_guiRoomInvite.Hide();
        _guiRoomInfo.StartCount( );
    }

    public void StopCount()
    {
        _guiRoomInfo.StopCount( );
    }

	public void OnInviteClick(int slotNum)
	{
		// Only the host may invite. The clicked slot is saved in roomInviteIndex before the invite
		// popup opens.
		if (!GameGlobal.Instance().isHost)
		{
			return;
		}

		GameGlobal.Instance().roomInviteIndex = slotNum;

		_guiRoomInvite.Show();
	}

    /// <summary>
    /// Back does not change the scene here. It only sends the leave-match request to the server.
    /// </summary>
    void OnButton_btn_back(GameObject btnobj)
    {
		NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
    }
}
