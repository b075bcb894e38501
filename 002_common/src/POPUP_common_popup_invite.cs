/*
 * Shows an invitation to join another player's room, built from the invite packet passed in ARG.
 * OnInitialized wires the buttons first and then closes at once in two cases: the play type is not
 * free and the channel cannot be entered, or the host is neither a friend nor a guild member.
 * Otherwise it fills in the host's name and picture, the map icon and name, and the grade title.
 * It then sends a guild-info update and starts a 30-second auto-close. Accepting joins as a guest
 * through a ticket popup or a buy-item popup and then closes this one; declining, the back key and
 * a tap on the back board only close it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class POPUP_common_popup_invite : POPUP_Base
{
	/// <summary>
	/// Wraps the invite packet; only its pt (play type), mapID and hostID fields are read here.
	/// </summary>
	public class ARG
	{
		public P_GC_SUGGEST_GUEST _Packet;
	}

	private ARG _arg;

	private UILabel _lblName;
	private UITexture _texMap;
	private UILabel _lblMapName;
	private UILabel _lblGradeName;

	private ITEM_UserPic _userPic;


	/// <summary>
	/// Child paths are relative to this popup's root. Decline, the back-board tap and the back key
	/// all run the same OnButton_btn_disregard handler.
	/// </summary>
	private void InitComponent()
	{
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "Anchor/friend_info/PI_IMG");
		_userPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		_lblName = util.GetComponent<UILabel>(gameObject,"Anchor/friend_info/label");
		_texMap = util.GetComponent<UITexture>(gameObject,"Anchor/map/img");
		_lblMapName = util.GetComponent<UILabel>(gameObject,"Anchor/map/Label");
		_lblGradeName = util.GetComponent<UILabel>(gameObject,"Anchor/channel/Label");

		{
			UIEventListener.Get(util.Find(gameObject, "Anchor/btn_on")).onClick = OnButton_btn_acceptance;
			UIEventListener.Get(util.Find(gameObject, "Anchor/btn_off")).onClick = OnButton_btn_disregard;
		}
		
		_cbClickBackBoard = OnButton_btn_disregard;

		// The handler is named by a string, so it has to match the method name exactly.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_disregard", 0);
	}

	/// <summary>
	/// InitComponent runs before the early-close checks, so the buttons are wired even when the
	/// invite is dropped.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_arg = _PopupInfo.arg as ARG;

		// A free play type passes whatever the entry type is; a paid one is dropped only when
		// entry is IMPOSSIBLE.
		Define.CHANNEL_ENTER_TYPE channelEnterType = util.GetChannelEnterType((Define.PLAY_TYPE)_arg._Packet.pt);
		if( !PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)_arg._Packet.pt) && channelEnterType == Define.CHANNEL_ENTER_TYPE.IMPOSSIBLE)
		{
			Close();
			return;
		}


		// When the host is both a friend and a guild member, the friend record supplies the name,
		// key and mcc in the code below.
		UserInfo fUI = FriendManager.instance.GetFriend(_arg._Packet.hostID);
		GuildUserInfo gUI = GuildManager.instance.GetGuildUserInfo(_arg._Packet.hostID);

		if (fUI == null && gUI == null)
		{
			Close();
			return;
		}

		string hostName = fUI != null ? fUI.nickname : gUI.nickname;
		Int64 seq = fUI != null ? fUI.userkey : gUI.account_seq;

		string gradeName = StringManager.Instance().GetStringPlayTypeTitle((Define.PLAY_TYPE)_arg._Packet.pt);
		string mapName = StringManager.Instance().GetStringMap(_arg._Packet.mapID);

		MAP_BASE_INFO map = DataManager.instance._mapBaseInfoList.Find(x => x.id == _arg._Packet.mapID);
		string mapResPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MAP_ICON, map.spritePath);
		UtilForNGUI.SetTexture2(_texMap, mapResPath);

		_lblMapName.text = mapName;
		_lblGradeName.text = gradeName;
		// The ROOM_INVITE_CONFIRM text is formatted with the host's nickname as its only argument.
		_lblName.text = StringManager.Instance().GetSpecialString("ROOM_INVITE_CONFIRM", hostName, null, null, null);

		// UseArial is switched on only when the host's key differs from the local player's account
		// seq.
		if (seq != GameGlobal.Instance().OwnerInfo.accountSeq)
			_lblName.UseArial = true;

		if(fUI != null)	{
			_userPic.Initialize();
			_userPic.Refresh(_arg._Packet.hostID, fUI.mcc);
		}
		else{
			_userPic.Initialize();
			_userPic.Refresh(_arg._Packet.hostID, gUI.mcc);
		}

		NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();


		// Stopping by name before starting keeps a second initialisation from running two timers
		// at once.
		StopCoroutine("CoWaitAndClose");
		StartCoroutine("CoWaitAndClose");
	}
	#region DIRECT UI CALLBACK FUNCTION
	public void OnButton_btn_disregard(GameObject btnobj)
	{
		Close();
	}
	
	/// <summary>
	/// All popups and chat are cleared before the room is set up, and the player is marked as not
	/// the host.
	/// </summary>
	public void OnButton_btn_acceptance(GameObject btnobj)
	{
		GUIManager.Instance.ClearAllPopup();
		GUIManager.Instance.GetChat().HideImmediately();
		
		GameGlobal.Instance().isHost = false;
		GameGlobal.Instance().RoomSetting((Define.PLAY_TYPE)_arg._Packet.pt,
			_arg._Packet.mapID,1, Define.ROOM_STATE.ROOM_STATE_WAIT);

		// Entry type is checked again at accept time. The ticket popup reads its play type from
		// GameGlobal's RoomInfo, not from this packet.
		Define.CHANNEL_ENTER_TYPE channelEnterType = util.GetChannelEnterType((Define.PLAY_TYPE)_arg._Packet.pt);
		if (channelEnterType == Define.CHANNEL_ENTER_TYPE.USE_TICKET) {
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.GUEST_INVITE_TICKET;
			PopupManager.ShowPopupEx(popupInfo);
		}
		else {
			BuyInstanceItem((Define.PLAY_TYPE)_arg._Packet.pt);
		}

		Close();
	}

	/// <summary>
	/// Opens the buy popup through the wait variant, then initialises it with the play type and
	/// true. That step is skipped if the root cannot be cast to POPUP_common_popup_instance.
	/// </summary>
	public void BuyInstanceItem(Define.PLAY_TYPE playType)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;
		PopupManager.ShowWaitPopupEx(popupInfo);

		POPUP_common_popup_instance popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM) as POPUP_common_popup_instance;
		if (popup != null)
			popup.Initialize(playType, true);
	}
	#endregion

	/// <summary>
	/// Closes by popup type GUEST_INVITE plus this gameObject, using a fresh PopupInfo rather than
	/// _PopupInfo.
	/// </summary>
	private void Close()
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GUEST_INVITE;
		PopupManager.ClosePopupEx(popupInfo, gameObject);
	}

	/// <summary>
	/// Auto-dismisses the invite if the player has not answered within 30 seconds.
	/// </summary>
	private IEnumerator CoWaitAndClose()
	{
		yield return new WaitForSeconds(30.0f);
		Close();
	}
}
