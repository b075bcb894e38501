/*
 * Turns outgoing chat-side requests into bytes: normal and guild login, room join and leave, room
 * and guild chat, megaphone, and a user-info-changed notice. Each constructor sets the packet type
 * from Packet_CH.PACKET_CH, and callers fill the public fields before calling Encoding. Encoding
 * writes the base header, then appends the fields in a fixed order with BitConverter, which uses
 * the machine's byte order. It then stores the total stream length in size, encodes the header
 * again and writes it over the start of the stream. That in-place rewrite only works if
 * base.Encoding returns the same number of bytes both times.
 */
using UnityEngine;
using System;
using System.IO;

//------------------------------------------------------------------------------------------------
// CHAT SERVER <=> HALL SERVER
//------------------------------------------------------------------------------------------------


// CH_LOGIN
public class P_CH_LOGIN : PACKET_BASE
{
	/// <summary>
	/// Login body is a fixed 1204 bytes after the header: two 4-byte versions, 8-byte accountSeq,
	/// 4-byte checkSum, 1024 authdata bytes and 20 eight-byte entries.
	/// </summary>
	public int version_CH;
	public int version_HC;
	public long accountSeq;
    public int checkSum;
    /// <summary>
    /// Encoding writes the whole array whatever it holds, so assigning an array of another length
    /// changes the packet length.
    /// </summary>
    public byte[] authdata = new byte[1024];
    /// <summary>
    /// Encoding reads exactly 20 entries, so an assigned array shorter than 20 throws
    /// IndexOutOfRangeException, and entries past index 19 are never sent.
    /// </summary>
    public long[] chatBlockAccountSeqs = new long[20];

	//### CONSTRUCTOR
	public P_CH_LOGIN()
	{
		type      = (int)Packet_CH.PACKET_CH.CH_LOGIN;
		version_CH = Packet_CH.PACKET_VERSION_CH;
		// These are set only in the constructor, so each new instance carries them unless the
		// caller overwrites the public fields before encoding.
		version_HC = 11;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(version_CH), 0, 4);
		memStream.Write(BitConverter.GetBytes(version_HC), 0, 4);
		memStream.Write(BitConverter.GetBytes(accountSeq), 0, 8);
		memStream.Write(BitConverter.GetBytes(checkSum), 0, 4);
		memStream.Write(authdata, 0, authdata.Length);
		for (int i = 0; i < 20; i++)
		{
			memStream.Write(BitConverter.GetBytes(chatBlockAccountSeqs[i]), 0, 8);
		}
		// size counts header plus body, so for this packet it is the header length plus 1204.
		size = (int)memStream.Length;
		// The header is encoded again so that it holds the new size; the first copy was written
		// before the length was known.
		header = base.Encoding();
		// Rewinding to 0 makes the second write replace the first header rather than append after
		// the body.
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}

//------------------------------------------------------------------------------------------------
// COMMON
//------------------------------------------------------------------------------------------------
public class P_CH_JOIN_ROOM : PACKET_BASE
{
	/// <summary>
	/// Body is just this 8-byte value, which stays 0 unless the caller sets it.
	/// </summary>
	public long roomID;

	//### CONSTRUCTOR
	public P_CH_JOIN_ROOM()
	{
		type	= (int)Packet_CH.PACKET_CH.CH_JOIN_ROOM;
		roomID	= 0;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(roomID), 0, 8);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}

/// <summary>
/// Same 8-byte layout as P_CH_JOIN_ROOM; only the type differs.
/// </summary>
public class P_CH_LEAVE_ROOM : PACKET_BASE
{
	public long roomID;

	//### CONSTRUCTOR
	public P_CH_LEAVE_ROOM()
	{
		type	= (int)Packet_CH.PACKET_CH.CH_LEAVE_ROOM;
		roomID	= 0;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(roomID), 0, 8);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Body is chatSize (4 bytes), guildSeq (8 bytes), then chatSize bytes of chatData; for example,
/// chatSize 30 gives a 42-byte body.
/// </summary>
public class P_CH_CHAT : PACKET_BASE
{
	public int chatSize;
	public long guildSeq;
	public byte[] chatData;

	//### CONSTRUCTOR
	public P_CH_CHAT()
	{
		type  = (int)Packet_CH.PACKET_CH.CH_CHAT;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(chatSize), 0, 4);
		memStream.Write(BitConverter.GetBytes(guildSeq), 0, 8);
		// Only the first chatSize bytes are sent. A null chatData, a negative chatSize, or a
		// chatSize larger than chatData.Length makes MemoryStream.Write throw.
		memStream.Write(chatData, 0, chatSize);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Same as P_CH_CHAT without guildSeq, so the body is 4 + chatSize bytes and the same chatSize
/// limits apply.
/// </summary>
public class P_CH_USER_MEGAPHONE : PACKET_BASE
{
	public int chatSize;
	public byte[] chatData;

