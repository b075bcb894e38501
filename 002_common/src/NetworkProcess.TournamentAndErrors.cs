/*
 * Builds outgoing packets for four connections (chat, guild chat, the main game server and an
 * observer server), then handles server error packets and the disconnect and reconnect popups.
 * Each send method fills a packet from its arguments or from GameGlobal state and posts it through
 * NetworkManager. Most return true once posted and false only when a local check fails. Tournament
 * and league match-table requests work out stage and group from GameGlobal's stored tournament
 * state, capping the stage at its maximum. ProcessError may end in ShowDisconnectPopup, whose OK
 * button runs DoDisconnect; ShowReconnectPopup leads to DisconnectInGame or DisconnectInLobby, and
 * both can reset client state and return to the login scene.
 */
using UnityEngine;
using System;
using GodLib;

public partial class NetworkProcess
{

    /// <summary>
    /// Fills the chat login packet from the account sequence and checksum held in GameGlobal, then
    /// copies the encoded auth string into the packet's authdata buffer and posts it on the chat
    /// connection.
    /// </summary>
    public bool Send_CH_LOGIN(string authData)
    {
        P_CH_LOGIN loginPacket = new P_CH_LOGIN();
        loginPacket.accountSeq = GameGlobal.Instance()._account_Seq;
        loginPacket.checkSum = GameGlobal.Instance()._checkSum;

        byte[] bAuthData = Utility.StringToByte(authData);
        // The limit applies to encoded bytes, not characters: a string that encodes to 1024 bytes
        // passes and one that encodes to 1025 is logged and rejected without sending.
        if (bAuthData.Length > 1024)
        {
            MLog.LogError("authData length is too long:" + bAuthData.Length);
            return false;
        }

        // Only the encoded length is copied into the existing authdata array. BlockCopy throws
        // ArgumentException if that array is shorter than the copied length, so the 1024 limit
        // above must stay within its size.
        System.Buffer.BlockCopy(bAuthData, 0, loginPacket.authdata, 0, bAuthData.Length);

        NetworkManager.Instance.Post_Chat_Send(loginPacket);

        return true;
    }

    public bool Send_CH_JOIN_ROOM(long roomID)
    {
        P_CH_JOIN_ROOM joinRoomPacket = new P_CH_JOIN_ROOM();
        joinRoomPacket.roomID = roomID;

        NetworkManager.Instance.Post_Chat_Send(joinRoomPacket);

        return true;
    }

    /// <summary>
    /// Same request shape as Send_CH_JOIN_ROOM, but posted on the guild chat connection rather than
    /// the chat connection.
    /// </summary>
    public bool Send_CH_GUILD_JOIN_ROOM(long roomID)
    {
        P_CH_GUILD_JOIN_ROOM joinRoomPacket = new P_CH_GUILD_JOIN_ROOM();
        joinRoomPacket.roomID = roomID;

        NetworkManager.Instance.Post_GuildChat_Send(joinRoomPacket);

        return true;
    }

    public bool Send_CH_LEAVE_ROOM(long roomID)
    {
        P_CH_LEAVE_ROOM leaveRoomPacket = new P_CH_LEAVE_ROOM();
        leaveRoomPacket.roomID = roomID;

        NetworkManager.Instance.Post_Chat_Send(leaveRoomPacket);

        return true;
    }

    /// <summary>
    /// Rejects text over 1024 encoded bytes with a toast and returns false. Otherwise chatData is
    /// sized to the exact byte count, so chatSize and the array length always match.
    /// </summary>
    public bool Send_CH_CHAT(string text)
    {
        P_CH_CHAT chatPacket = new P_CH_CHAT();

        byte[] bText = Utility.StringToByte(text);
        if (bText.Length > 1024)
        {
            PopupManager.ShowToastID("r_chat_error7");
            return false;
        }

        chatPacket.chatSize = bText.Length;
        // Guild sequence comes from OwnerInfo.guildSeq here, while the guild chat methods read
        // OwnerGuildSeq.
        chatPacket.guildSeq = GameGlobal.Instance().OwnerInfo.guildSeq;
        chatPacket.chatData = new byte[chatPacket.chatSize];
        System.Buffer.BlockCopy(bText, 0, chatPacket.chatData, 0, bText.Length);

        NetworkManager.Instance.Post_Chat_Send(chatPacket);

        return true;
    }

