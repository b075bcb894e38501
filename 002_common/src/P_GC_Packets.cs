/*
 * Decodes game-server-to-client messages from raw byte buffers into public fields. Each class
 * overrides Decoding so that the base header is read first, starting at startOffset. The body
 * fields then follow in a fixed order, with a running offset advanced by each field's size. The
 * offset just past the last byte is returned so the caller can continue from there. Most classes
 * build on PACKET_GAME_BASE, but the transcend, guild skin and siege replies build on PACKET_BASE,
 * so a different base decodes their header. Element counts are fixed by the layout rather than
 * read from the buffer, so every body except the item and wallet blocks has a constant length.
 */
using System;
using System.Collections.Generic;
using common.def.siege;

/// <summary>
/// 연금술 글귀 활성화 패킷
/// </summary>
public class P_GC_ACTIVE_CHAR_SPECIAL_ABILITY : PACKET_GAME_BASE
{
    /// <summary>
    /// Read as one 4-byte integer in the host's byte order, as BitConverter does, so the whole body
    /// is 4 bytes.
    /// </summary>
    public int goodsId;

    public P_GC_ACTIVE_CHAR_SPECIAL_ABILITY()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        // The base header must be consumed first, because the offset it returns is where the body
        // starts. Every Decoding in this file chains offsets the same way.
        offset = base.Decoding(buffer, offset);

        goodsId = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

/// <summary>
/// 타로 2지선다 선택 결과
/// </summary>
public class P_GC_SELECT_TAROT : PACKET_GAME_BASE
{
    /// <summary>
    /// Always two entries, filled in index order from two consecutive integers, so the body is 8
    /// bytes.
    /// </summary>
    public int[] selectTarot = new int[2];

    public P_GC_SELECT_TAROT()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        selectTarot[0] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        selectTarot[1] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

/// <summary>
/// 타로 결과에 따른 능력 발동
/// </summary>
public class P_GC_ACTIVE_TAROT : PACKET_GAME_BASE
{
    public int activeTarotID;

    public P_GC_ACTIVE_TAROT()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        activeTarotID = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

/// <summary>
/// 스토리모드 퀘스트
/// </summary>
public class P_GC_STORYMODE_QUEST : PACKET_GAME_BASE
{
    /// <summary>
    /// Decoding appends to this list rather than replacing its contents, so a newly built instance
    /// holds exactly three entries after one call.
    /// </summary>
    public List<STORYMODE_QUEST_ITEM_INFO> _storyModeQuestInfoList = new List<STORYMODE_QUEST_ITEM_INFO>();

    public P_GC_STORYMODE_QUEST()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The count of three is fixed by the layout and not read from the buffer. Each entry takes
        // 4 bytes for id and 8 for value, so the loop consumes 3 × 12 = 36 bytes.
        for (int i = 0; i < 3; ++i)
        {
            STORYMODE_QUEST_ITEM_INFO storyModeQuestInfo = new STORYMODE_QUEST_ITEM_INFO();
            storyModeQuestInfo.id = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
            storyModeQuestInfo.value = BitConverter.ToInt64(buffer, offset);
            offset += sizeof(long);

            _storyModeQuestInfoList.Add(storyModeQuestInfo);
        }

        return offset;
    }
}

/// <summary>
/// 스토리모드 퀘스트 종료
/// </summary>
public class P_GC_STORYMODE_END : PACKET_GAME_BASE
{
    public int success;
    /// <summary>
    /// Starts as three null slots, and Decoding puts a new object into every slot.
    /// </summary>
    public STORYMODE_QUEST_ITEM_INFO[] storyModeQuestInfo = new STORYMODE_QUEST_ITEM_INFO[3];

    public P_GC_STORYMODE_END()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The result integer comes before the three entries, giving a body of 4 + 36 = 40 bytes.
        success = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        for (int i = 0; i < 3; ++i)
        {
            STORYMODE_QUEST_ITEM_INFO storyModeQuestInfoItem = storyModeQuestInfo[i];

            // A fresh object is created for each slot, so no two slots share an instance.
            storyModeQuestInfoItem = new STORYMODE_QUEST_ITEM_INFO();
            storyModeQuestInfoItem.id = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
            storyModeQuestInfoItem.value = BitConverter.ToInt64(buffer, offset);
            offset += sizeof(long);

            storyModeQuestInfo[i] = storyModeQuestInfoItem;
        }