	//### CONSTRUCTOR
	public P_CH_USER_MEGAPHONE()
	{
		type  = (int)Packet_CH.PACKET_CH.CH_USER_MEGAPHONE;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(chatSize), 0, 4);
		memStream.Write(chatData, 0, chatSize);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}

//------------------------------------------------------------------------------------------------
// GUILD
//------------------------------------------------------------------------------------------------

public class P_CH_GUILD_LOGIN : PACKET_BASE
{
	/// <summary>
	/// Same layout as P_CH_LOGIN, with guildSeq inserted after accountSeq, giving a 1212-byte body.
	/// </summary>
	public int version_CH;
	public int version_HC;
	public long accountSeq;
	public long guildSeq;
    public int checkSum;
    public byte[] authdata = new byte[1024];
    public long[] chatBlockAccountSeqs = new long[20];

	//### CONSTRUCTOR
	public P_CH_GUILD_LOGIN()
	{
		type        = (int)Packet_CH.PACKET_CH.CH_GUILD_LOGIN;
		version_CH = Packet_CH.PACKET_VERSION_CH;
		version_HC = 11;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(version_CH), 0, 4);
		memStream.Write(BitConverter.GetBytes(version_HC), 0, 4);
		memStream.Write(BitConverter.GetBytes(accountSeq), 0, 8);
		memStream.Write(BitConverter.GetBytes(guildSeq), 0, 8);
		memStream.Write(BitConverter.GetBytes(checkSum), 0, 4);
		memStream.Write(authdata, 0, authdata.Length);
		// This uses the same fixed count of 20 as P_CH_LOGIN, so the array must hold at least 20
		// entries.
		for (int i = 0; i < 20; i++)
		{
			memStream.Write(BitConverter.GetBytes(chatBlockAccountSeqs[i]), 0, 8);
		}
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// guildSeq is written before chatSize here, the opposite of P_CH_CHAT, so a reader must parse the
/// two packets in different orders.
/// </summary>
public class P_CH_GUILD_CHAT : PACKET_BASE
{
	public long guildSeq;
	public int chatSize;
	public byte[] chatData;

	//### CONSTRUCTOR
	public P_CH_GUILD_CHAT()
	{
		type  = (int)Packet_CH.PACKET_CH.CH_GUILD_CHAT;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(guildSeq), 0, 8);
		memStream.Write(BitConverter.GetBytes(chatSize), 0, 4);
		memStream.Write(chatData, 0, chatSize);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Guild variant with the same 8-byte roomID body as P_CH_JOIN_ROOM.
/// </summary>
public class P_CH_GUILD_JOIN_ROOM : PACKET_BASE
{
	public long roomID;

	//### CONSTRUCTOR
	public P_CH_GUILD_JOIN_ROOM()
	{
		type	= (int)Packet_CH.PACKET_CH.CH_GUILD_JOIN_ROOM;
		roomID	= 0;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(roomID), 0, 8);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Guild variant with the same 8-byte roomID body as P_CH_LEAVE_ROOM.
/// </summary>
public class P_CH_GUILD_LEAVE_ROOM : PACKET_BASE
{
	public long roomID;

	//### CONSTRUCTOR
	public P_CH_GUILD_LEAVE_ROOM()
	{
		type	= (int)Packet_CH.PACKET_CH.CH_GUILD_LEAVE_ROOM;
		roomID	= 0;
	}
	public override byte[] Encoding()
	{
		MemoryStream memStream = new MemoryStream();
		byte[] header = base.Encoding();
		memStream.Write(header, 0, header.Length);
		memStream.Write(BitConverter.GetBytes(roomID), 0, 8);
		size = (int)memStream.Length;
		header = base.Encoding();
		memStream.Seek(0, SeekOrigin.Begin);
		memStream.Write(header, 0, header.Length);
		return memStream.ToArray();
	}
}
/// <summary>
/// Carries no fields, so the encoded packet is only the header and size equals the header length.
/// </summary>
public class P_CH_USER_INFO_CHANGED : PACKET_BASE
{
	//### CONSTRUCTOR
	public P_CH_USER_INFO_CHANGED()
	{
		type  = (int)Packet_CH.PACKET_CH.CH_USER_INFO_CHANGED;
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
