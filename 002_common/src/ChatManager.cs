using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;
using ObveVik;
using ObveVik.Packet;

/// <summary>
/// The channel (world) chat: finds a chat server through the web, connects the chat socket, logs
/// in with the server's authData and joins a room of the player's language; then sends and shows
/// chat and megaphones. Also shows server notices and the spectators' chat. Lazily created; its
/// GameObject survives scene loads, like GuildChatManager for the guild chat.
/// </summary>
public class ChatManager : MonoBehaviour
{
	private static UnityEngine.GameObject _container = null;
	private static ChatManager _instance = null;

	public static ChatManager Instance
	{
		get
		{
			if (!_instance)
			{
				_container = new UnityEngine.GameObject();
				_container.name = "ChattingManagerContainer";
				_instance = _container.AddComponent(typeof(ChatManager)) as ChatManager;
				_instance.Initialize();

				DontDestroyOnLoad(_container);

				MLog.Log("ChattingManagerContainer was created");
			}

			return _instance;
		}
	}

	/// <summary>
	/// The kinds of megaphone the client sends on its own.
	/// </summary>
	public enum MEGAPHONE_TYPE
	{
		MISSION_EVENT,
		MISSION_CALENDAR_EVENT,
		LOTTERY,
		TENTEN_EVENT,
	}

	/// <summary>
	/// CONNECT_SERVER once the login packet is sent, JOIN_ROOM while a room is wanted,
	/// JOIN_ROOM_FINISH once the server confirms the join.
	/// </summary>
	private enum State
	{
		NONE,
		CONNECT_SERVER,
		JOIN_ROOM,
		JOIN_ROOM_FINISH,
	}

	private State _state = State.NONE;
	private bool _joined = false;
	private int _consecutivelyDisconnectCount = 0;

	private int _curConnectServerIndex = -1;
	private long _curRoomID = -1;
	private long _reqRoomID = -1;

	private Queue<long> _queChatSendTime = new Queue<long>();
	private int _curChatLimitCount = 3;

	/// <summary>
	/// Set while a "new version" notice must wait (in a match, during gacha results); the notice
	/// then comes with ShowBundleChangePopup.
	/// </summary>
	public bool _isIgnoreChangedBundle = false;
	private bool _isChangedBundle = false;

	private Dictionary<Packet_HC.PACKET_HC, Action<byte[]>> _dicFunc = new Dictionary<Packet_HC.PACKET_HC, Action<byte[]>>();
	public List<ChatServerInfo> _lstChatServerInfo = new List<ChatServerInfo>();