    /// <summary>
    /// Same size rule and payload layout as Send_CH_CHAT but without a guild sequence. It is posted
    /// on the chat connection.
    /// </summary>
    public bool Send_CH_USER_MEGAPHONE(string text)
    {
		P_CH_USER_MEGAPHONE packet = new P_CH_USER_MEGAPHONE();

		byte[] bText = Utility.StringToByte(text);
		if (bText.Length > 1024)
		{
			PopupManager.ShowToastID("r_chat_error7");
			return false;
		}

		packet.chatSize = bText.Length;
		packet.chatData = new byte[packet.chatSize];
		System.Buffer.BlockCopy(bText, 0, packet.chatData, 0, bText.Length);

		NetworkManager.Instance.Post_Chat_Send(packet);

		return true;
	}

	/// <summary>
	/// Same as Send_CH_LOGIN plus OwnerGuildSeq, and posted on the guild chat connection, so the
	/// guild chat server gets its own login.
	/// </summary>
	public bool Send_CH_GUILD_LOGIN(string authData)
	{
		P_CH_GUILD_LOGIN loginPacket = new P_CH_GUILD_LOGIN();
		loginPacket.accountSeq = GameGlobal.Instance()._account_Seq;
        loginPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		loginPacket.checkSum = GameGlobal.Instance()._checkSum;

		byte[] bAuthData = Utility.StringToByte(authData);
		if (bAuthData.Length > 1024)
		{
			MLog.LogError("authData length is too long:" + bAuthData.Length);
			return false;
		}

		System.Buffer.BlockCopy(bAuthData, 0, loginPacket.authdata, 0, bAuthData.Length);

		NetworkManager.Instance.Post_GuildChat_Send(loginPacket);

		return true;
	}

	public bool Send_CH_GUILD_CHAT(string text)
	{
		P_CH_GUILD_CHAT chatPacket = new P_CH_GUILD_CHAT();

		byte[] bText = Utility.StringToByte(text);
		if (bText.Length > 1024)
		{
			PopupManager.ShowToastID("r_chat_error7");
			return false;
		}

        chatPacket.guildSeq				= GameGlobal.Instance().OwnerGuildSeq;
        chatPacket.chatSize 			= bText.Length;
		chatPacket.chatData 			= new byte[chatPacket.chatSize];
		System.Buffer.BlockCopy(bText, 0, chatPacket.chatData, 0, bText.Length);

		NetworkManager.Instance.Post_GuildChat_Send(chatPacket);

		return true;
	}
    
	/// <summary>
	/// Notifies the chat server and, for a guild member, the guild chat server. Returns false
	/// without sending anything if chat is not connected. With OwnerGuildSeq 0 it returns true
	/// after the chat send alone. With OwnerGuildSeq 5 and guild chat down it returns false even
	/// though chat already received the packet.
	/// </summary>
	public bool Send_CH_USER_INFO_CHANGED()
	{
        if (NetworkManager.Instance.IsChatServerConnected() == false)
		{
			return false;
        }

        P_CH_USER_INFO_CHANGED packet = new P_CH_USER_INFO_CHANGED();
        NetworkManager.Instance.Post_Chat_Send(packet);

        if( GameGlobal.Instance().OwnerGuildSeq <= 0)
        {
			return true;
        }

		if (NetworkManager.Instance.IsGuildChatServerConnected() == false)
		{
			return false;
		}
        // The same packet instance posted to chat above is posted again here.
        NetworkManager.Instance.Post_GuildChat_Send(packet);

        return true;
	}

