/*
 * Defines fixed-layout binary records for the protocol. Each class mirrors one wire structure, and
 * its Decoding(buffer, offset) reads the fields in a fixed order with BitConverter. It moves a
 * cursor forward and returns the offset just past the record, so callers can chain records back to
 * back. Some types also have Encoding, which writes the same fields in the same order through a
 * MemoryStream. For those types the two methods must stay in lockstep, or round trips misalign.
 * Composite records such as USER_EQUIP_INFO decode their parts by passing each child's returned
 * offset to the next child, and no length prefixes or version fields appear, so field order and
 * sizes alone define the layout.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Room record of 88 bytes on the wire: fourteen 4-byte ints (mapID through gameServerID, 56 bytes)
/// followed by four 8-byte longs (roomID through roomGameMoney, 32 bytes). Encoding and Decoding
/// both use exactly this order.
/// </summary>
public class ROOM_INFO
{
    /***** encode, decode 안하는 변수 *****/
    public int multiplyValue = 100;
    /**********************************/

    public int mapID;
    public int nowUserCount;
    public int maxUserCount;
    public int state;
    public int playType;
    public int dayBuffIndex;
    public int daySkillSettingIndex;
    public int htGleaningBonus;
    public int htGoldBonus;
    public int htLPBonus;
    public int htEXPBonus;
    public int htGuildPointBonus;
    public int htDropSettingID;
    public int gameServerID;

    public long roomID;
    public long roomStartTime;
    public long roomGameStart;
    public long roomGameMoney;

    public byte[] Encoding()
    {
        // BitConverter produces bytes in the host's byte order, so both ends must share
        // endianness. The explicit counts 4 and 8 are the full sizes of int and long.
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(mapID), 0, 4);
        ret.Write(BitConverter.GetBytes(nowUserCount), 0, 4);
        ret.Write(BitConverter.GetBytes(maxUserCount), 0, 4);
        ret.Write(BitConverter.GetBytes(state), 0, 4);
        ret.Write(BitConverter.GetBytes(playType), 0, 4);
        ret.Write(BitConverter.GetBytes(dayBuffIndex), 0, 4);
        ret.Write(BitConverter.GetBytes(daySkillSettingIndex), 0, 4);
        ret.Write(BitConverter.GetBytes(htGleaningBonus), 0, 4);
        ret.Write(BitConverter.GetBytes(htGoldBonus), 0, 4);
        ret.Write(BitConverter.GetBytes(htLPBonus), 0, 4);
        ret.Write(BitConverter.GetBytes(htEXPBonus), 0, 4);
        ret.Write(BitConverter.GetBytes(htGuildPointBonus), 0, 4);
        ret.Write(BitConverter.GetBytes(htDropSettingID), 0, 4);
        ret.Write(BitConverter.GetBytes(gameServerID), 0, 4);
        ret.Write(BitConverter.GetBytes(roomID), 0, 8);
        ret.Write(BitConverter.GetBytes(roomStartTime), 0, 8);
        ret.Write(BitConverter.GetBytes(roomGameStart), 0, 8);
        ret.Write(BitConverter.GetBytes(roomGameMoney), 0, 8);

        // ToArray returns only the bytes written, so the result is exactly 88 bytes whatever the
        // stream's internal capacity.
        return ret.ToArray();
    }

    /// <summary>
    /// Reads the same 88-byte layout starting at startOffset and returns startOffset + 88 (e.g. 10
    /// in, 98 out), so the caller can decode the next record from there. If the buffer is shorter
    /// than startOffset + 88, BitConverter throws partway through, and the fields read before that
    /// point are already overwritten.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        mapID = BitConverter.ToInt32(buffer, pos); pos += 4;
        nowUserCount = BitConverter.ToInt32(buffer, pos); pos += 4;
        maxUserCount = BitConverter.ToInt32(buffer, pos); pos += 4;
        state = BitConverter.ToInt32(buffer, pos); pos += 4;
        playType = BitConverter.ToInt32(buffer, pos); pos += 4;
        dayBuffIndex = BitConverter.ToInt32(buffer, pos); pos += 4;
        daySkillSettingIndex = BitConverter.ToInt32(buffer, pos); pos += 4;
        htGleaningBonus = BitConverter.ToInt32(buffer, pos); pos += 4;
        htGoldBonus = BitConverter.ToInt32(buffer, pos); pos += 4;
        htLPBonus = BitConverter.ToInt32(buffer, pos); pos += 4;
        htEXPBonus = BitConverter.ToInt32(buffer, pos); pos += 4;
        htGuildPointBonus = BitConverter.ToInt32(buffer, pos); pos += 4;
        htDropSettingID = BitConverter.ToInt32(buffer, pos); pos += 4;
        gameServerID = BitConverter.ToInt32(buffer, pos); pos += 4;
        roomID = BitConverter.ToInt64(buffer, pos); pos += 8;
        roomStartTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        roomGameStart = BitConverter.ToInt64(buffer, pos); pos += 8;
        roomGameMoney = BitConverter.ToInt64(buffer, pos); pos += 8;

        return pos;
    }
}

