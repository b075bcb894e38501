/*
 * Defines the ids and decoders for the OC packet family, which follows the same pattern as the HC
 * family. Each class decodes the PACKET_BASE header, reads its fixed fields in order, and returns
 * the offset after its body. Chat carries a length-checked variable text tail, and the leave
 * message carries a one-byte flag. The error message also encodes itself, writing its header twice
 * so the header holds the final size.
 */
using System;
using System.IO;
using System.Text;

public class Packet_OC
{
    public const int PACKET_VERSION_OC = 1;

    public enum PACKET_OC
    {
        /// <summary>
        /// Every id is given explicitly, so reordering members changes no values. OC_PACKET_BEGIN
        /// and OC_PACKET_END sit just below and just above ids 100001 through 100010.
        /// </summary>
        OC_PACKET_BEGIN = 100000,    ///< Beginning of packet
        OC_PING = 100001,    ///< keepalive
        OC_CONNECT_OK = 100002,    ///< 접속 성공
        OC_ERROR = 100003,    ///< 에러
        OC_LOGIN = 100004,    ///< 로그인
        OC_JOIN_ROOM = 100005,    ///< 입장
        OC_LEAVE_ROOM = 100006,    ///< 퇴장
        OC_CONTINUE_DATA_END = 100007,    ///< 이어하기 데이터 전송 완료
        OC_INGAME_DATA_END = 100008,    ///< 인게임 데이터 전송완료
        OC_CHAT = 100009,    ///< 채팅
        OC_EMOTICON = 100010,    ///<  이모티콘
        OC_PACKET_END = 100011,    ///< End of packet
    }
}

// OC_PING
public class P_OC_PING : PACKET_BASE
{
    public P_OC_PING()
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

// OC_CONNECT_OK
public class P_OC_CONNECT_OK : PACKET_BASE
{
    public int connectedObserverServerID;

    public P_OC_CONNECT_OK()
    {
        // Stays 0 until Decoding reads the 4-byte id that follows the header.
        this.connectedObserverServerID = 0;
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        this.connectedObserverServerID = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

// OC_ERROR
public class P_OC_ERROR : PACKET_BASE
{
    public int errorCode;
    public int errorValue;

    public P_OC_ERROR()
    {
        // Sets OC_ERROR (100003) as the type. Encoding below follows the same header, body,
        // header-again sequence as the HC error.
        this.type = (int)Packet_OC.PACKET_OC.OC_ERROR;
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override byte[] Encoding()
    {
        // The header is written, then two 4-byte integers, then the header again at position 0
        // after size is set to the total length. The rewrite relies on both header encodings
        // having the same length.
        MemoryStream ms = new MemoryStream();
        byte[] temp = null;

        // base 인코딩
        temp = base.Encoding();
        ms.Write(temp, 0, temp.Length);

        {
            // 내부 인코딩
            ms.Write(BitConverter.GetBytes(errorCode), 0, sizeof(int));
            ms.Write(BitConverter.GetBytes(errorValue), 0, sizeof(int));
        }

        // 사이즈 변경해준다.
        this.size = (int)ms.Length;

        // 다시 base 인코딩 후 써준다.(사이즈가 변경되었으니)
        temp = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(temp, 0, temp.Length);

        return ms.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // 내부 디코딩
        {
            // Mirrors Encoding, reading the code and then the value.
            this.errorCode = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);

            this.errorValue = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
        }

        return offset;
    }
}
// OC_LOGIN
public class P_OC_LOGIN : PACKET_BASE
{
    public P_OC_LOGIN()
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

// OC_JOIN_ROOM
public class P_OC_JOIN_ROOM : PACKET_BASE
{
    public P_OC_JOIN_ROOM()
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

// OC_LEAVE_ROOM
public class P_OC_LEAVE_ROOM : PACKET_BASE
{
    // 1 : 채널 이동으로 인한 퇴장(이어하기 데이터 전송 필요)
    // 0 ; 나머지 경우
    public bool isBreak;

    public P_OC_LEAVE_ROOM()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // ToBoolean reads one byte and treats any nonzero value as true, so only a 0 byte gives
        // false. The offset advances by one.
        this.isBreak = BitConverter.ToBoolean(buffer, offset);
        ++offset;

        return offset;
    }
}

// OC_CONTINUE_DATA_END
public class P_OC_CONTINUE_DATA_END : PACKET_BASE
{
    public P_OC_CONTINUE_DATA_END()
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

// OC_INGAME_DATA_END
public class P_OC_INGAME_DATA_END : PACKET_BASE
{
    public P_OC_INGAME_DATA_END()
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

// OC_CHAT
public class P_OC_CHAT : PACKET_BASE
{
    public int chatSize;    ///< chatData 배열의 utf8 사이즈
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] chatData;    ///< 채팅 데이터(유니코드)
    /// <summary>
    /// Declared after chatData but read before it, because the nickname bytes come before the text
    /// on the wire.
    /// </summary>
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_OC_CHAT()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The fixed part before the text is 4 + 8 + 4 + 4 + 61 = 81 bytes, matching the HC guild
        // chat layout.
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

        // Rejects a negative length, or one larger than what remains in the buffer, before any
        // allocation. A length of zero gives an empty chatData.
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

// OC_EMOTICON
public class P_OC_EMOTICON : PACKET_BASE
{
    public int emoticon;    ///< 이모티콘
    public Int64 accountSeq;    ///< 계정 SEQ
    public int vipGrade;    ///< VIP 등급
    public int sex;    ///< 성별
    public byte[] nickName = new byte[61];    ///< 닉네임(01~10글자)

    public P_OC_EMOTICON()
    {
    }

    //=========================================================================
    // 인코딩/디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The emoticon id takes the place of the chat length, and there is no text tail, so the
        // body is a fixed 81 bytes.
        this.emoticon = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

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