	public void Initialize()
	{
		_lstChatServerInfo.Clear();
		_dicFunc.Clear();
		_queChatSendTime.Clear();
		_curChatLimitCount = 3;
		_consecutivelyDisconnectCount = 0;
		_curConnectServerIndex = -1;
		_curRoomID = -1;
		_reqRoomID = -1;
		_joined = false;
		_state = State.NONE;

		//-----------------------------------------------
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_ERROR			, On_HC_ERROR);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_PING			, On_HC_PING);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_CONNECT_OK		, On_HC_CONNECT_OK);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_LOGIN			, On_HC_LOGIN);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_JOIN_ROOM		, On_HC_JOIN_ROOM);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_LEAVE_ROOM		, On_HC_LEAVE_ROOM);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_CHAT			, On_HC_CHAT);
		_dicFunc.Add(Packet_HC.PACKET_HC.HC_USER_MEGAPHONE	, On_HC_USER_MEGAPHONE);
	}

	#region UI

	/// <summary>
	/// The chat window: the match's own in a match, else the common one.
	/// </summary>
	public GUIChat GetChatUI()
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			ingame_chat ingameChat = GetIngameChatUI();
			return ingameChat == null ? null : ingameChat._guiChat;
		}

		return GUIManager.Instance.GetChat();
	}

	public ingame_chat GetIngameChatUI()
	{
		ingame_main main = GetIngameMain();
		return main == null ? null : main.Ingame_chat;
	}

	private ingame_main GetIngameMain()
	{
		GameObject go = GameObject.Find("MainMessage");
		return go == null ? null : go.GetComponent<ingame_main>();
	}

	public void ClearChat()
	{
		if (GetChatUI() != null)
			GetChatUI().ClearChat();
	}

	/// <summary>
	/// The one-line chat on the HUD (or on the match screen).
	/// </summary>
	public void UpdateHudChat(string text)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			ingame_chat ingameChat = GetIngameChatUI();
			if (ingameChat != null)
				ingameChat.UpdateHudChat(text);
		}
		else
		{
			GUIManager.Instance.UpdateHudChat(text);
		}
	}

	/// <summary>
	/// A notice (from the server, or from the client itself) goes to the notice line and the HUD.
	/// </summary>
	public void OnNoticeChat(string message)
	{
		if (GetChatUI() != null)
			GetChatUI().AddMegaPhone(message);

		UpdateHudChat(message);
	}

	public void DisplayRoomInfo()
	{
		GUIChat chatUI = GetChatUI();
		if (chatUI == null)
			return;

		if (_joined == false)
		{
			chatUI.SetRoomID(-1);
			chatUI.AddChat(StringManager.Instance().GetString("s_entering_chat1"));
		}
		else
		{
			chatUI.SetRoomID(_curRoomID);
			chatUI.AddChat(string.Format(StringManager.Instance().GetString("s_entering_chat2"), _curRoomID));
		}
	}

	/// <summary>
	/// One chat line: the nickname in the colour of the speaker (own lines, VIP colour by sex, or
	/// plain), then the text. chatType 1 marks the player's own line.
	/// </summary>
	public static string MakeChatString(int chatType, string chatData, string nickName, int vipGrade, int sex)
	{
		string colorString = "ffffff";

		if (chatType == 1)
		{
			colorString = UIDefine.INGAME_CHAT_ME_COLOR;
		}
		else if (vipGrade > 0 && vipGrade <= DataManager.instance._vipInfoList.Count)
		{
			VIP_INFO vipInfo = DataManager.instance._vipInfoList[vipGrade - 1];
			if (vipInfo.use_vip_chatcolor)
			{
				string vipColor = vipInfo.vip_chatcolor;
				if (sex == (int)Define.SEX_TYPE.SEX_TYPE_MALE && !string.IsNullOrEmpty(vipInfo.vip_chatcolor_male))
					vipColor = vipInfo.vip_chatcolor_male;
				else if (sex == (int)Define.SEX_TYPE.SEX_TYPE_FEMALE && !string.IsNullOrEmpty(vipInfo.vip_chatcolor_female))
					vipColor = vipInfo.vip_chatcolor_female;

				if (!string.IsNullOrEmpty(vipColor))
					colorString = vipColor;
			}
		}

		string filteredString = StringManager.Instance().FilterChatting(chatData);
		string message = NGUIText.StripSymbols(filteredString);

		return StringManager.Instance().GetSpecialString("CHAT_FORMAT", colorString, nickName, message);
	}

	/// <summary>
	/// Spectators' chat comes over the observer socket.
	/// </summary>
	public void UpdateObserverChat(P_OC_CHAT p)
	{
		ingame_main main = GetIngameMain();
		if (main == null || p == null)
			return;

		string sChatData = Utility.ByteToString(p.chatData, -1);
		string sNickName = Utility.ByteToString(p.nickName, -1);
		int chatType = p.accountSeq == GameGlobal.Instance()._account_Seq ? 1 : 0;
		main.Observer_chat.AddChat(MakeChatString(chatType, sChatData, sNickName, p.vipGrade, p.sex));
	}

	public void UpdateObserverEmoticon(P_OC_EMOTICON p)
	{
		ingame_main main = GetIngameMain();
		if (main == null || p == null)
			return;

		main.Observer_chat.AddEmoticon(p);
	}

	/// <summary>
	/// Shows the "new version" notice when the chat server has reported one and nothing holds it
	/// back; OK quits, as on the login screen.
	/// </summary>
	public void ShowBundleChangePopup()
	{
		if (_isChangedBundle == false || _isIgnoreChangedBundle)
			return;

		_isChangedBundle = false;

		PopupManager.ShowPopupEx(new PopupInfo() {
			isLock = true,
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetString("Login_VersionUp"),
			okAction = () => { Application.Quit(); }
		});
	}

	#endregion	//UI

	#region Common Function

	private void OnReceiveGetChatServerInfo(PacketWrapper packetWrapper)
	{
		if (_state != State.NONE)
			return;

		if (packetWrapper._Success == false)
		{
			MLog.LogWarning("Get chatting server list failed");
			return;
		}

		ReceiveGetChatServerInfo packet = packetWrapper._ReceivePacket as ReceiveGetChatServerInfo;

		_lstChatServerInfo.Clear();
		for (int i = 0; i < packet.lstChatServerInfo.Count; i++)
		{
			_lstChatServerInfo.Add(packet.lstChatServerInfo[i]);
		}

		if (_lstChatServerInfo.Count > 0)
		{
			// Shuffled so that clients spread over the servers.
			_lstChatServerInfo.Shuffle();

			ConnectServer();
		}
	}

	private string GetLangType()
	{
		return ResourceManager.GetLanguage(ResourceManager.LangType);
	}

	/// <summary>
	/// The first server from startIndex on that has rooms for the player's language, else the
	/// server at startIndex; -1 past the end of the list.
	/// </summary>
	private int FindServerIndex(int startIndex)
	{
		if (startIndex < 0 || startIndex >= _lstChatServerInfo.Count)
			return -1;

		string langType = GetLangType();
		for (int i = startIndex; i < _lstChatServerInfo.Count; i++)
		{
			if (_lstChatServerInfo[i].HasLangType(langType))
				return i;
		}

		return startIndex;
	}

	private ChatServerInfo GetCurChatServerInfo()
	{
		return _lstChatServerInfo.Get(_curConnectServerIndex);
	}

	/// <summary>
	/// With no server list it fetches one first, and the reply comes back here.
	/// </summary>
	public void ConnectServer()
	{
		if (_lstChatServerInfo.Count == 0)
		{
			_curConnectServerIndex = -1;
			WebNetworkMgr.instance.SendGetChatServerInfo(OnReceiveGetChatServerInfo);
			return;
		}

		if (_curConnectServerIndex == -1)
			_curConnectServerIndex = FindServerIndex(0);

		ChatServerInfo info = GetCurChatServerInfo();
		if (info == null)
		{
			PopupManager.ShowToastID("r_chat_error");
			MLog.LogError("Cannot find idle chat server index");
			return;
		}

		if (NetworkManager.Instance.IsChatServerConnected())
		{
			LoginServer();
		}
		else
		{
			NetworkManager.Instance.Connect_Chat(info.address, info.port);
		}
	}

	private void LoginServer()
	{
		ChatServerInfo info = GetCurChatServerInfo();
		if (info == null)
		{
			MLog.LogError("can't find chat server info. index: " + _curConnectServerIndex);
			PopupManager.ShowToastID("r_chat_error6");
			return;
		}

		NetworkProcess.Instance().Send_CH_LOGIN(info.authData);
		_state = State.CONNECT_SERVER;
	}

	/// <summary>
	/// The highest room number of the current server, or -1 when it is not known.
	/// </summary>
	public int GetMaxRoomID()
	{
		ChatServerInfo info = GetCurChatServerInfo();
		return info == null ? -1 : info.GetMaxRoomID();
	}

	/// <summary>
	/// A random room of the player's language on the current server, or -1.
	/// </summary>
	private long GetDefaultRoomID()
	{
		ChatServerInfo info = GetCurChatServerInfo();
		if (info == null)
			return -1;

		ChatServerInfo.RoomInfo roomInfo = info.GetRoomInfo(GetLangType());
		if (roomInfo == null)
			roomInfo = info._lstRoomInfo.Get(0);
		if (roomInfo == null)
			return -1;

		return UnityEngine.Random.Range(roomInfo.startRoomID, roomInfo.endRoomID + 1);
	}

	/// <summary>
	/// Moves to roomID: leaves the current room first when in one, or connects first when the
	/// socket is down.
	/// </summary>
	public void JoinRoom(long roomID)
	{
		int maxRoomID = GetMaxRoomID();
		if (roomID <= 0 || (maxRoomID != -1 && roomID > maxRoomID))
		{
			PopupManager.ShowToastID("r_error_number");
			return;
		}

		if (_joined && roomID == _curRoomID)
			return;

		_reqRoomID = roomID;
		_state = State.JOIN_ROOM;

		if (!NetworkManager.Instance.IsChatServerConnected())
		{
			ConnectServer();
			return;
		}

		if (_joined)
			NetworkProcess.Instance().Send_CH_LEAVE_ROOM(_curRoomID);
		else
			NetworkProcess.Instance().Send_CH_JOIN_ROOM(_reqRoomID);
	}

	private void JoinRequestedRoom()
	{
		if (_reqRoomID <= 0)
			_reqRoomID = GetDefaultRoomID();

		if (_reqRoomID <= 0)
		{
			PopupManager.ShowToastID("r_chat_error3");
			return;
		}

		_state = State.JOIN_ROOM;
		NetworkProcess.Instance().Send_CH_JOIN_ROOM(_reqRoomID);
	}

	/// <summary>
	/// Counts the disconnects until a join succeeds; from the third one on it stops reconnecting.
	/// </summary>
	public void OnDisconnect()
	{
		MLog.Log("ChatManager:OnDisconnect");

		_consecutivelyDisconnectCount++;
		_joined = false;

		if (_consecutivelyDisconnectCount >= 3)
		{
			PopupManager.ShowToastID("r_chat_error");
			_state = State.NONE;
			return;
		}

		if (_state != State.NONE)
		{
			if (_reqRoomID <= 0)
				_reqRoomID = _curRoomID;
			_state = State.NONE;
			ConnectServer();
		}
	}

	private bool ProcessCanSendChat()
	{
		if (GetChatUI() == null)
			return false;

		if (NetworkManager.Instance.IsChatServerConnected() == false || _joined == false)
		{
			PopupManager.ShowToastID("r_chat_error2");
			GetChatUI().AddChat(StringManager.Instance().GetString("s_chat_message3"));
			return false;
		}

		// Three lines per ten seconds; the wait shown is counted from the oldest of them.
		if (_curChatLimitCount <= 0)
		{
			long notAddedTime = 0;
			if (_queChatSendTime.Count > 0)
				notAddedTime = TimeManager.GetCurrntUTCTime() - _queChatSendTime.Peek();

			long remainLimitTime = Math.Max(0, 10 - notAddedTime);
			GetChatUI().AddChat(StringManager.Instance().GetSpecialString("s_chat_message4", remainLimitTime));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Sends a line to the room. A line that is the word of an open chat event also claims that
	/// event's reward from the game server.
	/// </summary>
	public void SendChat(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		if (ProcessCanSendChat() == false)
			return;

		string textWithoutUnAvail = StringManager.Instance().FilterChatting(text);
		string textWithTag = NGUIText.StripSymbols(textWithoutUnAvail);
		if (NetworkProcess.Instance().Send_CH_CHAT(textWithTag) == false)
			return;

		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_CHAT_NORMAL_INPUT);

		foreach (var item in DataManager.instance._chateventList)
		{
			CHAT_EVENT_INFO info = item.Value;
			if (info.enable == 1 && textWithTag == StringManager.Instance().GetString(info.stringIndex))
			{
				NetworkProcess.Instance().Send_CG_USE_CHAT_EVENT(info.chateventIndex);
				break;
			}
		}

		_queChatSendTime.Enqueue(TimeManager.GetCurrntUTCTime());
		_curChatLimitCount = Mathf.Max(0, _curChatLimitCount - 1);

		StartCoroutine(CoWaitAndPlusChatLimitCount());
	}

	private IEnumerator CoWaitAndPlusChatLimitCount()
	{
		yield return new WaitForSeconds(10f);

		if (_queChatSendTime.Count > 0)
			_queChatSendTime.Dequeue();

		_curChatLimitCount = Mathf.Min(3, _curChatLimitCount + 1);
	}

	/// <summary>
	/// Sends a megaphone to everyone on the chat server, as "type^^^payload". MISSION_EVENT: the
	/// text. MISSION_CALENDAR_EVENT: the MissionInfo. LOTTERY: item type, item id, count, title and
	/// content string keys; the payload is the lottery toast's "type^^^id^^^count^^^title^^^content
	/// ^^^nickname". TENTEN_EVENT: the winner's nickname.
	/// </summary>
	public void SendMegaPhone(MEGAPHONE_TYPE type, params object[] args)
	{
		string nickName = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName, -1);
		string payload = null;

		switch (type)
		{
		case MEGAPHONE_TYPE.MISSION_EVENT:
			payload = args[0] as string;
			break;

		case MEGAPHONE_TYPE.MISSION_CALENDAR_EVENT:
			payload = StringManager.Instance().GetMissionMegaphoneStr(nickName, args[0] as MissionInfo);
			break;

		case MEGAPHONE_TYPE.LOTTERY:
			payload = string.Join(MEGAPHONE_SEPARATOR, new string[] { args[0].ToString(), args[1].ToString(), args[2].ToString(), args[3] as string, args[4] as string, nickName });
			break;

		case MEGAPHONE_TYPE.TENTEN_EVENT:
			payload = args[0] as string;
			break;
		}

		if (string.IsNullOrEmpty(payload))
			return;

		if (NetworkManager.Instance.IsChatServerConnected() == false)
		{
			MLog.LogWarning("SendMegaPhone: chat server not connected, " + type + " dropped");
			return;
		}

		NetworkProcess.Instance().Send_CH_USER_MEGAPHONE(((int)type).ToString() + MEGAPHONE_SEPARATOR + payload);
	}

	private const string MEGAPHONE_SEPARATOR = "^^^";

	/// <summary>
	/// The toast of this type already on screen (it queues the message), or a new one.
	/// </summary>
	private T GetToastPopup<T>(PopupManager.POPUPTYPE popupType) where T : POPUP_Base
	{
		T popup = null;

		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			ingame_main main = GetIngameMain();
			if (main == null || main.GetUIRoot() == null)
				return null;

			Transform tr = main.GetUIRoot().transform.Find("AlwaysOnTop/Panel");
			if (tr == null)
				return null;

			popup = tr.GetComponentInChildren<T>(true);
		}
		else
		{
			popup = GUIManager.Instance._PivotAlwaysOnTop.GetComponentInChildren<T>(true);
		}

		if (popup == null)
		{
			PopupInfo info = new PopupInfo();
			info.popupType = popupType;
			info.isLock = false;
			info.alwaysOnTop = true;

			GameObject go = PopupManager.ShowPopupEx(info);
			if (go == null)
				return null;

			popup = go.GetComponent<T>();
		}

		if (popup != null)
			popup.gameObject.SetActive(true);

		return popup;
	}

	/// <summary>
	/// The chat event's reward went to the mailbox: the mail list is fetched again and the reward is
	/// told in the notice line.
	/// </summary>
	public void On_GC_USE_CHAT_EVENT(P_GC_USE_CHAT_EVENT p)
	{
		if (p == null)
			return;

		USER_MAIL_INFO mail = p.userMailInfo;
		OnNoticeChat(StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)mail.itemType, mail.itemValue, mail.iteminfo_ID, true));

		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}

	#endregion	//Common Function

	#region Receive Packet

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
			if (_state != State.NONE)
			{
				NetworkManager.Instance.Disconnect_Chat();
				OnDisconnect();
			}
			break;

		case PACKET_ERROR_CODE.ERROR_PACKET_VERSION:
			// The server runs a newer version than this client.
			_isChangedBundle = true;
			ShowBundleChangePopup();
			break;

		case PACKET_ERROR_CODE.ERROR_CHAT_JOIN_ROOM:
			PopupManager.ShowToastID("r_chat_error5");
			_joined = false;
			_reqRoomID = -1;
			_state = State.NONE;
			break;

		case PACKET_ERROR_CODE.ERROR_CHAT_LEAVE_ROOM:
			_joined = false;
			if (_state == State.JOIN_ROOM)
				JoinRequestedRoom();
			break;

		case PACKET_ERROR_CODE.ERROR_ALREADY_LOGIN:
			break;

		case PACKET_ERROR_CODE.ERROR_OVER_MAX_USERS:
		case PACKET_ERROR_CODE.ERROR_LOGIN_ERROR:
			// Refused or full: the next server of the list is tried.
			if (_state == State.CONNECT_SERVER)
			{
				NetworkManager.Instance.Disconnect_Chat();
				_state = State.NONE;
				_curConnectServerIndex = FindServerIndex(_curConnectServerIndex + 1);
				if (_curConnectServerIndex == -1)
				{
					PopupManager.ShowToastID("r_chat_error");
					return;
				}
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

		NetworkProcess.Instance().Send_CH_PONG(false);
	}

	private void On_HC_CONNECT_OK(byte[] packet)
	{
		P_HC_CONNECT_OK p = Decoding<P_HC_CONNECT_OK>(packet);
		if (p == null)
			return;

		LoginServer();
	}

	private void On_HC_LOGIN(byte[] packet)
	{
		P_HC_LOGIN p = Decoding<P_HC_LOGIN>(packet);
		if (p == null)
			return;

		if (_joined)
			return;

		JoinRequestedRoom();
	}

	private void On_HC_JOIN_ROOM(byte[] packet)
	{
		P_HC_JOIN_ROOM p = Decoding<P_HC_JOIN_ROOM>(packet);
		if (p == null)
			return;

		_consecutivelyDisconnectCount = 0;
		_joined = true;
		_curRoomID = p.roomID;
		_reqRoomID = -1;
		_state = State.JOIN_ROOM_FINISH;

		DisplayRoomInfo();
	}

	private void On_HC_LEAVE_ROOM(byte[] packet)
	{
		P_HC_LEAVE_ROOM p = Decoding<P_HC_LEAVE_ROOM>(packet);
		if (p == null)
			return;

		_joined = false;

		// Left on the way to another room.
		if (_state == State.JOIN_ROOM)
			JoinRequestedRoom();
	}

	private void On_HC_CHAT(byte[] packet)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOGIN)
			return;

		P_HC_CHAT p = Decoding<P_HC_CHAT>(packet);
		if (p == null)
			return;

		string sChatData = Utility.ByteToString(p.chatData, -1);
		string sNickName = Utility.ByteToString(p.nickName, -1);
		int chatType = p.accountSeq == GameGlobal.Instance()._account_Seq ? 1 : 0;
		string chatString = MakeChatString(chatType, sChatData, sNickName, p.vipGrade, p.sex);

		if (GetChatUI() != null)
			GetChatUI().AddChat(chatString);
	}

	/// <summary>
	/// A "type^^^payload" megaphone from a player goes to its toast (lottery, ten wins) or to the
	/// notice line; any other text is a notice from the server.
	/// </summary>
	private void On_HC_USER_MEGAPHONE(byte[] packet)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOGIN)
			return;

		P_HC_USER_MEGAPHONE p = Decoding<P_HC_USER_MEGAPHONE>(packet);
		if (p == null)
			return;

		string message = Utility.ByteToString(p.chatData, -1);

		int typeValue;
		int sepIndex = message.IndexOf(MEGAPHONE_SEPARATOR);
		if (sepIndex > 0 && int.TryParse(message.Substring(0, sepIndex), out typeValue) && Enum.IsDefined(typeof(MEGAPHONE_TYPE), typeValue))
		{
			string payload = message.Substring(sepIndex + MEGAPHONE_SEPARATOR.Length);

			switch ((MEGAPHONE_TYPE)typeValue)
			{
			case MEGAPHONE_TYPE.LOTTERY:
				{
					POPUP_common_popup_toast_lottery toast = GetToastPopup<POPUP_common_popup_toast_lottery>(PopupManager.POPUPTYPE.TOAST_LOTTERY);
					if (toast != null)
						toast.QueueMsg(payload);
				}
				return;

			case MEGAPHONE_TYPE.TENTEN_EVENT:
				{
					POPUP_common_popup_toast_tenten toast = GetToastPopup<POPUP_common_popup_toast_tenten>(PopupManager.POPUPTYPE.TOAST_TENTEN);
					if (toast != null)
						toast.QueueMsg(payload);
				}
				return;

			default:
				message = payload;
				break;
			}
		}

		if (GetChatUI() != null)
			GetChatUI().AddMegaPhone(message);

		UpdateHudChat(message);
	}

	#endregion
}