/// <summary>
/// Ten 8-byte balances, 80 bytes on the wire in declaration order. The constructor zeroes them
/// explicitly, although long fields already default to zero.
/// </summary>
[Serializable]
public class WALLET_INFO
{
    public long cash_value;
    public long cash_p_value;
    public long gold_value;
    public long joy_value;
    public long dust_value;
    public long social_value;
    public long mileage_value;
    public long mystic_powder_value;
    public long topaz_vlaue;
    public long skillmix_mileage_value;

    public WALLET_INFO()
    {
        cash_value = 0;
        cash_p_value = 0;
        gold_value = 0;
        joy_value = 0;
        dust_value = 0;
        social_value = 0;
        mileage_value = 0;
        mystic_powder_value = 0;
        topaz_vlaue = 0;
        skillmix_mileage_value = 0;
    }

    public byte[] Encoding()
    {
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(cash_value), 0, 8);
        ret.Write(BitConverter.GetBytes(cash_p_value), 0, 8);
        ret.Write(BitConverter.GetBytes(gold_value), 0, 8);
        ret.Write(BitConverter.GetBytes(joy_value), 0, 8);
        ret.Write(BitConverter.GetBytes(dust_value), 0, 8);
        ret.Write(BitConverter.GetBytes(social_value), 0, 8);
        ret.Write(BitConverter.GetBytes(mileage_value), 0, 8);
        ret.Write(BitConverter.GetBytes(mystic_powder_value), 0, 8);
        ret.Write(BitConverter.GetBytes(topaz_vlaue), 0, 8);
        ret.Write(BitConverter.GetBytes(skillmix_mileage_value), 0, 8);
        return ret.ToArray();
    }

    /// <summary>
    /// Mirrors Encoding field for field and returns startOffset + 80.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        cash_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        cash_p_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        gold_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        joy_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        dust_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        social_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        mileage_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        mystic_powder_value = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        topaz_vlaue = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        skillmix_mileage_value = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }

    /// <summary>
    /// MemberwiseClone gives an independent copy here because every field is a long, so changing
    /// the copy leaves the original untouched.
    /// </summary>
    public WALLET_INFO ShallowCopy()
    {
        return (WALLET_INFO)this.MemberwiseClone();
    }
}

/// <summary>
/// Holds display strings only and has no Encoding or Decoding, so it takes no part in the binary
/// layout.
/// </summary>
[Serializable]
public class USER_MAIL_DISP_INFO
{
    public string icoPath;
    public string from;
    public string title;
    public string count;
}