        return offset;
    }
}

public class P_GC_SELECT_BLOCK : PACKET_GAME_BASE
{
    public int _ownerType;
    public int _selectType;
    public int _blockType;
    public int _causeId;
    /// <summary>
    /// Always 20 integers, overwritten in place on each decode.
    /// </summary>
    public int[] _excludeBlockList = new int[20];

    public P_GC_SELECT_BLOCK()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        _ownerType = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        _selectType = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        _blockType = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        // On the wire the exclusion list sits between _blockType and _causeId, even though
        // _causeId is declared before it. Changing the read order would shift every later field.
        // The body totals 3 × 4 + 20 × 4 + 4 = 96 bytes.
        for (int i = 0; i < 20; ++i)
        {
            _excludeBlockList[i] = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
        }

        _causeId = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        return offset;
    }
}

/// <summary>
/// Has no body fields and no Decoding override, so decoding it reads only what the inherited
/// Decoding reads.
/// </summary>
public class P_GC_SELECT_BLACK_HOLE_BLOCK : PACKET_GAME_BASE
{
    public P_GC_SELECT_BLACK_HOLE_BLOCK()
    {
    }
}


public class P_GC_ON_BUFF_SLOT : PACKET_GAME_BASE
{
    public int _buffSlotDataId;
    /// <summary>
    /// The constructor arguments set capacity only, so Count starts at 0. Decoding adds entries, so
    /// one decode of a new instance yields 20 block values and 4 player values.
    /// </summary>
    public List<int> _blockList = new List<int>(20);
    public List<long> _playerList = new List<long>(4);

    public P_GC_ON_BUFF_SLOT()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        _buffSlotDataId = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        // Body layout is a 4-byte id, then 20 × 4 bytes of blocks, then 4 × 8 bytes of players,
        // for 4 + 80 + 32 = 116 bytes.
        for (int i = 0; i < 20; ++i)
        {
            _blockList.Add(BitConverter.ToInt32(buffer, offset));
            offset += sizeof(int);
        }

        for (int i = 0; i < 4; ++i)
        {
            _playerList.Add(BitConverter.ToInt64(buffer, offset));
            offset += sizeof(long);
        }

        return offset;
    }
}

public class P_GC_ON_CONCERT : PACKET_GAME_BASE
{
    public int[] _concertAbilityID = new int[2];

    public P_GC_ON_CONCERT()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        for (int i = 0; i < 2; ++i)
        {
            _concertAbilityID[i] = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
        }

        return offset;
    }
}

public class P_GC_SELECT_CONCERT_BLOCK : PACKET_GAME_BASE
{
    public int[] _excludeBlockList = new int[20];

    public P_GC_SELECT_CONCERT_BLOCK()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Fixed at 20 entries (80 bytes), overwriting the array on each decode.
        for (int i = 0; i < 20; ++i)
        {
            _excludeBlockList[i] = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(int);
        }

        return offset;
    }
}

public class P_GC_SELECT_QUEST : PACKET_GAME_BASE
{
    public int[] _selectQuestIndex = new int[2];
    public int[] _selectQuestState = new int[2];
    public P_GC_SELECT_QUEST()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Both indexes come first and both states follow, rather than index/state pairs. Bytes 0–7
        // of the body are the two indexes and bytes 8–15 the two states.
        _selectQuestIndex[0] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _selectQuestIndex[1] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _selectQuestState[0] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _selectQuestState[1] = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

public class P_GC_SELECT_QUEST_FIN : PACKET_GAME_BASE
{
    public P_GC_SELECT_QUEST_FIN()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        // Header-only message, so the returned offset is just past the base header.
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        return offset;
    }
}

public class P_GC_SELECT_QUEST_NOTICE : PACKET_GAME_BASE
{
    public int _selectQuestIndex;
    public int _selectQuestState;
    public int _curCount;
    public int _pivotCount;
    public P_GC_SELECT_QUEST_NOTICE()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Four integers in declared order, 16 bytes in total.
        _selectQuestIndex = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _selectQuestState = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _curCount = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);
        _pivotCount = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

