/*
 * Defines the message ids and client-side decoders for a packet family built on PACKET_BASE: ping,
 * connect, error, login, room, chat, megaphone and guild notices. Each class decodes the base
 * header first, then reads fixed-size fields in declared order and returns the offset just past
 * its body. Chat-carrying messages read a length before the other fields. They validate that
 * length against the remaining buffer before copying the variable-length text bytes, which always
 * come last. Among these classes only the error message also encodes itself. It writes its header
 * twice, so that the header carries the final size.
 */
using System;
using System.IO;
using System.Text;

public class Packet_HC
{
    public const int PACKET_VERSION_HC = 11;

    public enum PACKET_HC
    {
        /// <summary>
        /// Only the first id is explicit, and each later member is one more than the previous. So
        /// HC_CONNECT_OK is 40001 and HC_GUILD_NOTIFICATION_CHANGE_GUILDNAME is 40015. Inserting or
        /// reordering members shifts every id after the change.
        /// </summary>
        HC_PING = 40000,    ///< keepalive
        HC_CONNECT_OK,    ///< 접속 성공
        HC_ERROR,    ///< 에러
        HC_LOGIN,    ///< 로그인
        HC_JOIN_ROOM,    ///< 입장
        HC_LEAVE_ROOM,    ///< 퇴장
        HC_CHAT,    ///< 채팅
        HC_USER_MEGAPHONE,    ///< 메가폰
        HC_GUILD_LOGIN,    ///< 길드 로그인
        HC_GUILD_CHAT,    ///< 길드 채팅
        HC_GUILD_NOTIFICATION_JOIN,    ///< 길드 입장
        HC_GUILD_NOTIFICATION_LEAVE,    ///< 길드 탈퇴
        HC_GUILD_NOTIFICATION_BANISH,    ///< 길드 추방
        HC_GUILD_NOTIFICATION_LOGIN,    ///< 길드 로그인
        HC_GUILD_NOTIFICATION_LOGOUT,    ///< 길드 로그아웃
        HC_GUILD_NOTIFICATION_CHANGE_GUILDNAME,    ///< 길드 명 변경
    }
}

// HC_PING
public class P_HC_PING : PACKET_BASE
{
    public P_HC_PING()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        // Ping has no body, so only the header is consumed.
        offset = base.Decoding(buffer, offset);
        return offset;
    }
}

// HC_CONNECT_OK
public class P_HC_CONNECT_OK : PACKET_BASE
{
    public int connectedChatServerID;

    public P_HC_CONNECT_OK()
    {
        // Stays 0 until Decoding reads the 4-byte id that follows the header.
        this.connectedChatServerID = 0;
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        this.connectedChatServerID = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

// HC_ERROR
public class P_HC_ERROR : PACKET_BASE
{
    public int errorCode;
    public int errorValue;

    public P_HC_ERROR()
    {
        // Sets the HC_ERROR id (40002) at construction. Among the HC messages here, only this one,
        // the one class with an Encoding override, does so.
        this.type = (int)Packet_HC.PACKET_HC.HC_ERROR;
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override byte[] Encoding()
    {
        // The body length must be known before the header is final. So the header is written once
        // to reserve space, the body goes after it, and then the header is written again over the
        // start.
        MemoryStream ms = new MemoryStream();
        byte[] temp = null;

        // base 인코딩
        temp = base.Encoding();
        ms.Write(temp, 0, temp.Length);

        {
            // 내부 인코딩
            ms.Write(BitConverter.GetBytes(errorCode), 0, sizeof(int));
            // Two 4-byte integers in the host's byte order, in the same order Decoding reads them
            // back.
            ms.Write(BitConverter.GetBytes(errorValue), 0, sizeof(int));
        }

        // 사이즈 변경해준다.
        this.size = (int)ms.Length;

        // 다시 base 인코딩 후 써준다.(사이즈가 변경되었으니)
        temp = base.Encoding();
        // Writing over the start this way relies on the second header having the same length as
        // the first. Otherwise it would overwrite body bytes or leave stale header bytes behind.
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(temp, 0, temp.Length);

        // The stream length is unchanged by the rewrite, so the result is header plus 8 body
        // bytes. For an H-byte header, size was set to H + 8, since it counts the header too.
        return ms.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // 내부 디코딩
        {
            // Mirrors Encoding field for field, so an encoded error decodes back to equal code and
            // value.
            this.errorCode = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);

            this.errorValue = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
        }

        return offset;
    }
}
// HC_LOGIN
public class P_HC_LOGIN : PACKET_BASE
{
    public P_HC_LOGIN()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        return offset;
    }
}

// HC_JOIN_ROOM
public class P_HC_JOIN_ROOM : PACKET_BASE
{
    public long roomID;    ///< 현재 상태인 roomID

    public P_HC_JOIN_ROOM()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // An 8-byte room id immediately after the header.
        this.roomID = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        return offset;
    }
}

// HC_LEAVE_ROOM
public class P_HC_LEAVE_ROOM : PACKET_BASE
{
    public long roomID;    ///< 현재 상태인 roomID

    public P_HC_LEAVE_ROOM()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        this.roomID = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        return offset;
    }
}