/// <summary>
/// 메일 공용 데이터 ( 공지용... 개인 메일( 보상 처리가 있을사 문구 + item_id 리스트 )
/// </summary>
[Serializable]
public class USER_MAIL_INFO
{
    public long seq;
    /// <summary>
    /// Both buffers are always written and read in full (61 and 129 bytes) whatever text they hold,
    /// which makes the record 234 bytes. Assigning an array of another length would shift every
    /// later field on the wire.
    /// </summary>
    public byte[] nickName = new byte[60 + 1];
    public byte[] message = new byte[128 + 1];
    public int stringType;
    public long sendTime;
    public long limitTime;
    public int iteminfo_ID;
    public int itemType;
    public long itemValue;
    public byte[] Encoding()
    {
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(seq), 0, 8);
        ret.Write(nickName, 0, nickName.Length);
        ret.Write(message, 0, message.Length);
        ret.Write(BitConverter.GetBytes(stringType), 0, 4);
        ret.Write(BitConverter.GetBytes(sendTime), 0, 8);
        ret.Write(BitConverter.GetBytes(limitTime), 0, 8);
        ret.Write(BitConverter.GetBytes(iteminfo_ID), 0, 4);
        ret.Write(BitConverter.GetBytes(itemType), 0, 4);
        ret.Write(BitConverter.GetBytes(itemValue), 0, 8);
        return ret.ToArray();
    }

    /// <summary>
    /// Copies into the existing nickName and message arrays rather than allocating new ones, so a
    /// ShallowCopy sharing those arrays sees the new bytes too. Returns startOffset + 234.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        Buffer.BlockCopy(buffer, pos, nickName, 0, nickName.Length); pos += nickName.Length;
        Buffer.BlockCopy(buffer, pos, message, 0, message.Length); pos += message.Length;
        stringType = BitConverter.ToInt32(buffer, pos); pos += 4;
        sendTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        limitTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        iteminfo_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        itemType = BitConverter.ToInt32(buffer, pos); pos += 4;
        itemValue = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }

    /// <summary>
    /// MemberwiseClone copies array references, so the clone and the original share nickName and
    /// message, and writing into either array changes both.
    /// </summary>
    public USER_MAIL_INFO ShallowCopy()
    {
        return (USER_MAIL_INFO)this.MemberwiseClone();
    }

    /// <summary>
    /// expireSeconds defaults to 60*60*24*31 = 2,678,400. Passing -1 stores -1 as limitTime instead
    /// of a computed expiry. Any other value is added to sendTime: sendTime 1,000 with the default
    /// gives limitTime 2,679,400, so sendTime must be counted in the same unit as expireSeconds.
    /// </summary>
    public void SetTime(long sendTime, int expireSeconds = 60 * 60 * 24 * 31 /*31일*/)
    {
        this.sendTime = sendTime;
        if (-1 == expireSeconds)
            this.limitTime = -1;
        else
            this.limitTime = sendTime + expireSeconds;
    }
}


/// <summary>
/// USER_MAIL_SPOINT_DISP의 구조체
/// 최근 지급 받은 S포인트에 대한 처리는, S포인트의 경우 이미 캐시에 토탈이 날아오기 때문에(Wallet)
/// 클라이언트에서는 <최근 지급 받은 포인트>만 따로 뽑아내서 표시해주는 역할을 해야 한다.
/// 서버쪽의 data list가 보관되는 최근3달안의 데이터를 이용해서 계산을 해 주세요.
///
/// seq만 있어도 받기를 받을 수 있다.
/// </summary>
[Serializable]
public class USER_MAIL_SPOINT_INFO
{
    public long seq;
    public long account_seq_send;
    public byte[] nickName = new byte[60 + 1];
    public long sendTime;
    public long limitTime;
    public long pointValue;
    /// <summary>
    /// Writes 101 bytes: seq, account_seq_send, the full 61-byte nickName, sendTime, limitTime,
    /// pointValue. Decoding reads them back in the same order, fills nickName in place and returns
    /// startOffset + 101.
    /// </summary>
    public byte[] Encoding()
    {
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(seq), 0, 8);
        ret.Write(BitConverter.GetBytes(account_seq_send), 0, 8);
        ret.Write(nickName, 0, nickName.Length);
        ret.Write(BitConverter.GetBytes(sendTime), 0, 8);
        ret.Write(BitConverter.GetBytes(limitTime), 0, 8);
        ret.Write(BitConverter.GetBytes(pointValue), 0, 8);
        return ret.ToArray();
    }

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        account_seq_send = BitConverter.ToInt64(buffer, pos); pos += 8;
        Buffer.BlockCopy(buffer, pos, nickName, 0, nickName.Length); pos += nickName.Length;
        sendTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        limitTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        pointValue = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }
}



