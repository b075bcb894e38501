/*
 * Defines client-to-game packets that turn their fields into bytes. Each Encoding writes the base
 * part and then appends its fields in declaration order, using BitConverter in the platform's byte
 * order. It then sets size to the length of the whole stream, encodes the base part again and
 * writes it back at offset 0, so the front of the buffer is produced after size holds the final
 * length. The rewrite only replaces the leading bytes, so the second base encoding must be the
 * same length as the first or it would overwrite payload. The few Decoding overrides read fields
 * back in the same order, starting at the offset the base part returns, and return the offset just
 * past the last field.
 */
using System.IO;
using System;
using UnityEngine;

/// <summary>
/// Sends one emoticon choice as a single four-byte integer after the base part.
/// </summary>
public class P_CG_EMOTICON : PACKET_BASE
{
    public P_CG_EMOTICON()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EMOTICON;
    }

    /// <summary>
    /// Defaults to 0 and is written as it stands; nothing here limits its range.
    /// </summary>
    public int _emotionType = 0;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        // BitConverter.GetBytes on an int returns four bytes, so the whole value is written; with
        // a base part of H bytes, size becomes H + 4.
        oStream.Write(BitConverter.GetBytes(_emotionType), 0, sizeof(int));
        
        // Size is taken only after every field is in the stream, so it counts the base part plus
        // the payload.
        size = (int)oStream.Length;
        dataByte = base.Encoding();

        // Seek is needed because the position sits at the end after the payload writes; without it
        // the fresh base bytes would be appended instead of replacing the first ones.
        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        // ToArray copies the whole stream whatever the current position is, and the position now
        // sits just after the rewritten base part.
        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Carries a team flag and a fixed-size raw chat buffer.
/// </summary>
public class P_CG_INGAME_CHAT : PACKET_BASE
{
    public P_CG_INGAME_CHAT()
    {
        type = (int)Packet_CG.PACKET_CG.CG_INGAME_CHAT;
        // The buffer is 129 bytes by default, but Encoding writes chat.Length bytes, so assigning
        // a different array changes the packet length, and a null chat makes Encoding throw.
        chat = new byte[129];
    }

    public bool isSameTeam = false;
    public byte[] chat;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        // BitConverter writes a bool as one byte; with the default buffer and a base part of H
        // bytes, size is H + 1 + 129 = H + 130.
        oStream.Write(BitConverter.GetBytes(isSameTeam), 0, sizeof(bool));
        // The caller must already have placed the text bytes in chat; any unused trailing bytes
        // are sent exactly as they sit in the array.
        oStream.Write(chat, 0, chat.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends a game cycle number and an on/off flag, four bytes then one, for a payload of 5 bytes.
/// </summary>
public class P_CG_AUTO_PLAY : PACKET_BASE
{
    public P_CG_AUTO_PLAY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_AUTO_PLAY;
    }

    public int _gameCycle;
    public bool _on;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(_gameCycle), 0, sizeof(int));
        // The flag follows the int, so a reader must take 4 bytes and then 1, in that order.
        oStream.Write(BitConverter.GetBytes(_on), 0, sizeof(bool));
        
        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);
     
        byte[] finalData = oStream.ToArray(); 

        return finalData;
    }
}

/// <summary>
/// The payload is a single byte holding _isPause, so size is the base length plus 1.
/// </summary>
public class P_CG_APPLICATION_PAUSE : PACKET_BASE
{
    public P_CG_APPLICATION_PAUSE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_APPLICATION_PAUSE;
    }

    public bool _isPause;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(_isPause), 0, sizeof(bool));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends _block_group as one four-byte integer.
/// </summary>
public class P_CG_SELECT_REGION : PACKET_BASE
{
    public P_CG_SELECT_REGION()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_REGION;
    }

    public int _block_group;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(_block_group), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Uses the same four-byte layout as P_CG_SELECT_REGION; only the type value set in the constructor
