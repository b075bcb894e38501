/*
 * Defines the request packets for user lookups, invitations, matchmaking, item and mail lists,
 * mail collection, nickname checks and purchases. Each class derives from PACKET_BASE and sets its
 * numeric type in the constructor. Its Encoding builds the bytes on a MemoryStream in a fixed
 * order: base.Encoding first writes the header to reserve space, then the payload fields are
 * written in host byte order via BitConverter. Next, size is set to the stream length, and the
 * header is encoded again and written over the first bytes. Some classes also have a Decoding that
 * reads the same layout back from a buffer and returns the offset just past the last field.
 */
using UnityEngine;
using System;
using System.Diagnostics;

using Debug = UnityEngine.Debug;
using System.IO;


#pragma warning disable 414

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_INFO
/// 10004
/// </summary>
public class P_CG_USER_INFO : PACKET_BASE
{
    /// <summary>
    /// Written as the whole payload, 8 bytes from BitConverter.GetBytes(long), directly after the
    /// header.
    /// </summary>
    public long guestAccID; //손님의 account Seq = characterUID

    /// <summary>
    /// Setting type here means every instance carries its packet number before Encoding is ever
    /// called.
    /// </summary>
    public P_CG_USER_INFO()
    {
        type = 10004;
    }

    /// <summary>
    /// Builds the packet in two passes over one stream: the first header only reserves bytes, the
    /// payload follows, and once the total length is known the header is encoded again over the
    /// start.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        // This first header is produced before size is known, so the size value it holds is never
        // sent; it is overwritten below.
        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // BitConverter uses the machine's byte order, so the payload is the raw 8 bytes of the
        // long with no length prefix or padding.
        stream.Write(BitConverter.GetBytes(guestAccID), 0, 8);

        // stream.Length covers the header as well as the payload, so size is the full packet
        // length, header plus 8 here. It must be assigned before the second base.Encoding call, or
        // the rewritten header would still carry the old size.
        size = (int)stream.Length;
        // The overwrite at position 0 only lines up because base.Encoding returns the same number
        // of bytes on both calls; a header of a different length would overlap the payload or
        // leave a gap.
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        // MemoryStream.ToArray copies the whole buffer regardless of the current position, so
        // seeking back to 0 does not cut off the payload.
        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_DETAIL_INFO
/// 10005
/// 친구 캐릭터 상세 정보
/// </summary>
public class P_CG_USER_DETAIL_INFO : PACKET_BASE
{
    /// <summary>
    /// Same 8-byte payload as P_CG_USER_INFO; only the type number in the header tells the two
    /// requests apart.
    /// </summary>
    public long guestAccID; //친구의 account Seq

