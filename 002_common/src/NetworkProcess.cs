/*
 * Receives connection callbacks and raw packets from the observer, chat and guild chat sockets,
 * and turns them into changes to GameGlobal state, scenes and popups. NetworkProcess is a lazily
 * created singleton. Receiver_Observer is the central path. OC types are decoded in its switch and
 * sent to GUIManager. Every other type is treated as a GC game packet: the in-game range goes to
 * ReciveGamePacket, while auto-match and the two game-start handlers are handled in this file, and
 * the decoded object then reaches the scene callback registered through SetDelegateUpdateScene.
 * Chat packets are passed undecoded to their managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using ObveVik;
using GodLib;
using Newtonsoft.Json;

public partial class NetworkProcess
{
    /// <summary>
    /// Created on the first Instance() call and reset to null by OnApplicationQuit, so the next
    /// Instance() call builds a fresh object.
    /// </summary>
    static NetworkProcess _instance = null;
	DelegateUpdateScene 	_delegatePrevUpdateScene = null;	//to popup
	/// <summary>
	/// Receives (packetType, decoded object) for GC packets in Receiver_Observer whose decoding set
	/// packetObj and that a game-start handler did not end with true. While this is null, those
	/// packets are decoded and then dropped.
	/// </summary>
	DelegateUpdateScene 	_delegateUpdateScene = null;
    Define.PRODUCT_TYPE _prodcutWithRewardType;
    int _productID_For_productWithReward;

    /// <summary>
    /// While true, both game-start handlers return right after decoding. No RoomInfo, Users or
    /// scene state is updated, and the scene callback is skipped.
    /// </summary>
    public bool _showDisconnectPopup = false;
    //Disconnect , reconnect Popup
    
	public NetworkProcess()
	{
	}
    /// <summary>
    /// Builds the shared instance on the first call and returns that same object afterwards. The
    /// constructor is public, so separate instances can still be made with new.
    /// </summary>
    public static NetworkProcess Instance()
    {
        if (_instance == null)
        {
            _instance = new NetworkProcess();
        }
        return _instance;
    }
	public void SetDelegatePrevUpdateScene(DelegateUpdateScene updateScene)
	{
		_delegatePrevUpdateScene = updateScene;
	}
	public void SetDelegateUpdateScene(DelegateUpdateScene updateScene)
	{
		_delegateUpdateScene = updateScene;
	}

    void OnApplicationQuit()
    {
        _instance = null;
    }
    /// <summary>
    /// Handles loss of the main game socket in a fixed order. It records error 23, closes every
    /// connection through Disconnect_All, and then shows the disconnect popup with -1 and true.
    /// </summary>
    public void CallBackSocketDisconnect()
    {
        util.SetLastError(23);
        NetworkManager.Instance.Disconnect_All();
        ShowDisconnectPopup(-1, true);
    }

    /// <summary>
    /// Only a failed connect while useDirectReconnectGame is set closes all sockets and offers a
    /// reconnect. Every other result, success or failure, goes to the login scene's handler if the
    /// current scene message is a LoginSceneMessage; otherwise it is ignored.
    /// </summary>
    public void CallBackSocketConnect(bool connect)
    {
        if (connect == false && GameGlobal.Instance().useDirectReconnectGame == true)
        {
            NetworkManager.Instance.Disconnect_All();
            ShowReconnectPopup();
        }
        else
        {
            LoginSceneMessage handler = GameGlobal.Instance().currentSceneMsg as LoginSceneMessage;
            if (handler != null)
            {
                handler.Result_ConnectGameServer(connect);
            }
        }
    }

    public void CallBackSocketDisconnect_Observer()
    {
        GodLib.MLog.LogError("ToDo:CallBackSocketDisconnect_Observer!!!!!");
    }
    /// <summary>
    /// Chat and guild chat disconnections are handed to their managers' OnDisconnect, and no other
    /// connection is touched.
    /// </summary>
    public void CallBackSocketDisconnect_Chat()
    {
        ChatManager.Instance.OnDisconnect();
    }
    public void CallBackSocketDisconnect_GuildChat()
    {
        GuildChatManager.Instance.OnDisconnect();
    }
    /// <summary>
    /// For the observer, chat and guild chat sockets, only a failed connect is acted on, by closing
    /// that one connection. Success needs no work here.
    /// </summary>
    public void CallBackSocketConnect_Observer(bool connect)
    {
        if (connect == false)
        {
            GodLib.MLog.LogError("ObserverServer connect fail.");
            NetworkManager.Instance.Disconnect_Observer();
        }
    }
    public void CallBackSocketConnect_Chat(bool connect)
    {
        if (connect == false)
        {
            NetworkManager.Instance.Disconnect_Chat();
        }
    }
    public void CallBackSocketConnect_GuildChat(bool connect)
    {
        if (connect == false)
        {
            NetworkManager.Instance.Disconnect_GuildChat();
        }
    }
    
    /// <summary>
    /// Startup goes through DoDisconnect(false), so initialization shares the disconnect reset
    /// path.
    /// </summary>
    public void Initialize()
    {
        DoDisconnect(false);
    }
    
	/// <summary>
	/// Decodes the whole buffer from offset 0 into a new T, stores it in packetObj and logs it as
	/// received (false). On any exception it logs the error, sets packetObj to null and returns
	/// null. Callers that test packetObj then skip forwarding. The offset returned by decoding is
	/// discarded.
	/// </summary>
	private T Decoding<T>(ref object packetObj, byte[] packet) where T : PACKET_BASE, new() {
        try {
            T recvPacket = new T();
            int offset = recvPacket.Decoding(packet, 0);
            util.Unused(offset);
            packetObj = recvPacket;
            NetworkManager.Instance.WriteLog(recvPacket, false);
            return recvPacket;
        }
        catch (System.Exception e) {
            MLog.LogError(e);
        }
        packetObj = null;
        return null;
    }
	/// <summary>
	/// Same as Decoding, but limited to PACKET_GAME_BASE types. Receiver_Observer relies on that
	/// type to read recordingSeq from whatever ReciveGamePacket decoded.
	/// </summary>
	private T DecodingGB<T>(ref object packetObj, byte[] packet) where T : PACKET_GAME_BASE, new() {
        try {
            T recvPacket = new T();
            int offset = recvPacket.Decoding(packet, 0);
            util.Unused(offset);
            packetObj = recvPacket;
            NetworkManager.Instance.WriteLog(recvPacket, false);
            return recvPacket;
        }
        catch (System.Exception e) {
            MLog.LogError(e);
        }
        packetObj = null;
        return null;
    }
	/// <summary>
	/// Entry point for every packet on the observer socket, and it returns true on every path.
	/// packetObj collects the decoded packet from the branch taken so it can be forwarded
	/// afterwards. It stays null for OC types with no case and for GC types that match no branch.
	/// </summary>
	public bool Receiver_Observer(int packetType, byte[] packet) {
		object packetObj = null;
        // OC 100001 ~ 100010
        if (100000 < packetType && packetType < 100011) {
            // Types in the OC range are handled here. Every other type goes to the GC branch
            // below, even though it arrived on the observer socket.
            switch ((Packet_OC.PACKET_OC) packetType) {
                case Packet_OC.PACKET_OC.OC_CONNECT_OK: {
                    var recvPacket = Decoding<P_OC_CONNECT_OK>(ref packetObj, packet);
                    ObserverHelper.OnReceive_OC_CONNECT_OK(recvPacket);
                }
                break;
                case Packet_OC.PACKET_OC.OC_LOGIN: {
                    var recvPacket = Decoding<P_OC_LOGIN>(ref packetObj, packet);
                    ObserverHelper.OnReceive_OC_LOGIN(recvPacket);
                }
                break;
                case Packet_OC.PACKET_OC.OC_JOIN_ROOM: {
                    Decoding<P_OC_JOIN_ROOM>(ref packetObj, packet);
                    // The flag is set before the scene changes. A later GC_GAME_START then takes
                    // the observer branch in ReciveGameStartPacket and loads play data instead of
                    // counting the charm guide.
                    GameGlobal.Instance().isObserverMode = true; //Observer
                    // Changes scene only when not already in the game. The delayed room-info
                    // request is sent in both cases.
                    if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
                    {
                        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME, false);
                    }
                    DelaySend_CO_INGAME_ROOM_INFO();
                }
                break;
                case Packet_OC.PACKET_OC.OC_LEAVE_ROOM: {
                    var recvPacket = Decoding<P_OC_LEAVE_ROOM>(ref packetObj, packet);
                    // The observer socket is closed before anything else. A toast appears if the
                    // room was broken up. The scene is left only when the game scene is current:
                    // it goes to the lobby without tournament info, or requests the last group
                    // match table with it.
                    NetworkManager.Instance.Disconnect_Observer();
                    if (recvPacket.isBreak) { PopupManager.ShowToastID("ERROR_OBSERVER_ROOM_IS_BREAK"); }
                    if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME) {
                        GameGlobal.Instance().OutMatchRoom();
                        if (GameGlobal.Instance().tournamentInfo.info == null) {
                            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                        } else {
                            Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
                        }
                    }
                }
                break;
                case Packet_OC.PACKET_OC.OC_CONTINUE_DATA_END: {
                    Decoding<P_OC_CONTINUE_DATA_END>(ref packetObj, packet);
                    // Unlike OC_INGAME_DATA_END, this sets both the request flag and the elapsed
                    // timer. The timer is preset to 10 rather than left as is.
                    var main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
                    if (null != main) {
                        //끊일 수 있으니 요청 다시
                        main.RequestIngameData = true;
                        main.ElapsedTimeSinceRequestIngameData = 10; //10초뒤에요청
                    }
                }
                break;
                case Packet_OC.PACKET_OC.OC_INGAME_DATA_END: {
                    Decoding<P_OC_INGAME_DATA_END>(ref packetObj, packet);
                    var main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
                    if (null != main) {
                        main.RequestIngameData = true;
                    }
                }
                break;
                case Packet_OC.PACKET_OC.OC_CHAT: {
                    var recvPacket = Decoding<P_OC_CHAT>(ref packetObj, packet);
                    ChatManager.Instance.UpdateObserverChat(recvPacket);
                }
                break;
                case Packet_OC.PACKET_OC.OC_EMOTICON: {
                    var recvPacket = Decoding<P_OC_EMOTICON>(ref packetObj, packet);
                    ChatManager.Instance.UpdateObserverEmoticon(recvPacket);
                }
                break;
                case Packet_OC.PACKET_OC.OC_ERROR: {
                        var recvPacket = Decoding<P_OC_ERROR>(ref packetObj, packet);
                        
                        MLog.Log("OC_ERROR! errorCode:" + recvPacket.errorCode);
                        // The three login-related codes share one recovery. A pending tournament
                        // is checked first, and the league tournament only when the regular
                        // tournament info is null. Either one sets IsImmediatelyMatchUpdate and
                        // goes to the lobby. With neither pending, nothing happens. Room-info and
                        // continue-data errors schedule a delayed resend. The in-game-data error
                        // raises the request flag again. Any other code is only logged.
                        switch ((PACKET_ERROR_CODE)recvPacket.errorCode) {
                        case PACKET_ERROR_CODE.ERROR_ALREADY_LOGIN: {
                                //토너먼트 경기가 아직 남아있는 상태에서 재접속 했을 경우
                                if (GameGlobal.Instance().tournamentInfo.info != null) {
                                    GameGlobal.Instance().tournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                }
                                else if (GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null)
                                {
                                    GameGlobal.Instance()._leagueTournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                }
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_OVER_MAX_USERS: {
                                //토너먼트 경기가 아직 남아있는 상태에서 재접속 했을 경우
                                if (GameGlobal.Instance().tournamentInfo.info != null) {
                                    GameGlobal.Instance().tournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                } else if (GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null) {
                                    GameGlobal.Instance()._leagueTournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                }
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_LOGIN_ERROR: {
                                //토너먼트 경기가 아직 남아있는 상태에서 재접속 했을 경우
                                if (GameGlobal.Instance().tournamentInfo.info != null) {
                                    GameGlobal.Instance().tournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                }
                                else if (GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null)
                                {
                                    GameGlobal.Instance()._leagueTournamentInfo.IsImmediatelyMatchUpdate = true;
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                                }
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_OBSERVER_INGAME_ROOM_INFO: {
                                DelaySend_CO_INGAME_ROOM_INFO();
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_OBSERVER_INGAME_CONTINUE_DATA: {
                                DelaySend_CO_INGAME_CONTINUE_DATA();
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_OBSERVER_INGAME_DATA: {
                                var main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
                                if (null != main) {
                                    main.RequestIngameData = true;
                                }
                            }
                            break;
                        case PACKET_ERROR_CODE.ERROR_OBSERVER_JOIN_ROOM: {
                                //Packet_OC.PACKET_OC.OC_JOIN_ROOM 에서 처리
                            }
                            break;
                    }
                }
                break;
            }
			// An OC packet is forwarded only when decoding produced an object and GUIManager
			// reports a valid scene. OC packets never reach _delegateUpdateScene.
			if(packetObj != null && GUIManager.IsValidScene() == true)
			{
				GUIManager.Instance.OnReceiveOCPacket(packetType, packetObj);
			}
        }
        else {
            var _packetType = (Packet_GC.PACKET_GC)packetType;
            MLog.Log("Receiver_Observer GC:" + _packetType);
            // Types 20225 through 20321 go to ReciveGamePacket only while a MainMessage object
            // with ingame_main exists. Without it they are not decoded, so packetObj stays null
            // and the scene callback is skipped.
            if (20224 < (int)_packetType && (int)_packetType < 20322) {
                var main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
                if (null != main) {
                    // Continue-data info is decoded here before the normal handler runs, to seed
                    // the replay position. The same packet is then decoded again inside
                    // ReciveGamePacket.
                    if (_packetType == Packet_GC.PACKET_GC.GC_CONTINUE_DATA_INFO) {
                        var recvPacket = DecodingGB<P_GC_CONTINUE_DATA_INFO>(ref packetObj, packet);
                        main.ReceivedRecordingSeq = recvPacket.recordingSeq;
                        //재접속시 리플레이 초기값 세팅
                        main.ElapsedTimeSinceGameStart = recvPacket.elapsedTimeSinceGameStart / 1000;  //milli -> sec
                    }
                    ReciveGamePacket(packetType, packet, ref packetObj);

                    // After the handler, the recordingSeq of whatever it decoded becomes
                    // ReceivedRecordingSeq, so main tracks the latest in-game packet received.
                    if (packetObj != null) {
                        var pgb = (PACKET_GAME_BASE)packetObj;
                        main.ReceivedRecordingSeq = pgb.recordingSeq;
                    }
                }
            }
            else if (_packetType == Packet_GC.PACKET_GC.GC_AUTO_MATCH) {
                ReciveAutoMatchPacket(packetType, packet, ref packetObj);
            }
            else if (_packetType == Packet_GC.PACKET_GC.GC_GAME_START) {
                if (ReciveGameStartPacket(packetType, packet, ref packetObj)) {
                    return true;
                }
            }
            else if (_packetType == Packet_GC.PACKET_GC.GC_STORYMODE_GAME_START) {
                if (ReciveStoryModeGameStartPacket(packetType, packet, ref packetObj)) {
                    return true;
                }
            }

            if (packetObj != null && _delegateUpdateScene != null) {
                _delegateUpdateScene(packetType, packetObj);
            }
        }
        return true;
    }
   
    /// <summary>
    /// The raw buffer is passed with its type cast to PACKET_HC, and decoding is left to
    /// ChatManager. It always returns true.
    /// </summary>
    public bool Receiver_Chat(int packetType, byte[] packet)
    {
        Packet_HC.PACKET_HC _packetType = (Packet_HC.PACKET_HC)packetType;
        ChatManager.Instance.Receiver(_packetType, packet);
        return true;
    }

    /// <summary>
    /// Same pattern as Receiver_Chat, but routed to GuildChatManager.
    /// </summary>
    public bool Receiver_GuildChat(int packetType, byte[] packet)
    {
        Packet_HC.PACKET_HC _packetType = (Packet_HC.PACKET_HC)packetType;
        GuildChatManager.Instance.Receiver(_packetType,packet);
        return true;
    }

    #region GC Packet Recieve
    /// <summary>
    /// Does nothing while useDirectReconnectGame is set, and packetObj then stays null. Otherwise
    /// it blocks UI camera input and clears the room before storing the new room info. It also
    /// resets in-game chat when continuing a game and puts any open match popup into its waiting
    /// state.
    /// </summary>
    void ReciveAutoMatchPacket(int packetType, byte[] packet, ref object packetObj) {
        {
            if (GameGlobal.Instance().useDirectReconnectGame == false) {
                var recvPacket = Decoding<P_GC_AUTO_MATCH>(ref packetObj, packet);
                GameGlobal.Instance().SetActiveUICameraInput(false);
                GameGlobal.Instance().ClearRoom();

                GameGlobal.Instance().RoomInfo = recvPacket.roomInfo;
                if (GameGlobal.Instance().isContinueGame == true) {
                    var chatMsg = GameObject.Find("MainMessage").GetComponent<ingame_main>();
                    if (chatMsg != null && chatMsg.Ingame_chat != null) {
                        chatMsg.Ingame_chat.Init();
                    }
                }
                var match_popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) as POPUP_common_match_popup;
                if (null != match_popup)
                {
                    match_popup.SetWaitForMatch();
                }
            }
        }
    }
    //게임시작
    bool ReciveGameStartPacket(int packetType, byte[] packet, ref object packetObj) {
        // Handles GC_GAME_START. It returns true to stop the caller in these cases: a disconnect
        // popup is showing, the result is RC_ERROR, the user count does not match, an AI or
        // practice game switches scene, the match popup is open, or a room scene is current. In
        // every other case it returns false and the packet reaches the scene callback.
        var recvPacket = Decoding<P_GC_GAME_START>(ref packetObj, packet);
        
        // Decoding runs before this check, so packetObj is already set. Returning true still keeps
        // it from the scene callback.
        if (_showDisconnectPopup == true) {
            return true;
        }

        if (recvPacket.result == (int)P_GC_GAME_START.Result.RC_ERROR) {
            MLog.LogError("(P_GC_GAME_START.Result)recvPacket.result == P_GC_GAME_START.Result.RC_ERROR");
            return true;
        }

        // Start money, game money and multiplier are written before the user slots are checked.
        // They stay in RoomInfo even if the packet is later rejected.
        GameGlobal.Instance().RoomInfo.roomGameStart = recvPacket.startMoney;
        GameGlobal.Instance().RoomInfo.roomGameMoney = recvPacket.gameMoney;
        GameGlobal.Instance().RoomInfo.multiplyValue = recvPacket.multiplyValue;

        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME) {
            var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_setting>();
            if (null != popup) {
                PopupManager.ClosePopupEx(popup._PopupInfo, popup.gameObject);
            }
        }

        // On a direct reconnect the user slots are not rebuilt from this packet.
        if (GameGlobal.Instance().useDirectReconnectGame == false) {
            // Only entries whose _slotIndex is not -1 are counted, and they are packed into Users
            // in order. For example, with slots [0, -1, 1, 2] and four local users, entries 0, 2
            // and 3 fill Users[0..2], index ends at 3, and the length check below rejects the
            // packet.
            int index = 0;
            for (int i = 0; i < recvPacket.playInfo.Length; i++) {
                MLog.Log(string.Format("index[{0}] slot index : ", i.ToString()) + recvPacket.playInfo[i]._slotIndex);
                if (recvPacket.playInfo[i]._slotIndex == (-1)) { continue; }
                if (GameGlobal.Instance().Users[index] != null) {
                    GameGlobal.Instance().Users[index]._userInfo = recvPacket.userInfo[i];
                    GameGlobal.Instance().Users[index]._equipInfo = recvPacket.equipInfo[i];
                    GameGlobal.Instance().Users[index]._playInfo = recvPacket.playInfo[i];
                    GameGlobal.Instance().Users[index]._gameRecordInfo = recvPacket.gameRecordInfo[i];
                    GameGlobal.Instance().Users[index]._guildInfo = recvPacket.guildInfo[i];
                }
                index++;
            }
            // A count mismatch only logs and returns true. This happens before ingame_main, the
            // continue flags or the scene are touched.
            if (GameGlobal.Instance().Users.Length != index) {  //Invalid GameStartPacket
                MLog.Log(string.Format("Invalid GameStartPacket - userLength : {0}, packetUserCount : {1}, roomMaxUserCount : {2}",
                            GameGlobal.Instance().Users.Length, index, GameGlobal.Instance().RoomInfo.maxUserCount));
                return true;
            }

            MLog.Log(string.Format("GameStart - playType : {0}, maxUserCount : {1}",
                            ((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType).ToString(), GameGlobal.Instance().RoomInfo.maxUserCount));
            GameGlobal.Instance().Users.Each(x => MLog.Log(x._userInfo.accountSeq.ToString()));
        }

        // There are three paths. When continuing a game, a direct reconnect asks the server to
        // resume, and otherwise play data is loaded through ingame_main; both flags are cleared
        // afterwards. An observer loads play data. Any other game increments the
        // SHOW_ACTIVE_CHARM_GUIDE preference for non-AI, non-practice categories, so it goes from
        // 0 to 1 after the first such game.
        var ctrl = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (GameGlobal.Instance().isContinueGame == true) {
            if (GameGlobal.Instance().useDirectReconnectGame == true) {
                Instance().Send_CG_CONTINUE_INGAME();
            } else if (null != ctrl) {
                ctrl.LoadGamePlayData(); 
            }

            GameGlobal.Instance().isContinueGame = false;
            //ingame_main에서 val:false 로 바꾸면 문제 생김(재시도여부를 알 수 없음.)
            GameGlobal.Instance().useDirectReconnectGame = false;
        } else if (null != ctrl && GameGlobal.Instance().isObserverMode) { //Observer
            ctrl.LoadGamePlayData();
        } else {
            PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType, false);
            if (category != null && category.isAI == false && category.isPractice == false) {
                int count = PlayerPrefs.GetInt("SHOW_ACTIVE_CHARM_GUIDE", 0);
                PlayerPrefs.SetInt("SHOW_ACTIVE_CHARM_GUIDE", ++count);
            }
        }


        // Set on every path that reaches this point, observer included. The story-mode handler
        // does not set it.
        GameGlobal.Instance().isInGameReady = true;

        if (GameGlobal.Instance().isObserverMode == false)   //Observer
        {
            //AI, PRACTICE면 게임으로 바로 전환
            PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType, false);
            // Returning true here means the scene callback never sees the start packet for AI or
            // practice games.
            if (category != null) {
                if (category.isAI == true || category.isPractice == true) {
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME);
                    return true;
                }
            }
        }
        // An open match popup, or any of the three room scenes, ends handling with true. Only
        // other scenes return false and let the scene callback process the packet.
        var popup2 = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) as POPUP_common_match_popup;
        if (null != popup2) {
            return true;
        }

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM ||
            GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM ||
            GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM) {
            return true;
        }

        return false;
    }
    //스토리모드 개인전 게임시작
    bool ReciveStoryModeGameStartPacket(int packetType, byte[] packet, ref object packetObj) {
        // Story-mode version of ReciveGameStartPacket with the same return rules. It differs in
        // three ways: it also stores the AI user map, it copies no guild info into Users, and it
        // never sets isInGameReady.
        var recvPacket = Decoding<P_GC_STORYMODE_GAME_START>(ref packetObj, packet);

        if (_showDisconnectPopup == true) {
            return true;
        }

        if (recvPacket.result == (int)P_GC_STORYMODE_GAME_START.Result.RC_ERROR) {
            MLog.LogError("(P_GC_STORYMODE_GAME_START.Result)recvPacket.result == P_GC_STORYMODE_GAME_START.Result.RC_ERROR");
            return true;
        }
        
        // Stores a new Dictionary built from the packet's map. Later changes to the packet's map
        // therefore do not reach StorymodeManager.
        StorymodeManager.Instance._mapAiUserSeq = new Dictionary<long, int>(recvPacket.mapStoryModeAiUserSeq);

        GameGlobal.Instance().RoomInfo.roomGameStart = recvPacket.startMoney;
        GameGlobal.Instance().RoomInfo.roomGameMoney = recvPacket.gameMoney;
        GameGlobal.Instance().RoomInfo.multiplyValue = recvPacket.multiplyValue;

        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME) {
            var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_setting>();
            if (null != popup) {
                PopupManager.ClosePopupEx(popup._PopupInfo, popup.gameObject);
            }
        }

        if (GameGlobal.Instance().useDirectReconnectGame == false) {
            int index = 0;
            // Uses the same slot packing and count check as the regular game start: -1 slots are
            // skipped, and the packed count must equal Users.Length.
            for (int i = 0; i < recvPacket.playInfo.Length; i++) {
                MLog.Log(string.Format("index[{0}] slot index : ", i.ToString()) + recvPacket.playInfo[i]._slotIndex);
                if (recvPacket.playInfo[i]._slotIndex == (-1)) { continue; }
                if (GameGlobal.Instance().Users[index] != null) {
                    GameGlobal.Instance().Users[index]._userInfo = recvPacket.userInfo[i];
                    GameGlobal.Instance().Users[index]._equipInfo = recvPacket.equipInfo[i];
                    GameGlobal.Instance().Users[index]._playInfo = recvPacket.playInfo[i];
                    GameGlobal.Instance().Users[index]._gameRecordInfo = recvPacket.gameRecordInfo[i];
                }
                index++;
            }
            if (GameGlobal.Instance().Users.Length != index) {  //Invalid GameStartPacket
                MLog.Log(string.Format("Invalid GameStartPacket - userLength : {0}, packetUserCount : {1}, roomMaxUserCount : {2}",
                            GameGlobal.Instance().Users.Length, index, GameGlobal.Instance().RoomInfo.maxUserCount));
                return true;
            }

            MLog.Log(string.Format("GameStart - playType : {0}, maxUserCount : {1}",
                            ((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType).ToString(), GameGlobal.Instance().RoomInfo.maxUserCount));
            GameGlobal.Instance().Users.Each(x => MLog.Log(x._userInfo.accountSeq.ToString()));
        }

        // Uses the same three-way continue, observer or charm-guide-count branching as the regular
        // game start.
        var ctrl = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (GameGlobal.Instance().isContinueGame == true) {
            if (GameGlobal.Instance().useDirectReconnectGame == true) {
                Instance().Send_CG_CONTINUE_INGAME();
            } else if (null != ctrl) {
                ctrl.LoadGamePlayData();
            }

            GameGlobal.Instance().isContinueGame = false;
            //ingame_main에서 val:false 로 바꾸면 문제 생김(재시도여부를 알 수 없음.)
            GameGlobal.Instance().useDirectReconnectGame = false;
        } else if (null != ctrl && GameGlobal.Instance().isObserverMode) { //Observer
            ctrl.LoadGamePlayData();
        } else {
            PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType, false);
            if (category != null && category.isAI == false && category.isPractice == false) {
                int count = PlayerPrefs.GetInt("SHOW_ACTIVE_CHARM_GUIDE", 0);
                PlayerPrefs.SetInt("SHOW_ACTIVE_CHARM_GUIDE", ++count);
            }
        }
        
        if (GameGlobal.Instance().isObserverMode == false)   //Observer
        {
            //AI, PRACTICE면 게임으로 바로 전환
            PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType, false);
            if (category != null) {
                if (category.isAI == true || category.isPractice == true) {
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME);
                    return true;
                }
            }
        }
        var popup2 = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) as POPUP_common_match_popup;
        if (null != popup2) {
            return true;
        }

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM ||
            GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM ||
            GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM) {
            return true;
        }

        return false;
    }
    #endregion
}