/// differs.
/// </summary>
public class P_CG_SELECT_TELEPORT_CITY : PACKET_BASE
{
    public P_CG_SELECT_TELEPORT_CITY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_TELEPORT_CITY;
    }

    public int _blockID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(_blockID), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Wraps a USER_AUTOPLAY_OPTION and appends whatever bytes its Encoding returns after the base
/// part.
/// </summary>
public class P_CG_AUTOPLAY_OPTION : PACKET_BASE
{
    public P_CG_AUTOPLAY_OPTION()
    {
        type = (int)Packet_CG.PACKET_CG.CG_AUTOPLAY_OPTION;
        // The option is created here, so Encoding meets a null option only if a caller replaces it
        // with null.
        option = new USER_AUTOPLAY_OPTION();
    }

    public USER_AUTOPLAY_OPTION option;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);

        // The nested encoding is written whole, so size grows by item1.Length, and the nested type
        // decides its own layout.
        byte[] item1 = option.Encoding();
        oStream.Write(item1, 0, item1.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends a four-byte _blockID, the same layout as the other single-int selection packets.
/// </summary>
public class P_CG_SELECT_CHARM_BLOCK : PACKET_BASE
{
    public P_CG_SELECT_CHARM_BLOCK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_CHARM_BLOCK;
    }

    public int _blockID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(_blockID), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends a charm ID and then a block ID, eight payload bytes in that fixed order.
/// </summary>
public class P_CG_ACTIVE_CHARM : PACKET_BASE
{
    public P_CG_ACTIVE_CHARM()
    {
        type = (int)Packet_CG.PACKET_CG.CG_ACTIVE_CHARM;
    }

    public int _charmID;
    public int _blockID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        // Order matters: _charmID fills the first four payload bytes and _blockID the next four,
        // so swapping these two writes swaps the fields for the reader.
        oStream.Write(BitConverter.GetBytes(_charmID), 0, sizeof(int));
        oStream.Write(BitConverter.GetBytes(_blockID), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Has no payload, so its size equals the length of the base part alone and the type carries the
/// whole request.
/// </summary>
public class P_CG_REFRESH_SELECT_CHARM : PACKET_BASE
{
    public P_CG_REFRESH_SELECT_CHARM()
    {
        type = (int)Packet_CG.PACKET_CG.CG_REFRESH_SELECT_CHARM;
    }

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Another request with no payload, whose size is just the base length.
/// </summary>
public class P_CG_TODAY_MAP_INFO : PACKET_BASE
{
    public P_CG_TODAY_MAP_INFO()
    {
        type = (int)Packet_CG.PACKET_CG.CG_TODAY_MAP_INFO;
    }

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends a map ID followed by a nested USER_TEST_EQUIP_INFO, and can also read the same layout
/// back.
/// </summary>
public class P_CG_TESTMODE_MATCH : PACKET_BASE
{
    public P_CG_TESTMODE_MATCH()
    {
        type = (int)Packet_CG.PACKET_CG.CG_TESTMODE_MATCH;
    }

    public int mapID;
    /// <summary>
    /// The constructor does not create testEquipInfo, so it must be assigned before Encoding or
    /// Decoding is called, or the call throws a NullReferenceException.
    /// </summary>
    public USER_TEST_EQUIP_INFO testEquipInfo;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(mapID), 0, sizeof(int));

        // The nested bytes follow mapID directly; with a base part of H bytes, they start at H +
        // 4.
        byte[] item0 = testEquipInfo.Encoding();
        oStream.Write(item0, 0, item0.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }

    /// <summary>
    /// Reads fields in the order Encoding writes them and returns the offset just past the nested
    /// info, so a caller can go on parsing from there.
    /// </summary>
    public override int Decoding( byte[] buffer, int startOffset )
    {
        // Fields start at the offset base.Decoding returns, not at startOffset, because the base
        // part comes first in the buffer.
        int returnOffset = base.Decoding( buffer, startOffset );


        // For example, startOffset 0 and a base part of H bytes put mapID at bytes H to H + 3 and
        // move returnOffset to H + 4.
        mapID       = System.BitConverter.ToInt32( buffer, returnOffset ); returnOffset += sizeof(System.Int32);

        // The nested Decoding takes the running offset and hands back the next one, which chains
        // the reads.
        returnOffset = testEquipInfo.Decoding(buffer, returnOffset);

        return returnOffset;
    }      
}

/// <summary>
/// Sends a tarot ID, a target block and a target player, 4 + 4 + 8 = 16 payload bytes.
/// </summary>
public class P_CG_SELECT_TAROT : PACKET_BASE
{
    public P_CG_SELECT_TAROT()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_TAROT;
    }

    public int tarotID;
    public int targetBlockID;
    public Int64 targetPlayerID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(tarotID), 0, sizeof(int));
        oStream.Write(BitConverter.GetBytes(targetBlockID), 0, sizeof(int));
        // targetPlayerID is an Int64, so eight bytes are written; with a base part of H bytes,
        // size ends at H + 16.
        oStream.Write(BitConverter.GetBytes(targetPlayerID), 0, sizeof(Int64));
        
        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends a single four-byte blockID.
/// </summary>
public class P_CG_SELECT_BLOCK : PACKET_BASE
{
    public P_CG_SELECT_BLOCK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_BLOCK;
    }

    public int blockID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(blockID), 0, sizeof(int));
        
        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends selectIndex as given, as four bytes.
/// </summary>
public class P_CG_SELECT_HIDDEN : PACKET_BASE
{
    public P_CG_SELECT_HIDDEN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_HIDDEN;
    }

    public int selectIndex;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(selectIndex), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Same layout as P_CG_SELECT_HIDDEN, one four-byte selectIndex, and the two are told apart by
/// type.
/// </summary>
public class P_CG_SELECT_QUEST : PACKET_BASE
{
    public P_CG_SELECT_QUEST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_QUEST;
    }

    public int selectIndex;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(selectIndex), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Mirrors the P_CG_SELECT_TAROT layout: a four-byte quest ID, a four-byte block ID and an
/// eight-byte player ID, 16 payload bytes.
/// </summary>
public class P_CG_USE_QUEST : PACKET_BASE
{
    public P_CG_USE_QUEST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_QUEST;
    }

    public int questId;
    public int targetBlockID;
    public Int64 targetPlayerID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(questId), 0, sizeof(int));
        oStream.Write(BitConverter.GetBytes(targetBlockID), 0, sizeof(int));
        oStream.Write(BitConverter.GetBytes(targetPlayerID), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends one four-byte slotId.
/// </summary>
public class P_CG_CHANGE_DICE : PACKET_BASE
{
    public P_CG_CHANGE_DICE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_CHANGE_DICE;
    }

    public int slotId;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(slotId), 0, sizeof(int));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends one blockID; sizeof(Int32) equals sizeof(int), so the four bytes match the other int
/// packets.
/// </summary>
public class P_CG_SELECT_COLORFUL_BLOCK : PACKET_BASE
{
    public P_CG_SELECT_COLORFUL_BLOCK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_COLORFUL_BLOCK;
    }

    public int blockID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(blockID), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// selectOption is an int written as four bytes, and no value range is enforced here.
/// </summary>
public class P_CG_SELECT_COLORFUL_BLOCK_ONOFF : PACKET_BASE
{
    public P_CG_SELECT_COLORFUL_BLOCK_ONOFF()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_COLORFUL_BLOCK_ONOFF;
    }

    public int selectOption;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(selectOption), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends lastMissionSeq, an eight-byte value, as the only payload.
/// </summary>
public class P_CG_USER_GUILD_MISSION_LIST : PACKET_BASE
{
    public P_CG_USER_GUILD_MISSION_LIST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USER_GUILD_MISSION_LIST;
    }
    public Int64 lastMissionSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(lastMissionSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Encodes and decodes a single four-byte storyID.
/// </summary>
public class P_CG_STORYMODE_MATCH : PACKET_BASE
{
    public P_CG_STORYMODE_MATCH()
    {
        type = (int)Packet_CG.PACKET_CG.CG_STORYMODE_MATCH;
    }

    public int storyID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(storyID), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }

    /// <summary>
    /// Reads storyID at the offset after the base part and returns that offset plus 4; with a base
    /// part of H bytes starting at 0, it returns H + 4.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int returnOffset = base.Decoding(buffer, startOffset);

        storyID = System.BitConverter.ToInt32(buffer, returnOffset);
        returnOffset += sizeof(System.Int32);

        return returnOffset;
    }
}