public class P_GC_SELECT_HIDDEN_TRACK : PACKET_GAME_BASE
{
    public long _selectPlayerId;
    public int _selectHiddenTypeID;

    public P_GC_SELECT_HIDDEN_TRACK()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // An 8-byte player id followed by a 4-byte type id, 12 bytes in total. Reading the int
        // first would misplace both values.
        _selectPlayerId = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(Int64);
        _selectHiddenTypeID = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

public class P_GC_ACTIVE_HIDDEN_TRACK : PACKET_GAME_BASE
{
    public int _activeHiddenTypeID;

    public P_GC_ACTIVE_HIDDEN_TRACK()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        _activeHiddenTypeID = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(int);

        return offset;
    }
}

/// <summary>
/// 초월지원 응답
/// </summary>
public class P_GC_TRANSCEND_GOODS : PACKET_BASE
{
    public bool success;
    public bool advanceEnchant;
    public int beforeGrade;
    /// <summary>
    /// Created up front so Decoding can call into it. Its byte length is decided by its own
    /// Decoding, so everything after it is located from the offset it returns.
    /// </summary>
    public USER_ITEM_GOODS userItemInfo = new USER_ITEM_GOODS();
    public long[] seq_list = new long[20];
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_TRANSCEND_GOODS()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The item block comes first on the wire, ahead of the flags that are declared earlier in
        // the class.
        offset = userItemInfo.Decoding(buffer, offset);

        // Always 20 longs, which is 160 bytes.
        for (int i = 0; i < 20; i++)
        {
            seq_list[i] = BitConverter.ToInt64(buffer, offset);
            offset += sizeof(long);
        }

        // The wallet decoder continues from the end of the sequence list and returns the offset
        // where the trailing flags begin.
        offset = walletInfo.Decoding(buffer, offset);

        //초월성공
        success = BitConverter.ToBoolean(buffer, offset);
        // ToBoolean reads a single byte and treats any nonzero value as true, so the offset
        // advances by exactly one.
        ++offset;

        //업그레이드 마법부여
        advanceEnchant = BitConverter.ToBoolean(buffer, offset);
        ++offset;

        //이전 등급 (스타트 이펙트 체크용)
        beforeGrade = BitConverter.ToInt32(buffer, offset);
        // The tail after the wallet is 1 + 1 + 4 = 6 bytes.
        offset += sizeof(int);

        return offset;
    }
}

/// <summary>
/// 초월어빌리티 변경 응답
/// </summary>
public class P_GC_TRANSCEND_ABILITY_CHANGE_GOODS : PACKET_BASE
{
    public USER_ITEM_GOODS userItemInfo = new USER_ITEM_GOODS();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_TRANSCEND_ABILITY_CHANGE_GOODS()
    {

    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // Item, then wallet, with each nested decoder returning the offset the next one starts
        // from. Swapping the two calls would misread both.
        offset = userItemInfo.Decoding(buffer, offset);
        offset = walletInfo.Decoding(buffer, offset);

        return offset;
    }
}

/// <summary>        
///  길드스킨 해방 조건 확인 응답
/// </summary>        
public class P_GC_LIBERATION_GUILD_SKIN : PACKET_BASE
{
    public long missionSeq;
    public P_GC_LIBERATION_GUILD_SKIN()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // An 8-byte value immediately after the PACKET_BASE header.
        missionSeq = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(long);

        return offset;
    }
}

/// <summary>        
/// 지성당 탈환전 활성화 응답
/// </summary>        
public class P_GC_NTF_SIEGE_STATE : PACKET_BASE
{
    public branch_office_name office_id;
    public siege_state office_state;

    public P_GC_NTF_SIEGE_STATE()
    {
    }

    //=========================================================================
    // 디코딩
    //=========================================================================
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        // The integer is cast straight to the enum. C# casts do not check membership, so a number
        // with no named member is kept as that raw value.
        office_id = (branch_office_name)BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);

        // The body is two 4-byte integers, 8 bytes in total.
        office_state = (siege_state)BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);

        return offset;
    }
}