/// <summary>
/// Character item record of 45 bytes. The bool locked takes a single byte, so the fields after it
/// start at odd offsets, which BitConverter reads without needing alignment.
/// </summary>
[Serializable]
public class USER_ITEM_CHARACTER : System.ICloneable
{
    public long seq;
    public int iteminfo_char_ID;
    public int grade;
    public long exp;
    public long limittime;
    public bool locked;
    public long minigame_limittime;
    public int hidden_card;

    /// <summary>
    /// The class defines no Encoding, so this reading order alone fixes the layout. Returns
    /// startOffset + 45.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        iteminfo_char_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        grade = BitConverter.ToInt32(buffer, pos); pos += 4;
        exp = BitConverter.ToInt64(buffer, pos); pos += 8;
        limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        // BitConverter.ToBoolean yields true for any nonzero byte, so only a zero byte decodes as
        // false.
        locked = BitConverter.ToBoolean(buffer, pos); pos += 1;
        minigame_limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        hidden_card = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }

    public USER_ITEM_CHARACTER ShallowCopy()
    {
        return (USER_ITEM_CHARACTER)this.MemberwiseClone();
    }

    #region ICloneable member

    /// <summary>
    /// Builds a new object and copies all eight fields. Every field is a value type, so the result
    /// equals what ShallowCopy gives.
    /// </summary>
    public object Clone()
    {
        USER_ITEM_CHARACTER obj = new USER_ITEM_CHARACTER();
        obj.seq = this.seq;
        obj.iteminfo_char_ID = this.iteminfo_char_ID;
        obj.grade = this.grade;
        obj.exp = this.exp;
        obj.limittime = this.limittime;
        obj.locked = this.locked;
        obj.minigame_limittime = this.minigame_limittime;
        obj.hidden_card = this.hidden_card;

        return obj;
    }

    #endregion
}

/// <summary>
/// 20 bytes: two longs and an int. Decoding returns startOffset + 20.
/// </summary>
[Serializable]
public class USER_HIDDEN_CARD
{
    public long seq;
    public long accoutnSeq;
    public int hiddenCardID;

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        accoutnSeq = BitConverter.ToInt64(buffer, pos); pos += 8;
        hiddenCardID = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}

/// <summary>
/// Decode-only dice record of 40 bytes. Clone and ShallowCopy both give an independent copy because
/// every field is a value type.
/// </summary>
[Serializable]
public class USER_ITEM_DICE : System.ICloneable
{
    public long seq;
    public int iteminfo_dice_ID;
    public int grade;
    public long enchant_value;
    public long limittime;
    public long reward_limittime;
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        iteminfo_dice_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        grade = BitConverter.ToInt32(buffer, pos); pos += 4;
        enchant_value = BitConverter.ToInt64(buffer, pos); pos += 8;
        limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        reward_limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }

    public USER_ITEM_DICE ShallowCopy()
    {
        return (USER_ITEM_DICE)this.MemberwiseClone();
    }

    public object Clone()
    {
        USER_ITEM_DICE obj = new USER_ITEM_DICE();
        obj.seq = this.seq;
        obj.iteminfo_dice_ID = this.iteminfo_dice_ID;
        obj.grade = this.grade;
        obj.enchant_value = this.enchant_value;
        obj.limittime = this.limittime;
        obj.reward_limittime = this.reward_limittime;
        return obj;
    }
}

/// <summary>
/// 41-byte record with both Encoding and Decoding, where locked takes one byte in both directions.
/// USER_EQUIP_ITEM_SKILL_LIST decodes nine of these back to back.
/// </summary>
[Serializable]
public class USER_ITEM_SKILL
{
    public long seq;
    public int iteminfo_skill_ID;
    public int grade;
    public long limittime;
    public bool locked;

    public int enchantAbilityID;
    public int enchantCount;
    public int enchant_exp;

    public int subEnchantAbilityID;

    public USER_ITEM_SKILL ShallowCopy()
    {
        return (USER_ITEM_SKILL)this.MemberwiseClone();
    }