/// <summary>
/// Encodes and decodes one eight-byte lastSeq.
/// </summary>
public class P_CG_STORYMODE_LIST : PACKET_BASE
{
    public P_CG_STORYMODE_LIST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_STORYMODE_LIST;
    }

    public Int64 lastSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(lastSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int returnOffset = base.Decoding(buffer, startOffset);

        // ToInt64 needs eight bytes from returnOffset, and BitConverter throws if the buffer holds
        // fewer.
        lastSeq = System.BitConverter.ToInt64(buffer, returnOffset);
        returnOffset += sizeof(System.Int64);

        return returnOffset;
    }
}

/// <summary>
/// Sends lastID as a four-byte Int32.
/// </summary>
public class P_CG_USER_POPUPSTORE_LIST : PACKET_BASE
{
    public P_CG_USER_POPUPSTORE_LIST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USER_POPUPSTORE_LIST;
    }
    
    public Int32 lastID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(lastID), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends popupstoreID as four bytes.
/// </summary>
public class P_CG_USER_ENABLE_POPUPSTORE : PACKET_BASE
{
    public P_CG_USER_ENABLE_POPUPSTORE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USER_ENABLE_POPUPSTORE;
    }

    public Int32 popupstoreID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(popupstoreID), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Same layout as P_CG_USER_ENABLE_POPUPSTORE; only the type differs.
