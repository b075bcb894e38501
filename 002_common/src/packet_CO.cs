/*
 * Defines the type codes and packet classes for one client connection: pong, login, room join and
 * leave, room-info and continue-data requests on reconnect, in-game data, chat and emoticon. Every
 * class follows one pattern. The constructor sets type from PACKET_CO and the caller fills the
 * public fields. Encoding then writes the base header and the body in BitConverter byte order,
 * sets size to the total length, and rewrites the header at offset 0 so it carries that size.
 */
using UnityEngine;
using System;
using System.IO;

//------------------------------------------------------------------------------------------------
// CLIENT <=> OB SERVER
//------------------------------------------------------------------------------------------------
public class Packet_CO
{
	/// <summary>
	/// The P_CO_LOGIN constructor copies this into version_CO, so every login built there reports
	/// it.
	/// </summary>
	public const int PACKET_VERSION_CO = 1;
	public Packet_CO() {}

	//### PACKET_CO_TYPE
	public enum PACKET_CO : int
	{
		/// <summary>
		/// Codes are explicit and run contiguously from 90000. Each is cast to int when stored in
		/// PACKET_BASE.type.
		/// </summary>
		CO_PONG						= 90000,
		CO_LOGIN					= 90001,

		CO_JOIN_ROOM				= 90002,
		CO_LEAVE_ROOM				= 90003,
		CO_INGAME_ROOM_INFO			= 90004,	// 재접속 사용자 방정보 요청
		CO_INGAME_CONTINUE_DATA		= 90005,
		CO_INGAME_DATA				= 90006,	

		CO_CHAT						= 90007,
		CO_CHAT_AUG					= 90008,
		CO_EMOTICON					= 90009,
		CO_EMOTICON_AUG				= 90010,
	};
}

// CO_PONG
public class P_CO_PONG : PACKET_BASE
{
	//### CONSTRUCTOR
	public P_CO_PONG()
	{
		// Header-only packet; size equals the header length.
		type = (int)Packet_CO.PACKET_CO.CO_PONG;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
// CO_LOGIN
public class P_CO_LOGIN : PACKET_BASE
{
	/// <summary>
	/// Login body is 1045 bytes: two 4-byte versions, 8-byte accountSeq, 4-byte checkSum, 1024
	/// authdata bytes, then 1 byte for startReplayFromBeginning.
	/// </summary>
	public int version_CO;
	public int version_OC;
	public long accountSeq;
	public int checkSum;
	public bool startReplayFromBeginning = false;
	public byte[] authdata = new byte[1024];

	//### CONSTRUCTOR
	public P_CO_LOGIN()
	{
		type      = (int)Packet_CO.PACKET_CO.CO_LOGIN;
		version_CO = Packet_CO.PACKET_VERSION_CO;
		version_OC = 1;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(version_CO), 0, 4);
		memStream.Write(BitConverter.GetBytes(version_OC), 0, 4);
		memStream.Write(BitConverter.GetBytes(accountSeq), 0, 8);
		memStream.Write(BitConverter.GetBytes(checkSum), 0, 4);
		memStream.Write(authdata, 0, authdata.Length);
		// BitConverter.GetBytes(bool) yields a single byte, 1 for true and 0 for false. It is
		// written after authdata even though the field is declared before it.
		memStream.Write(BitConverter.GetBytes(startReplayFromBeginning), 0, 1);
		// size here is the header length plus 1045.
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}

//---------------------------------------------------------------
// 방관련
public class P_CO_JOIN_ROOM : PACKET_BASE
{
	/// <summary>
	/// Body is 20 bytes: a 4-byte gameServerID followed by two 8-byte longs in declaration order.
	/// </summary>
	public int gameServerID;
	public long gameRoomStartTime;
	public long gameRoomID;

	//### CONSTRUCTOR
	public P_CO_JOIN_ROOM()
	{
		type = (int)Packet_CO.PACKET_CO.CO_JOIN_ROOM;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(gameServerID), 0, 4);
		memStream.Write(BitConverter.GetBytes(gameRoomStartTime), 0, 8);
		memStream.Write(BitConverter.GetBytes(gameRoomID), 0, 8);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Header only, with no room ID in the body, unlike P_CH_LEAVE_ROOM.
/// </summary>
public class P_CO_LEAVE_ROOM : PACKET_BASE
{
	//### CONSTRUCTOR
	public P_CO_LEAVE_ROOM()
	{
		type	= (int)Packet_CO.PACKET_CO.CO_LEAVE_ROOM;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Body is a 4-byte chatSize followed by that many bytes of chatData.
/// </summary>
public class P_CO_CHAT : PACKET_BASE
{
	public int chatSize;
	public byte[] chatData;
	
	//### CONSTRUCTOR
	public P_CO_CHAT()
	{
		type  = (int)Packet_CO.PACKET_CO.CO_CHAT;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(chatSize), 0, 4);
		// Null chatData, a negative chatSize, or a chatSize larger than chatData.Length makes
		// MemoryStream.Write throw.
		memStream.Write(chatData, 0, chatSize);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
public class P_CO_EMOTICON : PACKET_BASE
{
	/// <summary>
	/// Body is this single 4-byte int.
	/// </summary>
	public int emoticon;
	
	//### CONSTRUCTOR
	public P_CO_EMOTICON()
	{
		type  = (int)Packet_CO.PACKET_CO.CO_EMOTICON;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(emoticon), 0, 4);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Header-only request; the enum entry marks it as the room-info request for a reconnecting user.
/// </summary>
public class P_CO_INGAME_ROOM_INFO : PACKET_BASE
{
	//### CONSTRUCTOR
	public P_CO_INGAME_ROOM_INFO()
	{
		type = (int)Packet_CO.PACKET_CO.CO_INGAME_ROOM_INFO;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Header-only request; size equals the header length.
/// </summary>
public class P_CO_INGAME_CONTINUE_DATA : PACKET_BASE
{
	//### CONSTRUCTOR
	public P_CO_INGAME_CONTINUE_DATA()
	{
		type = (int)Packet_CO.PACKET_CO.CO_INGAME_CONTINUE_DATA;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Body is the 4-byte seq value alone.
/// </summary>
public class P_CO_INGAME_DATA : PACKET_BASE
{
	public int seq;

	//### CONSTRUCTOR
	public P_CO_INGAME_DATA()
	{
		type = (int)Packet_CO.PACKET_CO.CO_INGAME_DATA;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(seq), 0, 4);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