	public bool Send_CG_MINIGAME_START(long[] userCharSeq)
	{
		P_CG_MINIGAME_START packet = new P_CG_MINIGAME_START();
		// The array reference is stored in the packet as given.
		packet.userCharSeq = userCharSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_MINIGAME_END(int finalStep)
	{
		P_CG_MINIGAME_END packet = new P_CG_MINIGAME_END();
		packet.finalStep = finalStep;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_MINIGAME_REWARD(int step)
	{
		P_CG_MINIGAME_REWARD packet = new P_CG_MINIGAME_REWARD();
		packet.step = step;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
	public bool Send_CG_MINIGAME_PAUSE(bool isPause)
    {
		P_CG_MINIGAME_PAUSE packet = new P_CG_MINIGAME_PAUSE();
		packet.isPause = isPause;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_MINIGAME_SCORE()
	{
		P_CG_MINIGAME_SCORE packet = new P_CG_MINIGAME_SCORE();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

    /// <summary>
    /// If the observer replay-from-beginning flag is set, the flag is cleared and the client goes
    /// to the lobby instead of sending, and the method returns false. Otherwise it re-requests the
    /// stage and group of the last stored match table, and returns false when no tournament info or
    /// table has been stored.
    /// </summary>
    public bool Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST()
    {
        MLog.Log("Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST()");
        if (ObserverHelper._playFromBegnning) {
            ObserverHelper._playFromBegnning = false;
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
            return false;
        }

		if (GameGlobal.Instance().tournamentInfo.info == null
            || GameGlobal.Instance().tournamentInfo.matchTableInGroup == null )
		{
			return false;
		}
        return Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(GameGlobal.Instance().tournamentInfo.stage,
            GameGlobal.Instance().tournamentInfo.matchTableInGroup.group);
    }

    /// <summary>
    /// Chooses which group to request. Trace: tindex -1 gives group 1. With tindex 0, play stage 2,
    /// current stage 3 and matchResult 0, the player's own group is used. With play stage 4, or
    /// with matchResult 1, group 1 is used and the stored table's group is also reset to 1. Both
    /// info and _tournamentPlayInfo must be non-null, because they are read without checks.
    /// </summary>
    public bool Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP()
    {
        TOURNAMENT_INFO t_info = GameGlobal.Instance().tournamentInfo;
        
        int group = 1;
        int stage = t_info.stage;
        bool bnext = false;

		MLog.Log("tindex : " + t_info._tournamentPlayInfo.tindex);
		if ( -1 < t_info._tournamentPlayInfo.tindex)
        {
            if (t_info._tournamentPlayInfo.stage <= t_info.stage &&
                t_info._tournamentPlayInfo.matchResult != 1)
            {
                group = t_info._tournamentPlayInfo.group;
                bnext = true;
            }
            else
            {
                if (t_info.matchTableInGroup != null)
                {
                    t_info.matchTableInGroup.group = 1;
                }
                group = 1;
            }
        }

        // bnext is set only in the own-group branch, so this forces group 1 for every other path,
        // including tindex below 0.
        if (!bnext)
        {
            group = 1;
        }

        // Caps the stage at info.maxStageCount. For example, stage 7 with maximum 5 requests stage
        // 5, and stage 3 stays 3.
        stage = (stage <= t_info.info.maxStageCount) ? stage : t_info.info.maxStageCount;



        MLog.Log("Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP()");
        return Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, group);
	}

    /// <summary>
    /// Posts the request for an explicit stage and group. The other overloads end here after
    /// computing their values.
    /// </summary>
    public bool Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(int stage, int group)
    {
		MLog.Log("Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, group)");
        MLog.Log("stage : " + stage + " group : " + group);
		P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP packet = new P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
        packet.stage = stage;
        packet.group = group;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

    public bool Send_CG_TOURNAMENT_APPLY()
    {
		P_CG_TOURNAMENT_APPLY packet = new P_CG_TOURNAMENT_APPLY();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_TOURNAMENT_INFO()
	{
		P_CG_TOURNAMENT_INFO packet = new P_CG_TOURNAMENT_INFO();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

    public bool Send_CG_TOURNAMENT_WINNER()
    {
		P_CG_TOURNAMENT_WINNER packet = new P_CG_TOURNAMENT_WINNER();
		NetworkManager.Instance.Post_Send(packet);
		return true;
    }

    public bool Send_CG_TOURNAMENT_PLAYER_INFO()
    {
		P_CG_TOURNAMENT_PLAYER_INFO packet = new P_CG_TOURNAMENT_PLAYER_INFO();
		NetworkManager.Instance.Post_Send(packet);
		return true;
    }

	public bool Send_CG_TOURNAMENT_MATCHTABLE_INFO(int stage)
	{
		P_CG_TOURNAMENT_MATCHTABLE_INFO packet = new P_CG_TOURNAMENT_MATCHTABLE_INFO();
        packet.stage = stage;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_TOURNAMENT_GET_OPPONENT()
	{
		P_CG_TOURNAMENT_GET_OPPONENT packet = new P_CG_TOURNAMENT_GET_OPPONENT();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_APPLY() {
		P_CG_LEAGUE_TOURNAMENT_APPLY packet = new P_CG_LEAGUE_TOURNAMENT_APPLY();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO() {
		P_CG_LEAGUE_TOURNAMENT_PLAYER_INFO packet = new P_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(int stage) {
		P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO packet = new P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO();
		packet.stage = stage;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(int stage, int group, int rankLadderGroup, int rankLadderGroupIndex) {
		P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP packet = new P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP();
		packet.stage = stage;
		packet.group = group;
		packet.rankLadderGroup = rankLadderGroup;
		packet.rankLadderGroupIndex = rankLadderGroupIndex;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// League counterpart of the tournament LAST request, with the same replay-flag exit. It also
	/// resends the stored rank ladder group and index so the same ladder table is fetched again.
	/// </summary>
	public bool Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST() {
		MLog.Log("Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST()");
		if (ObserverHelper._playFromBegnning) {
			ObserverHelper._playFromBegnning = false;
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
			return false;
		}

		if (GameGlobal.Instance()._leagueTournamentInfo.info == null
			|| GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup == null) {
			return false;
		}
		
		return Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(GameGlobal.Instance()._leagueTournamentInfo.stage
			, GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.group
			, GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.rankLadderGroup
			, GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.rankLadderGroupIndex
        );
	}

	/// <summary>
	/// Uses the same group selection as the tournament version, with the stage capped by
	/// GetMaxStage(). What is sent depends on isIngame. In game, the player's own ladder is
	/// requested only when rankLadderGrade is above 0. Outside the game, the stored table's ladder
	/// is used, or ladder 1 index 0 when none is stored.
	/// </summary>
	public bool Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(bool isIngame = false) {
		LEAGUE_TOURNAMENT_INFO t_info = GameGlobal.Instance()._leagueTournamentInfo;

		int group = 1;
		int stage = t_info.stage;
		bool bnext = false;

		MLog.Log("tindex : " + t_info._tournamentPlayInfo.tindex);
		// _tournamentPlayInfo is dereferenced here, so it must be non-null before the method is
		// called.
		if (-1 < t_info._tournamentPlayInfo.tindex) {
			if (t_info._tournamentPlayInfo.stage <= t_info.stage &&
				t_info._tournamentPlayInfo.matchResult != 1) {
				group = t_info._tournamentPlayInfo.group;
				bnext = true;
			}
			else {
				if (t_info.matchTableInGroup != null) {
					t_info.matchTableInGroup.group = 1;
				}
				group = 1;
			}
		}

		if (!bnext) {
			group = 1;
		}

		stage = (stage <= t_info.GetMaxStage()) ? stage : t_info.GetMaxStage();



		MLog.Log("Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP()");

		if(isIngame)
        {
			if (t_info._tournamentPlayInfo != null && t_info._tournamentPlayInfo.rankLadderGrade > 0) {
				// This path passes the play info's group rather than the group computed above, and
				// passes rankLadderGrade as the ladder group argument. The computed group
				// therefore matters only on the non-ingame path.
				return Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, t_info._tournamentPlayInfo.group
					, t_info._tournamentPlayInfo.rankLadderGrade
                    , t_info._tournamentPlayInfo.rankLadderGroupIndex);
			}
		}
        else
        {
			if (t_info.matchTableInGroup != null && t_info.matchTableInGroup.rankLadderGroup > 0) {
				return Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, group
					, t_info.matchTableInGroup.rankLadderGroup, 
					t_info.matchTableInGroup.rankLadderGroupIndex);
			}
            else {
				// Default ladder when no stored table has a positive ladder group: for example, a
				// stored rankLadderGroup of 0 requests ladder 1, index 0.
				return Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, group
					, 1, 0);
	        }
        }

		// Reached only in game when rankLadderGrade is 0 or less, so nothing is sent.
		return false;
	}

	/// <summary>
	/// Always requests the player's own group and ladder position at the capped stage. Returns
	/// false without sending when rankLadderGrade is 0 or less. The log line reads
	/// _tournamentPlayInfo before the later null check, so that object must exist.
	/// </summary>
	public bool Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_MY_PLAYER() {
		LEAGUE_TOURNAMENT_INFO t_info = GameGlobal.Instance()._leagueTournamentInfo;
		int stage = t_info.stage;

		MLog.Log("tindex : " + t_info._tournamentPlayInfo.tindex);

		stage = (stage <= t_info.GetMaxStage()) ? stage : t_info.GetMaxStage();
		MLog.Log("Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP()");

		if (t_info._tournamentPlayInfo != null && t_info._tournamentPlayInfo.rankLadderGrade > 0) {
			return Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(stage, t_info._tournamentPlayInfo.group
				, t_info._tournamentPlayInfo.rankLadderGrade
				, t_info._tournamentPlayInfo.rankLadderGroupIndex);
		}
		return false;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_WINNER(int rankLadderGrade) {
		P_CG_LEAGUE_TOURNAMENT_WINNER packet = new P_CG_LEAGUE_TOURNAMENT_WINNER();
		packet.rankLadderGrade = rankLadderGrade;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_GET_OPPONENT() {
		P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT packet = new P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT();
		// The ladder group field is filled from rankLadderGrade, the same mapping used by the
		// in-game match-table requests.
		packet.rankLadderGroup = GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.rankLadderGrade;
		packet.rankLadderGroupIndex = GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.rankLadderGroupIndex;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO() {
		P_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO packet = new P_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}



    /// <summary>
    /// Observer login with the same 1024-byte auth rule as the chat logins. isBeginning is carried
    /// as startReplayFromBeginning and posted on the observer connection.
    /// </summary>
    public bool Send_CO_LOGIN(string authData, bool isBeginning)
    {

        P_CO_LOGIN loginPacket = new P_CO_LOGIN();
        loginPacket.accountSeq = GameGlobal.Instance()._account_Seq;
        loginPacket.checkSum = GameGlobal.Instance()._checkSum;
        loginPacket.startReplayFromBeginning = isBeginning;

        byte[] bAuthData = Utility.StringToByte(authData);
        if (bAuthData.Length > 1024)
        {
            MLog.LogError("authData length is too long:" + bAuthData.Length);
            return false;
        }

        System.Buffer.BlockCopy(bAuthData, 0, loginPacket.authdata, 0, bAuthData.Length);

        NetworkManager.Instance.Post_Observer_Send(loginPacket);

		return true;
    }

    /// <summary>
    /// A game room is identified to the observer server by three values together: game server id,
    /// room start time and room id.
    /// </summary>
    public bool Send_CO_JOIN_ROOM(int gameServerID, long gameRoomStartTime, long gameRoomID)
    {
		P_CO_JOIN_ROOM packet = new P_CO_JOIN_ROOM();
        packet.gameServerID = gameServerID;
        packet.gameRoomStartTime = gameRoomStartTime;
        packet.gameRoomID = gameRoomID;

        NetworkManager.Instance.Post_Observer_Send(packet);

        return true;
    }

    /// <summary>
    /// When the observer is connected, the leave packet is sent and nothing else happens here. When
    /// it is not, the client leaves the match room locally, but only in the game scene. It then
    /// goes to the lobby, or re-requests the last tournament table if tournament info exists, and
    /// that request may itself go to the lobby. It returns true on every path, including when
    /// nothing was sent.
    /// </summary>
    public bool Send_CO_LEAVE_ROOM()
    {
        P_CO_LEAVE_ROOM packet = new P_CO_LEAVE_ROOM();

		if (NetworkManager.Instance.IsObserverServerConnected())
		{
            NetworkManager.Instance.Post_Observer_Send(packet);
		}
        else
        {
            if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
            {
			    GameGlobal.Instance().OutMatchRoom();

			    if (GameGlobal.Instance().tournamentInfo.info == null)
                {
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                }
                else
                {
                    Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
                }
            }
        }

        return true;
    }

	public bool DelaySend_CO_INGAME_ROOM_INFO()
    {
		P_CO_INGAME_ROOM_INFO packet = new P_CO_INGAME_ROOM_INFO();

		// Stopping by name first cancels any pending delayed observer send, so only this packet
		// stays queued. The string form of StopCoroutine affects only coroutines started with the
		// string form on the same MonoBehaviour.
		GameGlobal.Instance().StopCoroutine("DelaySendPacket_Observer");
		GameGlobal.Instance().StartCoroutine("DelaySendPacket_Observer", packet);

		return true;
    }

	public bool DelaySend_CO_INGAME_CONTINUE_DATA()
    {
		P_CO_INGAME_CONTINUE_DATA packet = new P_CO_INGAME_CONTINUE_DATA();

		// Shares the coroutine name with DelaySend_CO_INGAME_ROOM_INFO, so either call cancels a
		// pending send from the other.
		GameGlobal.Instance().StopCoroutine("DelaySendPacket_Observer");
		GameGlobal.Instance().StartCoroutine("DelaySendPacket_Observer", packet);

		return true;
	}

	public bool Send_CO_INGAME_DATA(int seq)
    {
		// A sequence of 0 or below is not rejected but sent as 1, so -3 and 0 both request seq 1,
		// and the method never returns false.
		if (seq <= 0)
		{
			MLog.LogWarning("Send_CO_INGAME_DATA seq is must be greater then 0");
            seq = 1;
		}

		P_CO_INGAME_DATA packet = new P_CO_INGAME_DATA();
        packet.seq = seq;
		NetworkManager.Instance.Post_Observer_Send(packet);

        return true;
    }

	/// <summary>
	/// Observer chat has the same 1024-byte rule and exact-size chatData as the chat server
	/// version, without a guild sequence.
	/// </summary>
	public bool Send_CO_CHAT(string text)
	{
		P_CO_CHAT chatPacket = new P_CO_CHAT();

		byte[] bText = Utility.StringToByte(text);
		if (bText.Length > 1024)
		{
            PopupManager.ShowToastID("r_chat_error7");
			return false;
		}

		chatPacket.chatSize = bText.Length;
		chatPacket.chatData = new byte[chatPacket.chatSize];
		System.Buffer.BlockCopy(bText, 0, chatPacket.chatData, 0, bText.Length);

		NetworkManager.Instance.Post_Observer_Send(chatPacket);

		return true;
	}

	public bool Send_CO_EMOTICON(int emoticon)
    {
        P_CO_EMOTICON packet = new P_CO_EMOTICON();
        packet.emoticon = emoticon;

        NetworkManager.Instance.Post_Observer_Send(packet);

        return true;
    }

    //--------------------------------------------------------------------------------------------------
    //	P_GC_ERROR, 패킷 에러 처리 
    //--------------------------------------------------------------------------------------------------
	private void ProcessError(P_GC_ERROR errPacket)
	{
        // Runs for every error code before any branch.
        ReleaseLockPacketCauseError();
		bool isDisconnct = false;
		int ec1 = 4;
		int ec2 = 50;

		// Codes 4 through 50 inclusive default to a disconnect, so 4 and 50 do and 3 and 51 do
		// not. Branches below may clear the flag again.
		if (ec1 <= errPacket.errorCode && errPacket.errorCode <= ec2)
		{
			isDisconnct = true;
		}

		// Casting an int to an enum succeeds even for undefined values. ToString then yields the
		// number, which becomes the string key for the toasts below.
		PACKET_ERROR_CODE errorCode = (PACKET_ERROR_CODE)errPacket.errorCode;
		MLog.Log("ProcessError : " + errorCode);

		// ERROR_SERVER_DISCONNECT skips every message in this first block, so at most the
		// disconnect popup is shown for it.
		if (errorCode != PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT)
		{
            // The flag is cleared and replaced by a locked popup whose OK runs
            // DoOrderAccountLogin.
            if (errorCode == PACKET_ERROR_CODE.ERROR_ALREADY_LOGIN)
			{
				// 로그인 실패 메시지
                isDisconnct = false;
				PopupManager.HideWaitLockPacket();
                PopupInfo info = new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.OK,
                    message = StringManager.Instance().GetString("s2223"),
                    okAction = DoOrderAccountLogin,
					isLock = true,
                };
        
                PopupManager.ShowPopupEx(info);

                // ShowDisconnectPopup sees this key, deletes it and returns without a popup, so
                // the next disconnect popup after this error is suppressed once.
                PlayerPrefs.SetInt("ALREADY_LOGIN", 1);
			}
            else if (errorCode == PACKET_ERROR_CODE.ERROR_ANOTHER_CLIENT_LOGIN)
			{
				// No disconnect popup. DoAnotherClientLogin runs before the locked notice appears,
				// and the notice has no OK action.
				isDisconnct = false;
				PopupManager.HideWaitLockPacket();
                DoAnotherClientLogin();

				PopupInfo info = new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("ERROR_ANOTHER_CLIENT_LOGIN"),
					isLock = true,
				};

				PopupManager.ShowPopupEx(info); 
            }
			else if(errorCode == PACKET_ERROR_CODE.ERROR_TOURNAMENT_GET_OPPONENT)
			{
                // Shown only in the tournament room scene. In other scenes this code produces no
                // message from this block.
                if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM)
				{
					PopupInfo info = new PopupInfo()
					{
						popupType = PopupManager.POPUPTYPE.OK,
						message = StringManager.Instance().GetString("Tournament_94"),						
						okAction = delegate() {
							
							// The OK action leaves the match through the static instance and then
							// changes to the lobby.
							Instance().Send_CG_LEAVE_MATCH();
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);

							return;
						}
					};

					PopupManager.ShowPopupEx(info);
				}
			}
			else if (errorCode == PACKET_ERROR_CODE.ERROR_USE_TUTORIAL)
			{
				// The tutorial is broken off first, then the same enum-named toast as the default
				// branch is shown.
				GameGlobal.Instance().currentSceneMsg.BreakTutorial();
                MLog.Log("ERROR_PACKET ErrorCode:" + errorCode + "(" + errPacket.errorValue + ")" );
                PopupManager.ShowToast(StringManager.Instance().GetString(errorCode.ToString()), POPUP_common_popup_resize_toast.TYPE.COMMON);
			}
			else
			{
				// Default: the toast text is looked up by the enum name. For an undefined code
				// that name is the number itself.
				MLog.Log("ERROR_PACKET ErrorCode:" + errorCode + "(" + errPacket.errorValue + ")" );
                PopupManager.ShowToast(StringManager.Instance().GetString(errorCode.ToString()), POPUP_common_popup_resize_toast.TYPE.COMMON);
			}
		}

        // This chain runs after and independently of the first, so one code can get handling in
        // both. ERROR_AUTO_MATCH, for example, gets the default toast above and is then cleaned up
        // here: the match popup closes, the room is left, and today's map info and owner info are
        // requested again.
        if (errorCode == PACKET_ERROR_CODE.ERROR_AUTO_MATCH)
        {
            CloseIngameMatchPopup();
			GameGlobal.Instance().OutMatchRoom();
			_instance.Send_CG_TODAY_MAP_INFO();
			GuildManager.instance.SendOwnerInfo(null, true);
        }
		else if ( errorCode == PACKET_ERROR_CODE.ERROR_BUY_CHANGE_NICKNAME ||
			errorCode == PACKET_ERROR_CODE.ERROR_CHECK_NICKNAME_FILTER)
		{
			// Tells the open nickname popup that input failed. If that popup is not open, the cast
			// gives null and nothing happens.
			var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NICKNAME_INPUT);
			POPUP_common_nicknameinputpopup nickNamePopup = popup as POPUP_common_nicknameinputpopup;
			if (nickNamePopup != null)
			{
				nickNamePopup.OnFinishNickNameInput(false);
			}
		}
		else if (errorCode == PACKET_ERROR_CODE.ERROR_LEAVE_GUILD || errorCode == PACKET_ERROR_CODE.ERROR_DELETE_GUILD)
        {
			// The OK action returns to the lobby only from the guild agit or guild creation
			// scenes. In any other scene it just closes.
			PopupInfo info = new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("ERROR_SERVER"),
				okAction = delegate() {
					if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT || GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE)
					{
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
					}
					return;
				}
			};

			PopupManager.ShowPopupEx(info);
        }
        else if (errorCode == PACKET_ERROR_CODE.ERROR_MALL_DATA_INVALID)
        {
            //빌링이 변경되었습니다. 다시 시도해 주시기 바랍니다.
            //팝업은 띄우지 않고 토스트만 표시
            PopupManager.ShowToastID("ERROR_MALL_DATA_INVALID");
        }
		else if (errorCode == PACKET_ERROR_CODE.ERROR_UI_LOCKED_FUNCTION)
		{
			PopupManager.ShowToastID("ERROR_UI_LOCKED_FUNCTION");
		}
        else if (errorCode == PACKET_ERROR_CODE.ERROR_BUY_GACHA_MALL)
        {
            // Handled only in the dice scene, where it closes the dust gacha popup, goes to the
            // lobby and clears the disconnect flag. In other scenes the flag keeps its range-based
            // value.
            if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_DICE)
            {
                PopupManager.ShowToast(StringManager.Instance().GetString("s2839"), POPUP_common_popup_resize_toast.TYPE.COMMON);
                POPUP_dice_dust_gacha popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.DICE_DUST_GACHA) as POPUP_dice_dust_gacha;
                if (popup != null)
                {
                    PopupManager.ClosePopupEx(popup._PopupInfo, popup.gameObject);
                }

                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                isDisconnct = false;
            }
        }
        else if (errorCode == PACKET_ERROR_CODE.ERROR_MIX_SKILLCARD)
        {
            PopupManager.ShowToastID("ERROR_MIX_SKILLCARD");
            // Skill card mix errors never lead to the disconnect popup, even when their code falls
            // in the 4 to 50 range.
            isDisconnct = false;
        }
        else if (errorCode == PACKET_ERROR_CODE.ERROR_MIX_SKILLCARD_TIMEOUT)
        {
            PopupManager.ShowToastID("ERROR_MIX_SKILLCARD_TIMEOUT");
            isDisconnct = false;
        }

        // SetLastError(CL_GC_ERROR) is recorded before the popup is shown.
        if (isDisconnct)
        {
        	util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_GC_ERROR);
            // The raw packet code is passed rather than the enum, so it can be formatted into the
            // disconnect message.
            ShowDisconnectPopup(errPacket.errorCode);
        }
	}

    /// <summary>
    /// Shows at most one disconnect popup: once _showDisconnectPopup is set, later calls return at
    /// once. When msgStrIndex is null, the message is the s1525 error string formatted with
    /// errorCode. Otherwise it is the string for that key.
    /// </summary>
    public void ShowDisconnectPopup(int errorCode = -1, bool useDircetReconnect = true, string msgStrIndex = null)
    {
        if (_showDisconnectPopup)
        {
            return;
        }

        // Consumes the marker written on ERROR_ALREADY_LOGIN, so that one disconnect is skipped
        // and later ones show normally.
        if (PlayerPrefs.HasKey("ALREADY_LOGIN"))
        {
            PlayerPrefs.DeleteKey("ALREADY_LOGIN");
            return;
        }
        
		// The guard is set before any popup work so that a call arriving while this one runs
		// cannot create a second popup.
		_showDisconnectPopup = true;
		GameGlobal.Instance().SetActiveUICameraInput(true);

		PopupManager.HideWaitLockPacket();
		// Outside the game scene all popups and always-on-top elements are cleared first. In the
		// game scene, existing popups stay under the new one.
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			GUIManager.Instance.ClearAllPopup();
            GUIManager.Instance.ClearAlwaysOnTop();
		}

        string msg = (msgStrIndex == null) ? StringManager.Instance().GetErrorString("s1525", errorCode) : StringManager.Instance().GetString(msgStrIndex);

        var popup = PopupManager.ShowPopupEx(
			new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
				alwaysOnTop = true,
				message = msg,
				okAction = delegate() {
					// The reconnect choice passed in is forwarded to DoDisconnect only when the
					// player presses OK.
					DoDisconnect(useDircetReconnect);
				},
				isLock = false,
			}
    	); 

        //게임 중이 아니면 빽버튼을 막아야한다.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            POPUP_common_popup_resize_ok ok_popup = popup.GetComponent<POPUP_common_popup_resize_ok>();
            // The popup may lack this component, so disconnect mode is applied only when it is
            // found.
            if(ok_popup != null)
            {
                ok_popup.SetDisconnectPopupMode();
            }
        }
        // Pinging is stopped after the popup is up, so no further ping wait runs behind it.
        GameGlobal.Instance().StopWaitNextPing();
    }