/// </summary>
public class P_CG_USER_DISABLE_POPUPSTORE : PACKET_BASE
{
    public P_CG_USER_DISABLE_POPUPSTORE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USER_DISABLE_POPUPSTORE;
    }

    public Int32 popupstoreID;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(popupstoreID), 0, sizeof(Int32));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends one eight-byte userItemSeq.
/// </summary>
public class P_CG_UPDATE_MERCENARY_USER_INFO : PACKET_BASE
{
    public P_CG_UPDATE_MERCENARY_USER_INFO()
    {
        type = (int)Packet_CG.PACKET_CG.CG_UPDATE_MERCENARY_USER_INFO;
    }

    public Int64 userItemSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(userItemSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends an account sequence, then a count, then that many four-byte title IDs.
/// </summary>
public class P_CG_UPDATE_TITLE_INFO : PACKET_BASE
{
    public P_CG_UPDATE_TITLE_INFO()
    {
        type = (int)Packet_CG.PACKET_CG.CG_UPDATE_TITLE_INFO;
    }

    public Int64 accountSeq;
    /// <summary>
    /// titleCount, not titleIDList.Length, controls how many IDs are written, so the two must
    /// agree.
    /// </summary>
    public int titleCount;
    public Int32[] titleIDList;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(accountSeq), 0, sizeof(Int64));
        oStream.Write(BitConverter.GetBytes(titleCount), 0, sizeof(Int32));
        // The loop reads entries 0 to titleCount - 1. An array shorter than that throws
        // IndexOutOfRangeException, extra entries are ignored, and a count of 0 sends no IDs and
        // never touches the list. For example, titleCount 3 gives a payload of 8 + 4 + 3 × 4 = 24
        // bytes.
        for ( int i = 0; i < titleCount; ++i )
        {
            oStream.Write(BitConverter.GetBytes(titleIDList[i]), 0, sizeof(Int32));
        }

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends an account sequence followed by a nested DEVICE_ENVIRONMENT.
/// </summary>
public class P_CG_LOG_OTHER_LOGIN : PACKET_BASE
{
    public P_CG_LOG_OTHER_LOGIN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_LOG_OTHER_LOGIN;
        // env is created here, so Encoding can append it unless a caller replaces it with null.
        env = new DEVICE_ENVIRONMENT();
    }

    public Int64 accountSeq;
    public DEVICE_ENVIRONMENT env;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(accountSeq), 0, sizeof(Int64));