// HC_CHAT
public class P_HC_CHAT : PACKET_BASE
{
    public int chatSize;    ///< chatData 배열의 utf8 사이즈
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public Int64 guildSeq;
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)
    public byte[] chatData;    ///< 채팅 데이터(유니코드)

    public P_HC_CHAT()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The length comes first but the bytes it counts come last, so it is held until the fixed
        // fields have been read.
        this.chatSize = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        // guildSeq sits between sex and the nickname, which makes the fixed part here 4 + 8 + 4 +
        // 4 + 8 + 61 = 89 bytes. The guild chat layout has 81.
        this.guildSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        // Always copies 61 raw bytes, whatever text they hold, and no text decoding happens here.
        // Buffer.BlockCopy throws ArgumentException if fewer than 61 bytes remain.
        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        // Checked before allocating, so a negative or oversized length neither sizes the array nor
        // reads past the buffer. For example, with a 200-byte buffer and the offset at 150 after
        // the nickname, a chatSize of 60 exceeds the 50 remaining bytes and throws, while 50 is
        // accepted. The limit is measured to the end of the buffer array.
        if (this.chatSize < 0 || this.chatSize > buffer.Length - offset)
        {
            throw new ArgumentException("chatSize exceeds packet length");
        }

        // A length of zero yields an empty array and leaves the offset unchanged.
        this.chatData = new byte[this.chatSize];
        Buffer.BlockCopy(buffer, offset, this.chatData, 0, this.chatSize);
        offset += this.chatSize;

        return offset;
    }
}

// HC_USER_MEGAPHONE
public class P_HC_USER_MEGAPHONE : PACKET_BASE
{
    public int chatSize;    ///< chatData 배열의 utf8 사이즈
    public byte[] chatData;    ///< 채팅 데이터(유니코드)

    public P_HC_USER_MEGAPHONE()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The megaphone body is only a length and the bytes it counts, with no sender fields.
        this.chatSize = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        // Same bounds rule as the chat decoders: the length must lie between 0 and the bytes
        // remaining, or ArgumentException is thrown.
        if (this.chatSize < 0 || this.chatSize > buffer.Length - offset)
        {
            throw new ArgumentException("chatSize exceeds packet length");
        }

        this.chatData = new byte[this.chatSize];
        Buffer.BlockCopy(buffer, offset, this.chatData, 0, this.chatSize);
        offset += this.chatSize;

        return offset;
    }
}

// HC_GUILD_LOGIN
public class P_HC_GUILD_LOGIN : PACKET_BASE
{
    public P_HC_GUILD_LOGIN()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        // Header-only message.
        return offset;
    }
}

// HC_GUILD_CHAT
public class P_HC_GUILD_CHAT : PACKET_BASE
{
    public int chatSize;    ///< chatData 배열의 utf8 사이즈
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)
    public byte[] chatData;    ///< 채팅 데이터(유니코드)

    public P_HC_GUILD_CHAT()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Same layout as the room chat minus guildSeq, so the fixed part before the text is 4 + 8
        // + 4 + 4 + 61 = 81 bytes.
        this.chatSize = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        // Length must lie between 0 and the bytes left in the buffer, or ArgumentException is
        // thrown before any copy.
        if (this.chatSize < 0 || this.chatSize > buffer.Length - offset)
        {
            throw new ArgumentException("chatSize exceeds packet length");
        }

        this.chatData = new byte[this.chatSize];
        Buffer.BlockCopy(buffer, offset, this.chatData, 0, this.chatSize);
        offset += this.chatSize;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_JOIN
public class P_HC_GUILD_NOTIFICATION_JOIN : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_HC_GUILD_NOTIFICATION_JOIN()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The join, leave, banish, login and logout notices share this 77-byte body: an 8-byte
        // account, two 4-byte integers and the 61-byte nickname.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        // The copy length is the array's fixed size, so the offset always advances by 61.
        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_LEAVE
public class P_HC_GUILD_NOTIFICATION_LEAVE : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_HC_GUILD_NOTIFICATION_LEAVE()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Same 77-byte layout as the join notice.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_BANISH
public class P_HC_GUILD_NOTIFICATION_BANISH : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_HC_GUILD_NOTIFICATION_BANISH()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Same 77-byte layout as the join notice.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_LOGIN
public class P_HC_GUILD_NOTIFICATION_LOGIN : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_HC_GUILD_NOTIFICATION_LOGIN()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Same 77-byte layout as the join notice.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_LOGOUT
public class P_HC_GUILD_NOTIFICATION_LOGOUT : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_HC_GUILD_NOTIFICATION_LOGOUT()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Same 77-byte layout as the join notice.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        this.vipGrade = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        this.sex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}

// HC_GUILD_NOTIFICATION_CHANGE_GUILDNAME
public class HC_GUILD_NOTIFICATION_CHANGE_GUILDNAME : PACKET_BASE
{
    public Int64 accountSeq;    ///< 계정 SEQ
    public byte[] nickName = new byte[61];

    public HC_GUILD_NOTIFICATION_CHANGE_GUILDNAME()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Only the account and the 61-byte array follow the header, 69 bytes in all, with no grade
        // or sex fields.
        this.accountSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);

        Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
        offset += this.nickName.Length;

        return offset;
    }
}