    /// <summary>
    /// In the game scene the ReconnectedInfo element is hidden first. That requires a MainMessage
    /// object with ingame_main, or GameObject.Find returns null and the call throws. OK leads to
    /// DisconnectInGame and Cancel to DisconnectInLobby without direct reconnect.
    /// </summary>
    private void ShowReconnectPopup()
    {
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            var ingameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
            ingameMain.ReconnectedInfo.SetActive(false);
        }

        PopupManager.ShowPopupEx(
            new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                alwaysOnTop = true,
                message = StringManager.Instance().GetString("s2930"),
                okAction = delegate() {
                    DisconnectInGame();
                },
                cancelAction = delegate() {
                    DisconnectInLobby(false);
                },
                okBtnName = "s2931",
                cancelBtnName = "s2932",
                isLock = true,
            }
        );
    }

    /// <summary>
    /// When the account session is open and a local user exists, direct reconnect is marked and the
    /// in-game disconnect coroutine starts, so the room can be rejoined. Otherwise the check below
    /// sends the client through the lobby path.
    /// </summary>
    private void DisconnectInGame()
    {
        if (DradevoController.instance.isOpened() && DradevoUser.Instance.LocalUser != null) {
            GameGlobal.Instance().useDirectReconnectGame = true;
			var ingameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
            GameGlobal.Instance().StartCoroutine(ingameMain.Disconnect());
        }

        // 소셜 계정의 정보를 통한 방 복귀를 끊었다면 로비 씬으로 돌아가 로비에서 재접속
        if (GameGlobal.Instance().useDirectReconnectGame == false) {
            // Passing true lets the lobby path mark direct reconnect again when an account is
            // linked.
            DisconnectInLobby(true);
        }        
    }

    /// <summary>
    /// Resets client-side state, including billing, web data, guild, friends, both chat managers
    /// and GameGlobal, then returns to the login scene. The direct reconnect flag is cleared first
    /// and is restored from the parameter only outside the game, login and character creation
    /// scenes, and only with a linked account. In that case ReconnectScene is also set to the
    /// lobby.
    /// </summary>
    private void DisconnectInLobby(bool useDircetReconnect = true)
    {
        GameGlobal.Instance().useDirectReconnectGame = false;
        DradevoBillingController.instance.Init();
        WebDataManager.instance.Clear();
        GuildManager.instance.Clear();
        FriendManager.instance.ClearAll();
        ChatManager.Instance.Initialize();
        GuildChatManager.Instance.Initialize();
        GameGlobal.Instance().Init();
        GameGlobal.Instance().ClearMatchRoom();
        
        // Pending packet locks are released after the managers are reset, so a locked wait does
        // not carry into the login scene.
        ReleaseLockPacketCauseError();

        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            GUIManager.Instance.ClearAllPopup();

            if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOGIN &&
                GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_CHARCREATE &&
                // 계정 연결을 한 상태인지 확인
                DradevoController.instance.isOpened() && DradevoUser.Instance.LocalUser != null) {
                GameGlobal.Instance().useDirectReconnectGame = useDircetReconnect;
                GameGlobal.Instance().ReconnectScene = GameGlobal.SCENE.SCENE_LOBBY;
            }
        }
		// Every path through this method ends in the login scene, including calls made from the
		// game scene.
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOGIN, false, true, true);
		GameGlobal.Instance().SetActiveUICameraInput(true);

        // Set after each lobby-path disconnect, so the flag is present on the next start of the
        // login scene.
        PlayerPrefs.SetInt("CHECK_BUNDLE_VERSION", 1);
    }
}