    public byte[] Encoding()
    {
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(seq), 0, 8);
        ret.Write(BitConverter.GetBytes(iteminfo_skill_ID), 0, 4);
        ret.Write(BitConverter.GetBytes(grade), 0, 4);
        ret.Write(BitConverter.GetBytes(limittime), 0, 8);
        // GetBytes(bool) returns a single byte, 1 for true and 0 for false, which is why the count
        // here is 1.
        ret.Write(BitConverter.GetBytes(locked), 0, 1);
        ret.Write(BitConverter.GetBytes(enchantAbilityID), 0, 4);
        ret.Write(BitConverter.GetBytes(enchantCount), 0, 4);
        ret.Write(BitConverter.GetBytes(enchant_exp), 0, 4);
        ret.Write(BitConverter.GetBytes(subEnchantAbilityID), 0, 4);
        return ret.ToArray();
    }

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        iteminfo_skill_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        grade = BitConverter.ToInt32(buffer, pos); pos += 4;
        limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        locked = BitConverter.ToBoolean(buffer, pos); pos += 1;
        enchantAbilityID = BitConverter.ToInt32(buffer, pos); pos += 4;
        enchantCount = BitConverter.ToInt32(buffer, pos); pos += 4;
        enchant_exp = BitConverter.ToInt32(buffer, pos); pos += 4;
        subEnchantAbilityID = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}

/// <summary>
/// 보상 얻기, 구입하기 등으로 나온 아이템이나 이벤트 아이템은
/// seq가 -1로 나온다.
/// 객체 하나에 이벤트와 일반이 다 들어가야 해요!
/// 저장하는 방식도, 일반은 저장해도 되지만 이벤트 아이템의 경우는 저장하지 않도록 해주시고
/// 라우팅이 있을 경우에는 이벤트 아이템 재분배를 해줍니다.
/// 캐시 포함.
/// </summary>
[Serializable]
public class USER_ITEM_OTHER
{
    public long seq;
    public int itemtype;
    public int iteminfo_ID;
    public long value;
    public long limittime;
    /// <summary>
    /// Reads 32 bytes (seq, itemtype, iteminfo_ID, value, limittime) and returns startOffset + 32.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        itemtype = BitConverter.ToInt32(buffer, pos); pos += 4;
        iteminfo_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        value = BitConverter.ToInt64(buffer, pos); pos += 8;
        limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }
}

[Serializable]
public class USER_ITEM_GOODS
{
    public long seq;
    public int iteminfo_ID;
    public int grade;
    public long exp;
    public long limittime;
    public long trialtime;
    public long trial_IteminfoID;
    public bool locked;
    public int transcend_grade;
    public int transcend_ability;
    /// <summary>
    /// Reads 53 bytes in total, with locked as a single byte between the 4-byte trial_IteminfoID
    /// slot and the two transcend ints.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        iteminfo_ID = BitConverter.ToInt32(buffer, pos); pos += 4;
        grade = BitConverter.ToInt32(buffer, pos); pos += 4;
        exp = BitConverter.ToInt64(buffer, pos); pos += 8;
        limittime = BitConverter.ToInt64(buffer, pos); pos += 8;
        trialtime = BitConverter.ToInt64(buffer, pos); pos += 8;
        // This slot occupies 4 bytes in the layout and is read as an int before being stored in
        // the long field.
        trial_IteminfoID = BitConverter.ToInt32(buffer, pos); pos += 4;
        locked = BitConverter.ToBoolean(buffer, pos); pos += 1;
        transcend_grade = BitConverter.ToInt32(buffer, pos); pos += 4;
        transcend_ability = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }

    public USER_ITEM_GOODS ShallowCopy()
    {
        return (USER_ITEM_GOODS)this.MemberwiseClone();
    }
}


/// <summary>
/// Nine USER_ITEM_SKILL records back to back, 9 × 41 = 369 bytes.
/// </summary>
[Serializable]
public class USER_EQUIP_ITEM_SKILL_LIST
{
    public USER_ITEM_SKILL[] skillList = new USER_ITEM_SKILL[9];

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        // Each call allocates fresh skill objects, replacing any already in the array, and feeds
        // each returned offset into the next read. The loop bound 9 must match the array length.
        for (int i = 0; i < 9; i++)
        {
            skillList[i] = new USER_ITEM_SKILL();
            pos = skillList[i].Decoding(buffer, pos);
        }
        return pos;
    }
}