    public P_CG_USER_DETAIL_INFO()
    {
        // 10005 is the value the summary above gives for this packet; it must differ from the
        // 10004 of P_CG_USER_INFO since the payloads are identical.
        type = 10005;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(guestAccID), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_INVITE_GUEST
/// 10006
/// 손님 초대하기. userItemSeq는 초대장.
/// </summary>
public class P_CG_INVITE_GUEST : PACKET_BASE
{
    /// <summary>
    /// The five fields below are packed back to back with no alignment padding, in the order
    /// Encoding writes them.
    /// </summary>
    public int pt;
    public int mapID;
    public long accountSeq;
    public int slot;
    /// <summary>
    /// Written last, as bytes 20 to 27 of the payload.
    /// </summary>
    public long userItemSeq_ticket;

    public P_CG_INVITE_GUEST()
    {
        type = 10006;
    }

    /// <summary>
    /// Payload layout: pt at 0, mapID at 4, accountSeq at 8, slot at 16, userItemSeq_ticket at 20,
    /// for 28 bytes in total; size ends up as the header length plus 28.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(pt), 0, 4);
        stream.Write(BitConverter.GetBytes(mapID), 0, 4);

        // accountSeq is 8 bytes wide but slot after it is 4, so the ticket starts at payload
        // offset 20, not on an 8-byte boundary.
        stream.Write(BitConverter.GetBytes(accountSeq), 0, 8);
        stream.Write(BitConverter.GetBytes(slot), 0, 4);

        stream.Write(BitConverter.GetBytes(userItemSeq_ticket), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_JOIN_HOST
/// 10007
/// 다른 호스트 게임에 가입하기
/// </summary>
public class P_CG_JOIN_HOST : PACKET_BASE
{
    public int pt;
    public int mapID;
    public int hostGS;
    public long hostID;
    public int slot;
    public long guildCoinSeq;
    public int guildLevel;
    /// <summary>
    /// Declared here but written last in Encoding, after both guild item arrays.
    /// </summary>
    public long userItemSeq_ticket;

    // 게임당 유료 아이템. 최대 4개.
    public int[] itemInfoID = new int[4];
    /// <summary>
    /// The loops in Encoding write exactly four entries from each of these arrays; an array shorter
    /// than four throws IndexOutOfRangeException and extra entries are ignored.
    /// </summary>
    public Int64[] userItemSeq_instance = new Int64[4];

    // 유저 길드 아이템 정보
    public int[] guildItemBuyID = new int[5];
    /// <summary>
    /// Same fixed-count rule with five entries each; replacing these arrays with shorter ones makes
    /// Encoding throw.
    /// </summary>
    public Int64[] guildItemUseSeq = new Int64[5];

    public P_CG_JOIN_HOST()
    {
        type = 10007;
    }

    /// <summary>
    /// The wire order differs from the declaration order: guildCoinSeq and guildLevel go after the
    /// item arrays, and the ticket goes at the end. The payload is 24 bytes of scalars, 16 + 32 for
    /// the item arrays, 12 for the guild coin and level, 20 + 40 for the guild arrays and 8 for the
    /// ticket, which is 152 bytes.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(pt), 0, 4);
        stream.Write(BitConverter.GetBytes(mapID), 0, 4);

        stream.Write(BitConverter.GetBytes(hostGS), 0, 4);
        stream.Write(BitConverter.GetBytes(hostID), 0, 8);

        stream.Write(BitConverter.GetBytes(slot), 0, 4);
        // All four item IDs go out before any instance seq, so the arrays are not interleaved: the
        // IDs take payload bytes 24 to 39 and the seqs take 40 to 71.
        for (int i = 0; i < 4; i++)
        {
            stream.Write(BitConverter.GetBytes(itemInfoID[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            stream.Write(BitConverter.GetBytes(userItemSeq_instance[i]), 0, 8);
        }

        stream.Write(BitConverter.GetBytes(guildCoinSeq), 0, 8);
        stream.Write(BitConverter.GetBytes(guildLevel), 0, 4);

        // Starts at payload offset 84, after guildCoinSeq (72 to 79) and guildLevel (80 to 83).
        for (int i = 0; i < 5; i++)
        {
            stream.Write(BitConverter.GetBytes(guildItemBuyID[i]), 0, 4);
        }
        for (int i = 0; i < 5; i++)
        {
            stream.Write(BitConverter.GetBytes(guildItemUseSeq[i]), 0, 8);
        }

        // The ticket is the final field, at payload offset 144.
        stream.Write(BitConverter.GetBytes(userItemSeq_ticket), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);

        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_LEAVE_MATCH
/// 10008
/// 게임방 쪽에 진입해서 기다리는 중을 취소.
/// 매치메이킹 요청 대기 중인 클라가 사용.
/// </summary>
public class P_CG_LEAVE_MATCH : PACKET_BASE
{
    public P_CG_LEAVE_MATCH()
    {
        type = 10008;
    }

    /// <summary>
    /// No payload: the stream holds only the header, so size equals the header length; the rewrite
    /// still runs so that length ends up in the header.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_AUTO_MATCH
/// 10009
/// 자동 게임. 편성에 들어와서 맵(방) 정보 추가해서
/// </summary>
public class P_CG_AUTO_MATCH : PACKET_BASE
{
    /// <summary>
    /// Encoding and Decoding both treat the fields below as a fixed 156-byte payload, so adding or
    /// reordering a field means changing both methods in step.
    /// </summary>
    public int playType;
    public int mapID;

    // 게임당 유료 아이템. 최대 4개.
    public int[] itemInfoID = new int[4];
    /// <summary>
    /// Encoding and Decoding index these arrays with fixed counts of 4 and 5 and Decoding fills
    /// them in place, so they must keep at least those lengths.
    /// </summary>
    public Int64[] userItemSeq_instance = new Int64[4];

    // 유저 길드 아이템 정보
    public long guildCoinSeq;
    public int guildLevel;
    public int[] guildItemBuyID = new int[5];
    public Int64[] guildItemUseSeq = new Int64[5];

    public Int64 userItemSeq_ticket;

    // 리듬 플레이맵 접근 체크
    public int dayMapState;

    // 클라에서 참여한 랭크 리그 그룹
    public int rankLadderGroup;
    /// <summary>
    /// Written and read right after rankLadderGroup, both as 4-byte ints.
    /// </summary>
    public int rankLadderGroupIndex;
    // 랭크/매칭 리그 둘 다 시즌별 그룹, 그룹별 인덱스가 있음
    // 클라에서 자신의 소속 그룹, 그룹 인덱스로 요청 보냄
    // 서버에서 필터링 후 결과 전송

    // 공성전. 편성 하는 시점에 보냄
    public int siege_office_id; // 0 이 아닐 시 공성전 직무 아님
    public int siege_season_id;

    public P_CG_AUTO_MATCH()
    {
        type = 10009;
    }
        
    /// <summary>
    /// Payload offsets: playType 0, mapID 4, itemInfoID 8 to 23, userItemSeq_instance 24 to 55,
    /// guildCoinSeq 56, guildLevel 64, guildItemBuyID 68 to 87, guildItemUseSeq 88 to 127, ticket
    /// 128, then the five ints at 136, 140, 144, 148 and 152. The total is 156 bytes.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(playType), 0, 4);
        stream.Write(BitConverter.GetBytes(mapID), 0, 4);

        for (int i = 0; i < 4; i++)
        {
            stream.Write(BitConverter.GetBytes(itemInfoID[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            stream.Write(BitConverter.GetBytes(userItemSeq_instance[i]), 0, 8);
        }

        stream.Write(BitConverter.GetBytes(guildCoinSeq), 0, 8);
        stream.Write(BitConverter.GetBytes(guildLevel), 0, 4);

        for (int i = 0; i < 5; i++)
        {
            stream.Write(BitConverter.GetBytes(guildItemBuyID[i]), 0, 4);
        }
        for (int i = 0; i < 5; i++)
        {
            stream.Write(BitConverter.GetBytes(guildItemUseSeq[i]), 0, 8);
        }
        
        // The order of these trailing fields is exactly the order Decoding reads them; swapping
        // two here without swapping them there would silently mix up their values.
        stream.Write(BitConverter.GetBytes(userItemSeq_ticket), 0, 8);
        stream.Write(BitConverter.GetBytes(dayMapState), 0, 4);
        stream.Write(BitConverter.GetBytes(rankLadderGroup), 0, 4);
        stream.Write(BitConverter.GetBytes(rankLadderGroupIndex), 0, 4);
        stream.Write(BitConverter.GetBytes(siege_office_id), 0, 4);
        stream.Write(BitConverter.GetBytes(siege_season_id), 0, 4);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// Mirrors Encoding field by field, advancing offset by each field's width, and returns the
    /// offset 156 bytes past where the payload starts so a caller can continue parsing after it. A
    /// buffer too short for the layout makes BitConverter throw rather than return partial data.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        // Every read below is relative to the offset base.Decoding returns, where the payload
        // begins, not to startOffset.
        int offset = base.Decoding(buffer, startOffset);
        this.playType = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        this.mapID = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // Values are written into the existing arrays instead of new ones, so arrays replaced with
        // shorter ones would make this loop throw.
        for (int i = 0; i < 4; i++)
        {
            itemInfoID[i] = BitConverter.ToInt32(buffer, offset);
            offset += 4;
        }
        for (int i = 0; i < 4; i++)
        {
            userItemSeq_instance[i] = BitConverter.ToInt64(buffer, offset);
            offset += 8;
        }
        // guildCoinSeq is read at payload offset 56, directly after the last of the four instance
        // seqs.
        guildCoinSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        guildLevel = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        // The guild item arrays come next, then the fields written after them in Encoding, read in
        // the same order.
        for (int i = 0; i < 5; i++)
        {
            guildItemBuyID[i] = BitConverter.ToInt32(buffer, offset);
            offset += 4;
        }
        for (int i = 0; i < 5; i++)
        {
            guildItemUseSeq[i] = BitConverter.ToInt64(buffer, offset);
            offset += 8;
        }
        userItemSeq_ticket = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        dayMapState = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        rankLadderGroup = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        rankLadderGroupIndex = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        siege_office_id = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        siege_season_id = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        

        // The returned offset equals the value from base.Decoding plus 156.
        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_SINGLE_MATCH
/// 10010
/// 튜토리얼, 솔로 플레이 시 사용
/// </summary>
public class P_CG_SINGLE_MATCH : PACKET_BASE
{
    public int playType;
    public int mapID;
    /// <summary>
    /// Both entries start at -1 rather than the default 0, so a slot the caller never fills is sent
    /// as -1.
    /// </summary>
    public int[] npcIdx = new int[2];
    public P_CG_SINGLE_MATCH()
    {
        type = 10010;
        // Runs after the field initializer has created the two-element array, so the loop
        // overwrites the zeros with -1.
        for(int i = 0; i < 2; ++i)
        {
            npcIdx[i] = -1;
        }
    }

    /// <summary>
    /// Payload is playType, mapID and the two npcIdx values, four ints for 16 bytes; the loop
    /// writes exactly two entries, so npcIdx needs at least two.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(this.playType), 0, 4);
        stream.Write(BitConverter.GetBytes(this.mapID), 0, 4);
        for (int i = 0; i < 2; ++i)
        {
            stream.Write(BitConverter.GetBytes(this.npcIdx[i]), 0, 4);
        }


        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// Reads the same 16 bytes in the same order and returns the offset 16 past the payload start;
    /// both npcIdx entries are overwritten, so the -1 defaults do not survive decoding.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);
        this.playType = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        this.mapID = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        for (int i = 0; i < 2; ++i)
        {
            this.npcIdx[i] = BitConverter.ToInt32(buffer, offset);
            offset += 4;
        }

        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_EXIT_PLAY
/// 10011
/// 게임 종료: result창에서 나가는 버튼 누른 시점, 게임 성공/실패와 관련 없음.
/// </summary>
public class P_CG_EXIT_PLAY : PACKET_BASE
{
    /// <summary>
    /// Sent as a single byte, the only payload of this packet.
    /// </summary>
    public bool useRankShield;

    public P_CG_EXIT_PLAY()
    {
        type = 10011;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // BitConverter.GetBytes(bool) returns a one-byte array, 1 for true and 0 for false, so the
        // payload is exactly 1 byte and size is the header length plus 1.
        stream.Write(BitConverter.GetBytes(useRankShield), 0, 1);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        // ToBoolean yields true for any non-zero byte, not only 1, so the decoded value does not
        // depend on which non-zero value was sent.
        this.useRankShield = BitConverter.ToBoolean(buffer, offset);
        offset += 1;

        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_MALL_INFO_LIST
/// 10012
/// 가챠 캡슐 목록. 내가 가진 가챠 캡슐 정보. 내가 10번 마지막으로 확인한 시점 이후 목록을 요청한다. 클라가 반복 사용.
/// </summary>
public class P_CG_USER_MALL_INFO_LIST : PACKET_BASE
{
    /// <summary>
    /// The only payload field, 8 bytes; Encoding and Decoding agree on that single value and
    /// nothing else.
    /// </summary>
    public long lastSeq;

    public P_CG_USER_MALL_INFO_LIST()
    {
        type = 10012;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// Reads lastSeq from the first 8 payload bytes and returns the offset just past them.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_MAIL_LIST
/// 10013
/// 메일함 목록. 내 메일함 정보. 내가 마지막으로 확인한 시점 이후 목록을 요청한다. 클라가 반복 사용.
/// </summary>
public class P_CG_USER_MAIL_LIST : PACKET_BASE
{
    /// <summary>
    /// Same single 8-byte layout as P_CG_USER_MALL_INFO_LIST; only the type number 10013 differs.
    /// </summary>
    public long lastSeq;

    public P_CG_USER_MAIL_LIST()
    {
        type = 10013;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// The returned offset is the payload start plus 8, the whole payload of this packet.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_SPOINT_LIST
/// 10014
/// 스페셜 포인트 목록. 클라가 반복 사용.
/// </summary>
public class P_CG_USER_SPOINT_LIST : PACKET_BASE
{
    /// <summary>
    /// Another single-long payload; Decoding reads it back from the same position that Encoding
    /// writes it.
    /// </summary>
    public long lastSeq;
    
    public P_CG_USER_SPOINT_LIST()
    {
        type = 10014;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_CHARACTER_LIST
/// 10015
/// 캐릭터 변신 목록 정보. 클라가 반복 사용. 
/// </summary>
public class P_CG_USER_ITEM_CHARACTER_LIST : PACKET_BASE
{
    /// <summary>
    /// Int64 and long are the same type, so this payload matches the other 8-byte list requests
    /// byte for byte.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_CHARACTER_LIST()
    {
        type = 10015;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// Decoding reads exactly one Int64 and returns the offset past it, so any bytes after it are
    /// left for the caller.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_HIDDEN_CARD_LIST
/// 10016
/// 히든 아이템 목록 정보
/// </summary>
public class P_CG_USER_ITEM_HIDDEN_CARD_LIST : PACKET_BASE
{
    /// <summary>
    /// Single 8-byte payload; only the type number 10016 distinguishes it from the neighbouring
    /// list packets.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_HIDDEN_CARD_LIST()
    {
        type = 10016;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_DICE_LIST
/// 10017
/// 주사위 목록
/// </summary>
public class P_CG_USER_ITEM_DICE_LIST : PACKET_BASE
{
    /// <summary>
    /// Single 8-byte payload like the other list requests; the header type 10017 alone marks it as
    /// the dice list.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_DICE_LIST()
    {
        type = 10017;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_SKILLCARD_LIST
/// 10018
/// 스킬카드 목록 정보
/// </summary>
public class P_CG_USER_ITEM_SKILLCARD_LIST : PACKET_BASE
{
    /// <summary>
    /// Same one-field layout as the other list requests, tagged with type 10018.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_SKILLCARD_LIST()
    {
        type = 10018;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_OTHER_LIST
/// 10019
/// 기타 아이템 목록 정보
/// </summary>
public class P_CG_USER_ITEM_OTHER_LIST : PACKET_BASE
{
    /// <summary>
    /// Same one-field layout, tagged with type 10019.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_OTHER_LIST()
    {
        type = 10019;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_ITEM_GOODS_LIST
/// 10020
/// 굿즈 아이템 목록 정보
/// </summary>
public class P_CG_USER_ITEM_GOODS_LIST : PACKET_BASE
{
    /// <summary>
    /// Same one-field layout, tagged with type 10020.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_ITEM_GOODS_LIST()
    {
        type = 10020;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_TITLE_LIST
/// 10021
/// </summary>
public class P_CG_USER_TITLE_LIST : PACKET_BASE
{
    /// <summary>
    /// Same one-field layout, tagged with type 10021.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_TITLE_LIST()
    {
        type = 10021;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_USER_GUILD_EVENT_LIST
/// 10027
/// </summary>
public class P_CG_USER_GUILD_EVENT_LIST : PACKET_BASE
{
    /// <summary>
    /// Same one-field layout, tagged with type 10027.
    /// </summary>
    public Int64 lastSeq;

    public P_CG_USER_GUILD_EVENT_LIST()
    {
        type = 10027;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        lastSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_DELETE_USER_GUILD_EVENT
/// 10030
/// 유저 길드 이벤트 삭제. 해당 list를 보고 그 마지막 번호까지
/// </summary>
public class P_CG_DELETE_USER_GUILD_EVENT : PACKET_BASE
{
    /// <summary>
    /// The single 8-byte payload; the summary describes it as the last number in the list up to
    /// which entries are deleted.
    /// </summary>
    public long seq;

    public P_CG_DELETE_USER_GUILD_EVENT()
    {
        type = 10030;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(seq), 0, 8);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }

    /// <summary>
    /// Reads seq back from the first 8 payload bytes and returns the offset just past it.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        var offset = base.Decoding(buffer, startOffset);

        seq = BitConverter.ToInt64(buffer, offset);
        offset += 8;


        return offset;
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_ACCOUNT_WITHDRAWAL
/// 10081
/// 회원 탈퇴: 메인 메뉴에서 DB의 회원 정보 삭제 요청. 
/// </summary>
public class P_CG_ACCOUNT_WITHDRAWAL : PACKET_BASE
{
    public P_CG_ACCOUNT_WITHDRAWAL()
    {
        type = 10081;
    }

    /// <summary>
    /// Header only, as with P_CG_LEAVE_MATCH; the request is carried entirely by the type 10081.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header


        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_CHECK_NICKNAME
/// 10082
/// 닉네임 중복 체크
/// </summary>
public class P_CG_CHECK_NICKNAME : PACKET_BASE
{
    /// <summary>
    /// Raw bytes, sent as they are; this class does no text encoding, so the caller fills the
    /// buffer.
    /// </summary>
    public byte[] nickName;

    public P_CG_CHECK_NICKNAME()
    {
        type = 10082;
        // The 61-byte buffer fixes the payload at 61 bytes; Encoding writes nickName.Length bytes,
        // so assigning an array of another length changes the packet size and a null array throws.
        nickName = new byte[61];
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // Bytes the caller leaves unset in the 61-byte buffer are sent as zeros, since a new byte
        // array starts zeroed.
        stream.Write(nickName, 0, nickName.Length);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_BUY_ITEM_DICE
/// 10087
/// 주사위 구매 요청. 가챠에서 구매를 시도
/// 던전에서 주사위 먹어서 등급 올리기.
/// </summary>
public class P_CG_BUY_ITEM_DICE : PACKET_BASE
{
    public long userItemSeq_DiceDust;       // 주사위 먼지(업그레이드_주사위_재료). 없을 시 0
    public int iteminfoID_Dice;             // 위 조건이 0 일 때. 구매하려는 주사위 종류

    public P_CG_BUY_ITEM_DICE()
    {
        type = 10087;
        // Both fields start at 0, which the field comments give as the value for no dust, so a
        // fresh packet asks by dice type unless a dust seq is set.
        userItemSeq_DiceDust = 0;
        iteminfoID_Dice = 0;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // Payload is the 8-byte dust seq followed by the 4-byte dice ID, 12 bytes in total.
        stream.Write(BitConverter.GetBytes(userItemSeq_DiceDust), 0, 8);
        stream.Write(BitConverter.GetBytes(iteminfoID_Dice), 0, 4);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_RECEIVE_MAIL
/// 10083
/// 아이템 수령
/// </summary>
public class P_CG_RECEIVE_MAIL : PACKET_BASE
{
    public USER_MAIL_INFO userMailInfo;
    /// <summary>
    /// Five 4-byte indices appended after the mail record; Encoding writes exactly five, so the
    /// array must keep at least that length.
    /// </summary>
    public int[] selectIndex = new int[5];

    /// <summary>
    /// Creating userMailInfo here keeps Encoding from hitting a null nested record when a caller
    /// only sets selectIndex.
    /// </summary>
    public P_CG_RECEIVE_MAIL()
    {
        type = 10083;
        userMailInfo = new USER_MAIL_INFO();
        for (int i = 0; i < 5; ++i)
        {
            selectIndex[i] = 0;
        }
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // The nested record is written directly after the header, and its length is whatever
        // USER_MAIL_INFO.Encoding returns; selectIndex therefore starts at the header length plus
        // that length, not at a fixed offset.
        packetInfo = userMailInfo.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length);

        for (int i = 0; i < 5; ++i)
        {
            stream.Write(BitConverter.GetBytes(selectIndex[i]), 0, 4);
        }

        // size covers the header, the nested mail record and the 20 bytes of selectIndex, so it
        // grows with the record's encoded length.
        size = (int)stream.Length;
        // packetInfo is reused a third time; this is fine because the nested bytes it held were
        // already copied into the stream.
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_RECEIVE_MAIL_SPOINT
/// 10084
/// 스페셜 포인트 수령
/// </summary>
public class P_CG_RECEIVE_MAIL_SPOINT : PACKET_BASE
{
    public USER_MAIL_SPOINT_INFO userMailSpointInfo;

    public P_CG_RECEIVE_MAIL_SPOINT()
    {
        type = 10084;
        // A default record is created so Encoding always has an object to encode, even before a
        // caller assigns one.
        userMailSpointInfo = new USER_MAIL_SPOINT_INFO();
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // The nested record is the whole payload; size becomes the header length plus whatever
        // USER_MAIL_SPOINT_INFO.Encoding returns.
        packetInfo = userMailSpointInfo.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_BUY_ITEM
/// 10085
/// </summary>
public class P_CG_BUY_ITEM : PACKET_BASE
{
    public int productID;       // 구매한 제품 ID(mall_info의 PK. USER_MALL_INFO.productID와는 다름)

    public P_CG_BUY_ITEM()
    {
        type = 10085;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // The whole payload is this 4-byte int, so size is the header length plus 4.
        stream.Write(BitConverter.GetBytes(productID), 0, 4);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_BUY_ITEM_CHANGE_NICKNAME
/// 10086
/// 닉네임 변경권 사용하여 churacterNickname 변경
/// </summary>
public class P_CG_BUY_ITEM_CHANGE_NICKNAME : PACKET_BASE
{
    public int productID;       // 구매한 제품 ID(mall_info의 PK. USER_MALL_INFO.productID와는 다름)
    public Int64 userItemSeq;   // 닉네임 변경권 seq
    public byte[] nickName;

    public P_CG_BUY_ITEM_CHANGE_NICKNAME()
    {
        type = 10086;
        // As in P_CG_CHECK_NICKNAME, 61 bytes fixes the name part of the payload, and Encoding
        // sends the array at its current length.
        nickName = new byte[61];
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        stream.Write(BitConverter.GetBytes(productID), 0, 4);
        stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
        // Payload is productID (4), userItemSeq (8) and nickName (61), 73 bytes with the default
        // buffer; the name starts at payload offset 12.
        stream.Write(nickName, 0, nickName.Length);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}

/// <summary>
/// Assets/Scripts/Server/Packet/P_CG_USER.cs
/// CG_BUY_JOY_MALL
/// 10089
/// 가챠 구매. 조이 몰 구매.
/// </summary>
public class P_CG_BUY_JOY_MALL : PACKET_BASE
{
    public long mallSeq;   // 가챠 구매 시 필요
    public int productID;       // 구매한 제품 ID(mall_info의 PK. USER_MALL_INFO.productID와는 다름)

    public P_CG_BUY_JOY_MALL()
    {
        type = 10089;
    }

    public override byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();

        byte[] packetInfo = base.Encoding();
        stream.Write(packetInfo, 0, packetInfo.Length); // 8 header

        // mallSeq goes first at payload offset 0 and productID follows at 8, 12 bytes in total.
        stream.Write(BitConverter.GetBytes(mallSeq), 0, 8);
        stream.Write(BitConverter.GetBytes(productID), 0, 4);

        size = (int)stream.Length;
        packetInfo = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(packetInfo, 0, packetInfo.Length);


        return stream.ToArray();
    }
}
