/*
 * Keeps one guild chat session per client: it fetches the chat server list, connects, logs in,
 * joins the guild room and passes incoming packets to the chat UI. ConnectServer requests the list
 * when none is cached, and the reply calls ConnectServer again. After that, HC_CONNECT_OK triggers
 * LoginServer, HC_GUILD_LOGIN sends the room join, and HC_JOIN_ROOM marks the manager as joined.
 * Receiver routes each packet through the handler table that Initialize builds. _state records
 * which step is in progress, so the error and disconnect handlers can choose between retrying a
 * join and trying the next server. Outgoing chat is limited to three messages per ten seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;
using ObveVik;
using ObveVik.Packet;

public class GuildChatManager : MonoBehaviour
{
	private static UnityEngine.GameObject _container = null;
	private static GuildChatManager _instance = null;

	/// <summary>
	/// The first access creates a GameObject, adds this component, fills its handler table and
	/// marks the object DontDestroyOnLoad, so the session survives scene loads.
	/// </summary>
	public static GuildChatManager Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed component as missing, so a destroyed
			// instance is rebuilt here.
			if (!_instance)
			{
				_container = new UnityEngine.GameObject();
				_container.name = "GuildChattingManagerContainer";
				_instance = _container.AddComponent(typeof(GuildChatManager)) as GuildChatManager;
                _instance.Initialize();
				
				DontDestroyOnLoad(_container);
				
				MLog.Log("GuildChattingManagerContainer was created");
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// The current step of the connection flow. JOIN_ROOM and CONNECT_SERVER make the handlers
	/// resume a join or move on to another server.
	/// </summary>
	private enum State
	{
		NONE,
		CONNECT_SERVER,
		JOIN_ROOM,
		JOIN_ROOM_FINISH,
		LEAVE_ROOM,
	}
	
	private State _state = State.NONE;
	private bool _joined = false;
	/// <summary>
	/// Counts disconnects since the last successful join; reaching three stops the automatic
	/// rejoin.
	/// </summary>
	private int _consecutivelyDisconnectCount = 0;
		
	/// <summary>
	/// LoginServer finds the auth data by this server ID, not by the list index.
	/// </summary>
	public int _curServerID = -1;
	private int _curConnectServerIndex = -1;

	/// <summary>
	/// Send times, oldest first, one entry for each message still inside its ten-second window.
	/// </summary>
	private Queue<long> _queChatSendTime = new Queue<long>();
	/// <summary>
	/// Sends still allowed. Each send takes one, and a coroutine returns it ten seconds later, up
	/// to a maximum of three.
	/// </summary>
	private int _curChatLimitCount = 3;

	private Dictionary<Packet_HC.PACKET_HC, Action<byte[]>> _dicFunc = new Dictionary<Packet_HC.PACKET_HC, Action<byte[]>>();
    public List<ChatServerInfo> _lstGuildChatServerInfo = new List<ChatServerInfo>();

    /// <summary>
    /// The table is cleared before it is refilled, because Dictionary.Add throws on a key that is
    /// already present.
    /// </summary>
    public void Initialize()
    {
        _lstGuildChatServerInfo.Clear();
        _dicFunc.Clear();
        _queChatSendTime.Clear();
        _consecutivelyDisconnectCount = 0;
        _curConnectServerIndex = -1;
        _curServerID = 0;
        _joined = false;
        _state = State.NONE;
        
        //-----------------------------------------------
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_ERROR					    , On_HC_ERROR);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_PING					    , On_HC_PING);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_CONNECT_OK					, On_HC_CONNECT_OK);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_JOIN_ROOM					, On_HC_JOIN_ROOM);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_LEAVE_ROOM					, On_HC_LEAVE_ROOM);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_LOGIN				    , On_HC_GUILD_LOGIN);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_CHAT					, On_HC_GUILD_CHAT);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_JOIN     , On_HC_GUILD_NOTIFICATION_JOIN);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_LEAVE    , On_HC_GUILD_NOTIFICATION_LEAVE);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_BANISH   , On_HC_GUILD_NOTIFICATION_BANISH);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_LOGIN    , On_HC_GUILD_NOTIFICATION_LOGIN);
        _dicFunc.Add(Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_LOGOUT   , On_HC_GUILD_NOTIFICATION_LOGOUT);
    }

    #region Common Function
	
	public bool IsJoined()
	{
        // The joined flag only counts while the guild chat socket is connected.
        if (!NetworkManager.Instance.IsGuildChatServerConnected())
			return false;
		
		return _joined;
	}

    private void OnReceiveGetGuildChatServerInfo(PacketWrapper packetWrapper)
    {
        // A list reply that arrives after a connection step has started is dropped, so it cannot
        // start a second connection.
        if (_state != State.NONE)
            return;

        if (packetWrapper._Success == false)
        {
            MLog.LogWarning("Get guild chatting server list failed");
            return;
        }

        ObveVik.Packet.ReceiveGetChatServerInfo packet = packetWrapper._ReceivePacket as ObveVik.Packet.ReceiveGetChatServerInfo;

        _lstGuildChatServerInfo.Clear();
        for (int i = 0; i < packet.lstChatServerInfo.Count; i++)
        {
            _lstGuildChatServerInfo.Add(packet.lstChatServerInfo[i]);
        }

        if (_lstGuildChatServerInfo.Count > 0)
        {
            _lstGuildChatServerInfo.Shuffle();

            // ConnectServer reset the index to -1 before requesting the list, so the attempt
            // starts at the first entry of the reordered list.
            ConnectServer();
        }
    }

    private ChatServerInfo GetChatServerInfoByIndex(int index)
    {   
        // Returns null for any index past the end, for example index 3 on a three-entry list.
        if (_lstGuildChatServerInfo.Count < index + 1)
        {
            MLog.LogError("GetGuildChatServerInfoByIndex failed. index : " + _curConnectServerIndex);
            return null;
        }

        return _lstGuildChatServerInfo[index];
    }

    private int GetChatServerIndexByServerID(int serverID)
    {
        ChatServerInfo info = _lstGuildChatServerInfo.Find(x => x.serverID == serverID);
        return info == null ? -1 : info.serverID;
    }

	/// <summary>
	/// Does nothing for a player who has no guild. If no list is cached, it requests one and
	/// returns, and the reply calls back in here. Otherwise it takes the server at the current
	/// index and records its ID. It logs in on an already open socket, or opens a new one; the
	/// HC_CONNECT_OK reply to that socket then calls LoginServer.
	/// </summary>
	public void ConnectServer()
	{
        if (GameGlobal.Instance().OwnerGuildSeq <= 0)
			return;

        if (_lstGuildChatServerInfo.Count == 0)
        {
            _curServerID = -1;
            _curConnectServerIndex = -1;
            WebNetworkMgr.instance.SendGetGuildChatServerInfo(OnReceiveGetGuildChatServerInfo);
            return;
        }

		// -1 means no server has been tried yet.
		if (_curConnectServerIndex == -1)
			_curConnectServerIndex = 0;

        ChatServerInfo info = GetChatServerInfoByIndex(_curConnectServerIndex);
        if (info == null)
        {
            PopupManager.ShowToastID("r_chat_error");
            MLog.LogError("Cannot find idle chat server index");
            return;
        }

        _curServerID = info.serverID;

        if (NetworkManager.Instance.IsGuildChatServerConnected())
        {
            LoginServer();
        }
        else
        {
            NetworkManager.Instance.Connect_GuildChat(info.address, info.port);
        }
	}

	public void DisconnetServer()
	{
		_joined = false;
		NetworkManager.Instance.Disconnect_GuildChat();
	}

	private void LoginServer()
	{
        ChatServerInfo info = null;
        for (int i = 0; i < _lstGuildChatServerInfo.Count; i++)
        {
            if (_lstGuildChatServerInfo[i].serverID == _curServerID)
            {
                info = _lstGuildChatServerInfo[i];
                break;
            }
        }

        if (info == null)
        {
            MLog.LogError("can't find chat server info. serverID: " + _curServerID);
            PopupManager.ShowToastID("r_chat_error6");
            return;
        }

		NetworkProcess.Instance().Send_CH_GUILD_LOGIN(info.authData);

		// The error handler checks for CONNECT_SERVER to decide whether a refused login moves on
		// to the next server.
		_state = State.CONNECT_SERVER;
	}
	
	private void SetState(State state)
	{
		_state = state;
	}
	
	/// <summary>
	/// Returns false when the UI is missing (with no message), when the player is not connected or
	/// not joined, or when no sends are left. The last two cases also write a notice into the guild
	/// chat tab.
	/// </summary>
	private bool ProcessCanSendChat(string text)
	{
		if (ChatManager.Instance.GetChatUI() == null)
			return false;

        if (NetworkManager.Instance.IsGuildChatServerConnected() == false || _joined == false)
        {
            PopupManager.ShowToastID("r_chat_error2");

            var serMes = StringManager.Instance().GetString("s_chat_message3");
            ChatManager.Instance.GetChatUI().AddGuildChat(serMes);

            return false;
        }

		if (_curChatLimitCount <= 0)
		{
			long notAddedTime = 0;
			if (_queChatSendTime.Count > 0)
				notAddedTime = TimeManager.GetCurrntUTCTime() - _queChatSendTime.Peek();
			
			// Time left until the oldest send expires. For example, a send at 100 checked at 104
			// gives 10 − 4 = 6, and Math.Max keeps the value at 0 or above.
			long remainLimitTime = 10 - notAddedTime;
			remainLimitTime = Math.Max(0, remainLimitTime);
			string limitMes = StringManager.Instance().GetSpecialString("s_chat_message4", remainLimitTime);
			ChatManager.Instance.GetChatUI().AddGuildChat(limitMes);
			
			return false;	
		}
		
		return true;
	}
	
	public void SendGuildChat(string text)
	{
		if (text.Length <= 0)
			return;
		
		if (ProcessCanSendChat(text) == false)
			return;

        // Filtering runs first and symbol stripping second, and the stripped text is what gets
        // sent.
        string textWithoutUnAvail = StringManager.Instance().FilterChatting(text);
		string textWithTag = NGUIText.StripSymbols(textWithoutUnAvail);
		NetworkProcess.Instance().Send_CH_GUILD_CHAT(textWithTag);
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_CHAT_GUILD_INPUT);
		
		// The timestamp and the count change together, and CoWaitAndPlusChatLimitCount undoes
		// both.
		_queChatSendTime.Enqueue(TimeManager.GetCurrntUTCTime());
		_curChatLimitCount--;
		_curChatLimitCount = Mathf.Max(0, _curChatLimitCount);
		
        StartCoroutine(CoWaitAndPlusChatLimitCount());
	}
	
	/// <summary>
	/// Each send starts its own coroutine, so three quick sends free their slots one after another,
	/// ten seconds after each send.
	/// </summary>
	private IEnumerator CoWaitAndPlusChatLimitCount()
	{
		yield return new WaitForSeconds(10f);
		
		if (_queChatSendTime.Count > 0)
		    _queChatSendTime.Dequeue();
		
		_curChatLimitCount++;
		_curChatLimitCount = Mathf.Min(3, _curChatLimitCount);
	}
	
	/// <summary>
	/// Sets JOIN_ROOM first, so the login and disconnect handlers resume the join. On a closed
	/// socket it opens a connection, and the login reply calls back in here. On an open socket it
	/// sends the join request at once, but only if the player has a guild.
	/// </summary>
	public void JoinRoom()
	{
		if (_joined)
			return;
		
		SetState(State.JOIN_ROOM);

        ChatServerInfo info = _lstGuildChatServerInfo[_curConnectServerIndex];
        if (info == null)
        {
            PopupManager.ShowToastID("r_chat_error3");
            return;
        }

        if (!NetworkManager.Instance.IsGuildChatServerConnected())
        {             
            NetworkManager.Instance.Connect_GuildChat(info.address, info.port);
        }
        else
        {
            if (GameGlobal.Instance().OwnerGuildSeq > 0)
                NetworkProcess.Instance().Send_CH_GUILD_JOIN_ROOM(GameGlobal.Instance().OwnerGuildSeq);	        
        }
	}
	
	/// <summary>
	/// LEAVE_ROOM keeps the HC_LEAVE_ROOM reply from sending a new join request.
	/// </summary>
	public void LeaveRoom()
	{
		SetState(State.LEAVE_ROOM);
		NetworkProcess.Instance().Send_CH_LEAVE_ROOM(GameGlobal.Instance().OwnerGuildSeq);
	}
	
	/// <summary>
	/// The first and second disconnects in a row retry a join that is in progress. The third shows
	/// an error and stops retrying until a join succeeds.
	/// </summary>
	public void OnDisconnect()
	{
		MLog.Log("ChattingManger:OnDisconnect");
		
		_consecutivelyDisconnectCount++;
		_joined = false;
		
		if (_consecutivelyDisconnectCount >= 3)
		{
			PopupManager.ShowToastID("r_chat_error");
			return;
		}
		
		if (_state == State.JOIN_ROOM)
			JoinRoom();
	}
	
	public void DisplayRoomInfo()
	{
		if (ChatManager.Instance.GetChatUI() == null)
			return;
		
		if (_joined == false)
		    ChatManager.Instance.GetChatUI().AddGuildChat(StringManager.Instance().GetString("s_entering_chat1"));
		else
		    ChatManager.Instance.GetChatUI().AddGuildChat(StringManager.Instance().GetString("s_guild_chat_message1"));
	}
	
	private void UpdateHudGuildChat(string msg, P_HC_GUILD_CHAT p)
	{
		// The preference defaults to 1, so the HUD preview stays on until the player turns it off.
		bool canFreeInGame = PlayerPrefs.GetInt("GuildChatAlram", 1) == 1;
		if(canFreeInGame == false)
		   return;
		
		// In the game scene the in-game chat gets the packet itself; in other scenes GUIManager
		// gets the formatted line.
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
		    ingame_chat ingameChat = ChatManager.Instance.GetIngameChatUI();
		    if (ingameChat == null)
		        return;
		    else
			    ingameChat.UpdateHudGuildChat(p);
		}
		else
		{
			GUIManager.Instance.UpdateHudGuildChat(msg);
		}
	}

	#endregion	//Common Function

	#region  Receive Packet
	/// <summary>
	/// A decoding exception is logged and turns into null, and every handler checks for null before
	/// using the packet.
	/// </summary>
	private T Decoding<T>(byte[] packet) where T : PACKET_BASE, new()
    {
        try
        {
            var p = new T();
            p.Decoding(packet, 0);
            return p;
        }
        catch (Exception e)
        {
            MLog.LogError(e);
        }

        return null;
    }

    /// <summary>
    /// Returns false, and logs it, for any packet type missing from the table.
    /// </summary>
    public bool Receiver(Packet_HC.PACKET_HC packetType, byte[] packet)
    {
        if (_dicFunc.ContainsKey(packetType))
        {
            _dicFunc[packetType](packet);
            return true;
        }

        MLog.LogError("Invalid packet type: " + packetType);
        return false;
    }

    private void On_HC_ERROR(byte[] packet)
    {
        P_HC_ERROR p = Decoding<P_HC_ERROR>(packet);
        if (p == null)
            return;

        var errCode = (PACKET_ERROR_CODE)p.errorCode;
        MLog.LogWarning(string.Format("On_HC_ERROR:{0}:{1}", errCode, p.errorValue));

        switch (errCode)
        {
        case PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT:
            // Acted on only after a connection step has started; the socket is then closed and the
            // normal disconnect path runs.
            if (_state != State.NONE)
            {
                NetworkManager.Instance.Disconnect_GuildChat();
                OnDisconnect();
            }
            break;

        case PACKET_ERROR_CODE.ERROR_CHAT_JOIN_ROOM:
            // A refused join closes the socket without a retry.
            PopupManager.ShowToastID("r_chat_error5");
            _joined = false;
            NetworkManager.Instance.Disconnect_GuildChat();
            break;

        case PACKET_ERROR_CODE.ERROR_CHAT_LEAVE_ROOM:
            _joined = false;
            // A failed leave re-sends the join only while the player still means to be in the
            // room.
            if (_state == State.JOIN_ROOM)
                JoinRoom();
            break;
        case PACKET_ERROR_CODE.ERROR_ALREADY_LOGIN:
            break;
        case PACKET_ERROR_CODE.ERROR_OVER_MAX_USERS:
        case PACKET_ERROR_CODE.ERROR_LOGIN_ERROR:
            // Login refused or server full: ConnectServer tries the next listed server, and stops
            // once the list is used up.
            if (_state == State.CONNECT_SERVER)
            {
                _curConnectServerIndex++;
                NetworkManager.Instance.Disconnect_GuildChat();
                ConnectServer();
            }
            break;

        default:
            break;
        }
    }

    private void On_HC_PING(byte[] packet)
    {
        P_HC_PING p = Decoding<P_HC_PING>(packet);
        if (p == null)
            return;

        NetworkProcess.Instance().Send_CH_PONG(true);
    }

    private void On_HC_CONNECT_OK(byte[] packet)
    {
        P_HC_CONNECT_OK p = Decoding<P_HC_CONNECT_OK>(packet);
        if (p == null)
            return;

        // The socket is open, so the login is sent next.
        LoginServer();
    }

    private void On_HC_JOIN_ROOM(byte[] packet)
    {
        P_HC_JOIN_ROOM p = Decoding<P_HC_JOIN_ROOM>(packet);
        if (p == null)
            return;

        // A successful join resets the disconnect counter, so the limit of three counts only
        // disconnects in a row.
        _consecutivelyDisconnectCount = 0;
        _joined = true;
        SetState(State.JOIN_ROOM_FINISH);

        DisplayRoomInfo();
    }

    private void On_HC_LEAVE_ROOM(byte[] packet)
    {
        P_HC_LEAVE_ROOM p = Decoding<P_HC_LEAVE_ROOM>(packet);
        if (p == null)
            return;

        _joined = false;

        // If the player still means to be in the room, the join request is sent again at once.
        if (_state == State.JOIN_ROOM)
        {
            if (GameGlobal.Instance().OwnerGuildSeq <= 0)
                return;

            NetworkProcess.Instance().Send_CH_GUILD_JOIN_ROOM(GameGlobal.Instance().OwnerGuildSeq);
        }

        // The leave notice is written only outside the game scene.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
            return;

        if (ChatManager.Instance.GetChatUI() != null)
            ChatManager.Instance.GetChatUI().AddGuildChat(StringManager.Instance().GetString("s_guild_chat_message2"));
    }

	private void On_HC_GUILD_LOGIN(byte[] packet)
	{
		P_HC_GUILD_LOGIN p = Decoding<P_HC_GUILD_LOGIN>(packet);
		if (p == null)
			return;

        // A join that was interrupted resumes through JoinRoom. A fresh login that is not yet
        // joined sends the join request directly.
        if (_state == State.JOIN_ROOM)
        {
            JoinRoom();
            return;
        }

        if (_state == State.CONNECT_SERVER)
        {
            if (_joined == false)
            {
                if (GameGlobal.Instance().OwnerGuildSeq <= 0)
                    return;

                NetworkProcess.Instance().Send_CH_GUILD_JOIN_ROOM(GameGlobal.Instance().OwnerGuildSeq);
            }
            else
            {
                ChatServerInfo info = GetChatServerInfoByIndex(_curConnectServerIndex);
                if (info == null)
                    return;

                JoinRoom();
            }
        }
	}

	private void On_HC_GUILD_CHAT(byte[] packet)
	{
        // Chat is dropped on the login scene before any decoding.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOGIN)
        {
            return;
        }

		P_HC_GUILD_CHAT p = Decoding<P_HC_GUILD_CHAT>(packet);
		if (p == null)
			return;
	
        string sChatData = Utility.ByteToString(p.chatData, -1);
        string sNickName = Utility.ByteToString(p.nickName, -1);
        string _temp = ChatManager.MakeChatString(0, sChatData, sNickName, p.vipGrade, p.sex);

        if (ChatManager.Instance.GetChatUI() != null)
        {
            ChatManager.Instance.GetChatUI().AddGuildChat(_temp);
            // The HUD preview is updated only when the chat UI exists.
            UpdateHudGuildChat(_temp, p);
        }

        // In the guild agit scene, the scene message handler also gets the raw packet.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
            GuildAgitSceneMessage message = GameGlobal.Instance().currentSceneMsg as GuildAgitSceneMessage;
            message.GuildChatReceiver(p);
        }
    }
	
	private void On_HC_GUILD_NOTIFICATION_JOIN(byte[] packet)
    {
        P_HC_GUILD_NOTIFICATION_JOIN p = Decoding<P_HC_GUILD_NOTIFICATION_JOIN>(packet);
        if (p == null)
            return;
        util.Unused(p);
	}

    private void On_HC_GUILD_NOTIFICATION_LEAVE(byte[] packet)
    {
        P_HC_GUILD_NOTIFICATION_LEAVE p = Decoding<P_HC_GUILD_NOTIFICATION_LEAVE>(packet);
        if (p == null)
            return;
		
        util.Unused(p);
    }
	
	private void On_HC_GUILD_NOTIFICATION_BANISH(byte[] packet)
    {
        P_HC_GUILD_NOTIFICATION_BANISH p = Decoding<P_HC_GUILD_NOTIFICATION_BANISH>(packet);
        if (p == null)
            return;
		
		string nickname = Utility.ByteToString(p.nickName, -1);

        string tempText = StringManager.Instance().GetSpecialString("GUILD_CHAT_BANISH", nickname);

        if (ChatManager.Instance.GetChatUI() != null)
   			ChatManager.Instance.GetChatUI().AddGuildChat(tempText);

		ChatManager.Instance.UpdateHudChat(tempText);

        // A banish of the player's own account closes the chat socket and clears the local guild
        // sequence.
        if (p.accountSeq == GameGlobal.Instance()._account_Seq)
        {
            DisconnetServer();
            GameGlobal.Instance().OwnerInfo.guildSeq = 0;
        }
    }

    private void On_HC_GUILD_NOTIFICATION_LOGIN(byte[] packet)
    {
        P_HC_GUILD_NOTIFICATION_LOGIN p = Decoding<P_HC_GUILD_NOTIFICATION_LOGIN>(packet);
        if (p == null)
            return;

        // Login notices are skipped on the login and character creation scenes.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOGIN)
            return;

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_CHARCREATE)
            return;

        string nickname = Utility.ByteToString(p.nickName, -1);
        string tempText = StringManager.Instance().GetSpecialString("GUILD_CHAT_LOGIN", nickname);
		
		if (ChatManager.Instance.GetChatUI() != null)
		{
       		ChatManager.Instance.GetChatUI().AddGuildChat(tempText);
			ChatManager.Instance.GetChatUI().AddMegaPhone(tempText);
		}
		
		// Outside the game scene, the HUD chat line also shows the notice.
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		 	ChatManager.Instance.UpdateHudChat(tempText);

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
            GuildAgitSceneMessage message = GameGlobal.Instance().currentSceneMsg as GuildAgitSceneMessage;
            message.GuildChatReceiver(p);
        }
    }

    private void On_HC_GUILD_NOTIFICATION_LOGOUT(byte[] packet)
    {
        P_HC_GUILD_NOTIFICATION_LOGOUT p = Decoding<P_HC_GUILD_NOTIFICATION_LOGOUT>(packet);
        if (p == null)
            return;

        string nickname = Utility.ByteToString(p.nickName, -1);
		
		string tempText = StringManager.Instance().GetSpecialString("GUILD_CHAT_LOGOUT", nickname);
		
		if (ChatManager.Instance.GetChatUI() != null)
       		ChatManager.Instance.GetChatUI().AddGuildChat(tempText);
		
		
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		 	ChatManager.Instance.UpdateHudChat(tempText);
		
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
            GuildAgitSceneMessage message = GameGlobal.Instance().currentSceneMsg as GuildAgitSceneMessage;
            message.GuildChatReceiver(p);
        }
    }
	
	#endregion
}