/// <summary>
/// 덱에 장착 되는 무기 시퀀스 개수
/// </summary>
public class USER_EQUIP_ITEM_SKILL_LIST_DECK
{
    /// <summary>
    /// 3개의 덱 시퀀스 번호 리스트
    /// 덱당 9개의 시퀀스
    /// </summary>
    public long[][] seq_list = new long[3][];
    public int index;

    /// <summary>
    /// Reads a 4-byte index, then 3 decks of 9 longs in deck-major order: 4 + 27 × 8 = 220 bytes.
    /// seq_list[i] stays null until Decoding runs, and each call replaces all three inner arrays.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;

        index = BitConverter.ToInt32(buffer, pos);
        pos += sizeof(int);

        for (int i = 0; i < 3; i++)
        {
            seq_list[i] = new long[9];
            for (int j = 0; j < 9; j++)
            {
                seq_list[i][j] = BitConverter.ToInt64(buffer, pos);
                pos += sizeof(long);
            }
        }
        return pos;
    }
}

/// <summary>
/// 사제 아이템용.
/// </summary>
public class EQUIP_INSTANCE_ITEM_INFO
{
    /// <summary>
    /// 24 bytes on the wire: itemType, itemInfoID, item_price, userItemSeq.
    /// </summary>
    public int itemType;
    public int itemInfoID;
    public long item_price;
    public long userItemSeq;
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        itemType = BitConverter.ToInt32(buffer, pos); pos += 4;
        itemInfoID = BitConverter.ToInt32(buffer, pos); pos += 4;
        item_price = BitConverter.ToInt64(buffer, pos); pos += 8;
        userItemSeq = BitConverter.ToInt64(buffer, pos);
        pos += 8;
        return pos;
    }
}

/// <summary>
/// 슬롯에 저장되는 굿즈 시퀀스 개수
/// </summary>
public class USER_EQUIP_ITEM_GOODS
{
    /// <summary>
    /// Slots stay null until Decoding fills all four with new USER_ITEM_GOODS objects, reading 4 ×
    /// 53 = 212 bytes.
    /// </summary>
    public USER_ITEM_GOODS[] goodsList;
    public USER_EQUIP_ITEM_GOODS()
    {
        goodsList = new USER_ITEM_GOODS[4];
    }

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;

        for(int i = 0; i < 4; i++)
        {
            goodsList[i] = new USER_ITEM_GOODS();
            pos = goodsList[i].Decoding(buffer, pos);
        }

        return pos;
    }
}

/// <summary>
/// Composite equipment record decoded by chaining child Decoding calls. Its total size depends on
/// the USER_GUILD_SHOP layout, which Decoding delegates to.
/// </summary>
public class USER_EQUIP_INFO
{
    public int subscriptionID;
    public int titleID; // 호칭
    public USER_GUILD_SHOP[] userGuildShop;
    public int guildEmblemLevel;
    public int[] guildEmblemID;
    public long[] guildEmblemLimitTime;// 길드 엠블럼
    public USER_ITEM_CHARACTER character; // 무조건존재
    public USER_ITEM_DICE dice; // 무조건존재
    /// <summary>
    /// 무조건 존재하고, 영구제이며, 자동 확성기용으로만 사용한다.
    /// </summary>
    public USER_ITEM_DICE secondDice; // 무조건존재
    public USER_EQUIP_ITEM_SKILL_LIST skillList;
    public EQUIP_INSTANCE_ITEM_INFO[] instance;
    public USER_ITEM_OTHER channelTicket;
    public USER_EQUIP_ITEM_GOODS goodsList;
    public bool playTodayMap; // 오늘플레이여부
    public int valueOfTodayMapBonus; // 오늘맵에대한 보상

