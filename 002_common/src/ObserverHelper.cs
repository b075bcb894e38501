/*
 * Joins a game as a spectator through shared static state. JoinForObserver stores the target room
 * and asks the web server for a chat server, and the reply connects to that server.
 * OnReceive_OC_CONNECT_OK then logs in with that server's auth data, and OnReceive_OC_LOGIN joins
 * the stored room. Each step reads fields set by the step before, so the calls must come in this
 * order.
 */
using UnityEngine;

public static class ObserverHelper
{
	public class ObserverInfo
	{
		public int gameserverID;
		public long roomStartTime;
		public long gameroomID;
	}

	public enum TYPE
	{
		NONE,
		TOURNAMENT,
		SIEGE
	}

public static ObveVik.Packet.ChatServerInfo _chatServerInfo = null;

public static ObserverInfo _observerInfo;
public static bool _playFromBegnning = false;

static TYPE _type = TYPE.NONE;

static void Clear()
{
	_chatServerInfo = null;
	_observerInfo = null;
	_type = TYPE.NONE;
	_playFromBegnning = false;
}

public static void JoinForObserver(USER_TOURNAMENT_PLAYER_INFO playerInfo)
{
	JoinForObserver(TYPE.TOURNAMENT, playerInfo.gameserverID, playerInfo.roomStartTime, playerInfo.gameroomID);
}

public static void JoinForObserver(TYPE type, int gameServerID, long roomStartTime, long gameRoomID)
{
	// Clear also resets _playFromBegnning, so a value set before this call is lost.
	Clear();

	_type = type;

	_observerInfo = new ObserverInfo();
	_observerInfo.gameserverID = gameServerID;
	_observerInfo.roomStartTime = roomStartTime;
	_observerInfo.gameroomID = gameRoomID;
	
	WebNetworkMgr.instance.SendGetObserverServerInfo(delegate (ObveVik.PacketWrapper pw)
	{
		if(NetworkProcess.Instance()._showDisconnectPopup == true)
			return;

		if(pw._Success == false)
		{
			// On failure, only a tournament watch refreshes the match table; other types simply
			// stop.
			if(_type == TYPE.TOURNAMENT)
			{
				GameGlobal.Instance().tournamentInfo.IsImmediatelyMatchUpdate = true;
				NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
			}

			return;
		}

		ObveVik.Packet.ReceiveGetObserverServerInfo recvPacket = pw._ReceivePacket as ObveVik.Packet.ReceiveGetObserverServerInfo;

		_chatServerInfo = recvPacket.chatServerInfo;
		
		NetworkManager.Instance.Connect_Observer(recvPacket.chatServerInfo.address, recvPacket.chatServerInfo.port);
	
	}, GameGlobal.Instance().OwnerInfo.accountSeq);
}


public static void OnReceive_OC_CONNECT_OK(P_OC_CONNECT_OK p)
{
	if (_chatServerInfo != null)
	{
		NetworkProcess.Instance().Send_CO_LOGIN(_chatServerInfo.authData, _playFromBegnning);
	}
}

public static void OnReceive_OC_LOGIN(P_OC_LOGIN p)
{
	if(_observerInfo == null)
		return;

	NetworkProcess.Instance().Send_CO_JOIN_ROOM(_observerInfo.gameserverID, _observerInfo.roomStartTime, _observerInfo.gameroomID);

	// Only tournament watches are reported to the mission log.
	if(_type == TYPE.TOURNAMENT)
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_TOURNAMENT_OBSERVE_COUNT);
}
}