        // The environment bytes follow the eight-byte accountSeq, and their length is whatever
        // env.Encoding returns.
        byte[] item1 = env.Encoding();
        oStream.Write(item1, 0, item1.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}


/// <summary>
/// Sends a nation value and an account sequence, 4 + 8 = 12 payload bytes.
/// </summary>
public class P_CG_INTERLEAGUE_NATION_SELECT : PACKET_BASE
{
    public P_CG_INTERLEAGUE_NATION_SELECT()
    {
        type = (int)Packet_CG.PACKET_CG.CG_INTERLEAGUE_NATION_SELECT;

        // nation starts at -1, so a packet sent without setting it carries -1 rather than 0.
        nation = -1;
    }

    public int nation;
    public Int64 accountSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(nation), 0, sizeof(Int32));
        oStream.Write(BitConverter.GetBytes(accountSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Same fields, default value and 12-byte layout as P_CG_INTERLEAGUE_NATION_SELECT; only the type
/// differs.
/// </summary>
public class P_CG_INTERLEAGUE_NATION_CHANGE : PACKET_BASE
{
    public P_CG_INTERLEAGUE_NATION_CHANGE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_INTERLEAGUE_NATION_CHANGE;

        nation = -1;
    }

    public int nation;
    public Int64 accountSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(nation), 0, sizeof(Int32));
        oStream.Write(BitConverter.GetBytes(accountSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends an item sequence, a flag and a fixed block of twenty eight-byte sequences.
/// </summary>
public class P_CG_TRANSCEND_GOODS : PACKET_BASE
{
    public P_CG_TRANSCEND_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_TRANSCEND_GOODS;
        // The array is sized 20 to match the fixed loop in Encoding; unused entries stay 0 and are
        // still sent.
        seq_list = new Int64[20];
    }
    public Int64 userItemSeq;
    public bool advanceEnchant;
    public Int64[] seq_list;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(userItemSeq), 0, sizeof(Int64));
        oStream.Write(BitConverter.GetBytes(advanceEnchant), 0, sizeof(bool));
        // Exactly 20 entries are written whatever seq_list holds, so a shorter array throws and
        // extra entries are dropped; the payload is 8 + 1 + 20 × 8 = 169 bytes.
        for( int i = 0; i < 20; i++ )
        {
            oStream.Write(BitConverter.GetBytes(seq_list[i]), 0, sizeof(Int64));
        }

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends one eight-byte userItemSeq.
/// </summary>
public class P_CG_TRANSCEND_ABILITY_CHANGE_GOODS : PACKET_BASE
{
    public P_CG_TRANSCEND_ABILITY_CHANGE_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_TRANSCEND_ABILITY_CHANGE_GOODS;
    }

    public Int64 userItemSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(userItemSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// Sends one eight-byte missionSeq.
/// </summary>
public class P_CG_LIBERATION_GUILD_SKIN : PACKET_BASE
{
    public P_CG_LIBERATION_GUILD_SKIN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_LIBERATION_GUILD_SKIN;
    }
    public Int64 missionSeq;

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);
        oStream.Write(BitConverter.GetBytes(missionSeq), 0, sizeof(Int64));

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}

/// <summary>
/// A request with no payload, so size equals the base length.
/// </summary>
public class P_CG_UPDATE_WALLET_INFO : PACKET_BASE
{
    public P_CG_UPDATE_WALLET_INFO()
    {
        type = (int)Packet_CG.PACKET_CG.CG_UPDATE_WALLET_INFO;
    }

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}