    /// <summary>
    /// Single objects (character, dice, secondDice, skillList, channelTicket, goodsList) are
    /// created once and reused by Decoding, which overwrites them in place. The userGuildShop and
    /// instance arrays start with null slots.
    /// </summary>
    public USER_EQUIP_INFO()
    {
        userGuildShop = new USER_GUILD_SHOP[5];
        guildEmblemID = new int[5];
        guildEmblemLimitTime = new long[5];
        character = new USER_ITEM_CHARACTER();
        dice = new USER_ITEM_DICE();
        secondDice = new USER_ITEM_DICE();
        skillList = new USER_EQUIP_ITEM_SKILL_LIST();
        instance = new EQUIP_INSTANCE_ITEM_INFO[4];
        channelTicket = new USER_ITEM_OTHER();
        goodsList = new USER_EQUIP_ITEM_GOODS();
    }

    /// <summary>
    /// Order on the wire: subscriptionID, titleID, five guild shop records, guildEmblemLevel, five
    /// emblem IDs, five emblem limit times, character, dice, secondDice, nine skills, four instance
    /// items, channelTicket, four goods, playTodayMap, valueOfTodayMapBonus. Reordering any step
    /// misaligns everything after it.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        subscriptionID = BitConverter.ToInt32(buffer, pos); pos += 4;
        titleID = BitConverter.ToInt32(buffer, pos); pos += 4;

        // These slots, like those of instance below, receive new objects on every call. References
        // taken earlier to their elements keep the old data.
        for (int i = 0; i < 5; i++)
        {
            userGuildShop[i] = new USER_GUILD_SHOP();
            pos = userGuildShop[i].Decoding(buffer, pos);
        }

        guildEmblemLevel = BitConverter.ToInt32(buffer, pos); pos += 4;
        for (int i = 0; i < 5; ++i)
        {
            guildEmblemID[i] = BitConverter.ToInt32(buffer, pos); pos += 4;
        }

        for (int i = 0; i < 5; ++i)
        {
            guildEmblemLimitTime[i] = BitConverter.ToInt64(buffer, pos); pos += 8;
        }

        pos = character.Decoding(buffer, pos);
        pos = dice.Decoding(buffer, pos);
        pos = secondDice.Decoding(buffer, pos);
        pos = skillList.Decoding(buffer, pos);

        for (int i = 0; i < 4; i++)
        {
            instance[i] = new EQUIP_INSTANCE_ITEM_INFO();
            pos = instance[i].Decoding(buffer, pos);
        }
        pos = channelTicket.Decoding(buffer, pos);
        pos = goodsList.Decoding(buffer, pos);
        // playTodayMap takes a single byte, and valueOfTodayMapBonus starts at the very next byte.
        playTodayMap = BitConverter.ToBoolean(buffer, pos); pos += 1;
        valueOfTodayMapBonus = BitConverter.ToInt32(buffer, pos); pos += 4;

        return pos;
    }
}

/// <summary>
/// 40 bytes on the wire: limitTime, four counts, target_limitTime, then target_count and
/// iapAd_count.
/// </summary>
public class USER_ADVERTISING_INFO
{
    public long limitTime;              // 시간
    public int char_count;             // 무료 카드 갯수
    public int skill_count;            //  무료 스킬 갯수
    public int goods_count;         // 무료 굿즈 갯수
    public int daily_count;         // 일일 보상 횟수
    public long target_limitTime;      // 타겟광고 시간
    public int target_count;            // 타겟광고 횟수
    public int iapAd_count;              // 결제 광고 횟수

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        limitTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        char_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        skill_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        goods_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        daily_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        target_limitTime = BitConverter.ToInt64(buffer, pos); pos += 8;
        target_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        iapAd_count = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}

public class USER_BUY_TICKET_INFO
{
    public bool buyfirstTicket_char;
    public int continueBuyCharCount;
    public long buylimittime_char;
    public int continueBuySkillCount;
    public long buylimittime_skill;

