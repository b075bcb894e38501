using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Extended header of 32 bytes: size 4, type 4, playerID 8, currentBlockID 4, recordingSeq 4,
/// elapsed time 8.
/// </summary>
public class PACKET_GAME_BASE
{
    public int size;                // 패킷 크기. 4
    public int type;                // 패킷의 타입은 각자의 역할별로 10000의 자리를 다르게 준다. 4
                                    // 1~:CG, 2~:GC, 3~:CH, 4~:HC, 5~:GG(Game Server - Game Server)

    // 확장해야할 부분. 추가 정보가 필요하다면 여기에 기록한다.
    public Int64 playerID;          // DB에서 관리하는 플레이어의 유니크한 정보.
    public int currentBlockID;      // 현재 플레이어가 위치한 Block 정보
    public int recordingSeq;        // 게임 기록 SEQ. ( 위치 정보가 틀린 경우, 이어받아 처리한다.
    public Int64 elapsedTimeSinceGameStart;     // CG packet 기준
    public PACKET_GAME_BASE()
    {
        size = 0;
        type = 0;
        playerID = 0;
        currentBlockID = 0;
        recordingSeq = 0;
        elapsedTimeSinceGameStart = 0;
    }

    /// <summary>
    /// Writes every header field as it stands; size is not computed here and must be set
    /// beforehand, for example through SetSize.
    /// </summary>
    public virtual byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        m.Write(BitConverter.GetBytes(size), 0, sizeof(int));              // 4
        m.Write(BitConverter.GetBytes(type), 0, sizeof(int));              // 4

        m.Write(BitConverter.GetBytes(playerID), 0, sizeof(Int64));        // 8
        m.Write(BitConverter.GetBytes(currentBlockID), 0, sizeof(int));    // 4
        m.Write(BitConverter.GetBytes(recordingSeq), 0, sizeof(int));      // 4
        m.Write(BitConverter.GetBytes(elapsedTimeSinceGameStart), 0, sizeof(Int64));    // 8

        return m.ToArray();
    }

    /// <summary>
    /// Reads the same 32 bytes in the same order as Encoding and returns startOffset + 32.
    /// </summary>
    public virtual int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        size = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        type = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        playerID = BitConverter.ToInt64(buffer, offset);
        offset += 8;

        currentBlockID = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        recordingSeq = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        elapsedTimeSinceGameStart = BitConverter.ToInt64(buffer, offset);
        offset += 8;

        return offset;
    }

    public void SetSize(int s)
    {
        size = s;
    }

}