    /// <summary>
    /// 25 bytes. The leading bool takes one byte, so the fields after it begin at offsets 1, 5, 13
    /// and 17 from startOffset. Returns startOffset + 25.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        buyfirstTicket_char = BitConverter.ToBoolean(buffer, pos); pos += 1;
        continueBuyCharCount = BitConverter.ToInt32(buffer, pos); pos += 4;
        buylimittime_char = BitConverter.ToInt64(buffer, pos); pos += 8;
        continueBuySkillCount = BitConverter.ToInt32(buffer, pos); pos += 4;
        buylimittime_skill = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }
}


public class USER_GUILD_EVENT_INFO
{
    public long seq;
    public long createtime;
    public int type;
    public long guildSeq;
    public byte[] guildName = new byte[60 + 1];
    public int mcc;
    /// <summary>
    /// Reads 93 bytes, copying the 61-byte guildName into the existing array between guildSeq and
    /// mcc.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        createtime = BitConverter.ToInt64(buffer, pos); pos += 8;
        type = BitConverter.ToInt32(buffer, pos); pos += 4;
        guildSeq = BitConverter.ToInt64(buffer, pos); pos += 8;
        Buffer.BlockCopy(buffer, pos, guildName, 0, guildName.Length); pos += guildName.Length;
        mcc = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}



public class USER_MISSION_COMPLETE_ITEM_INFO
{
    public long seq;
    public int success_value;
    public byte[] mission_index = new byte[32 + 1];
    public long endtime;


    /// <summary>
    /// The wire order is seq, the 33-byte mission_index, endtime, then success_value, which differs
    /// from the declaration order. Follow this method, not the field list, when matching the
    /// layout. Returns startOffset + 53.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        Buffer.BlockCopy(buffer, pos, mission_index, 0, mission_index.Length); pos += mission_index.Length;
        endtime = BitConverter.ToInt64(buffer, pos); pos += 8;
        success_value = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}


public class USE_MAKE_ITEM_PARTS
{
    public long seq;
    public int itemType;
    public long itemValue;

    /// <summary>
    /// Writes 20 bytes (seq, itemType, itemValue), the same layout Decoding reads back.
    /// </summary>
    public byte[] Encoding()
    {
        MemoryStream ret = new MemoryStream();
        ret.Write(BitConverter.GetBytes(seq), 0, 8);
        ret.Write(BitConverter.GetBytes(itemType), 0, 4);
        ret.Write(BitConverter.GetBytes(itemValue), 0, 8);
        return ret.ToArray();
    }

    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        itemType = BitConverter.ToInt32(buffer, pos); pos += 4;
        itemValue = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }

    /// <summary>
    /// Copies the three fields from src_data into this existing instance instead of returning a new
    /// one. A null src_data throws NullReferenceException.
    /// </summary>
    public void Clone(USE_MAKE_ITEM_PARTS src_data)
    {
        seq = src_data.seq;
        itemType = src_data.itemType;
        itemValue = src_data.itemValue;
    }
}

public class USER_MAKE_ITEM_INFO
{
    public long seq;
    public int success_value;
    public byte[] mission_index = new byte[32 + 1];
    public long endtime;
    public int order_index;

    /// <summary>
    /// Reads the same first 53 bytes as USER_MISSION_COMPLETE_ITEM_INFO, including its late
    /// success_value, then a 4-byte order_index, for 57 in total.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        seq = BitConverter.ToInt64(buffer, pos); pos += 8;
        Buffer.BlockCopy(buffer, pos, mission_index, 0, mission_index.Length); pos += mission_index.Length;
        endtime = BitConverter.ToInt64(buffer, pos); pos += 8;
        success_value = BitConverter.ToInt32(buffer, pos); pos += 4;
        order_index = BitConverter.ToInt32(buffer, pos); pos += 4;
        return pos;
    }
}


// 땅을 판 후 결과를 보여줄때
public class PLAYTYPE_RESULT
{
    public int playtype;
    public int result;
    public long earnedJoy;

    /// <summary>
    /// 16 bytes: two ints, then earnedJoy. Returns startOffset + 16.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int pos = startOffset;
        playtype = BitConverter.ToInt32(buffer, pos); pos += 4;
        result = BitConverter.ToInt32(buffer, pos); pos += 4;
        earnedJoy = BitConverter.ToInt64(buffer, pos); pos += 8;
        return pos;
    }
}
