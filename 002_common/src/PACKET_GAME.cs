/*
 * Turns server-to-client game messages from a byte buffer into objects. Each class extends
 * PACKET_GAME_BASE. Its Decoding first lets the base class read its own part, then reads the
 * class's fields back to back with BitConverter and returns the offset just past the last byte it
 * read. Each step starts at the offset the previous one returned, so the order of reads in
 * Decoding is the wire layout, with no padding or length prefixes between fields. Nested records,
 * as in the mini battle result, are decoded by handing them the running offset. Only
 * P_GC_RUN_GOODS also writes itself out, with an Encoding that mirrors its Decoding.
 */
using System;
using System.IO;

/// <summary>
/// Payload after the base part is 8 bytes: blockID at +0 and causeType at +4. Both are Int32 in the
/// byte order BitConverter uses on the running machine. The empty constructor leaves both at 0
/// until Decoding runs.
/// </summary>
public class P_GC_MOVE_TO_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int causeType;
	public P_GC_MOVE_TO_BLOCK()
	{
	}

	/// <summary>
	/// If the buffer ends before a field, BitConverter throws. Fields read before that point keep
	/// their new values, so a failed decode can leave the object partly updated.
	/// </summary>
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// The constructor's -1 values mark blockID and grade as not yet received. Decoding overwrites
/// both, so -1 survives only on an object that was never decoded or whose decode threw before
/// reaching that field.
/// </summary>
public class P_GC_GET_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int grade;
	public P_GC_GET_BLOCK()
	{
		this.blockID = -1;
		this.grade = -1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.grade = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 20 bytes. The Int64 owner ID comes first, so blockID sits at +8, grade at +12 and
/// causeType at +16. causeType gets no -1 in the constructor and stays 0 until decoded, unlike the
/// other three fields.
/// </summary>
public class P_GC_CHANGE_BLOCK_OWNER : PACKET_GAME_BASE
{
	public long newOwnerID;
	public int blockID;
	public int grade;
	public int causeType;
	public P_GC_CHANGE_BLOCK_OWNER()
	{
		this.newOwnerID = -1L;
		this.blockID = -1;
		this.grade = -1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.newOwnerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.grade = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 12 bytes: blockID at +0, grade at +4, causeType at +8. All three start at -1 until
/// decoded.
/// </summary>
public class P_GC_CHANGE_BLOCK_GRADE : PACKET_GAME_BASE
{
	public int blockID;
	public int grade;
	public int causeType;
	public P_GC_CHANGE_BLOCK_GRADE()
	{
		this.blockID = -1;
		this.grade = -1;
		this.causeType = -1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.grade = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 50 bytes: five Int64 values (40), two Int32 (8) and two one-byte flags (2).
/// Declaration order matches wire order in this class, so the field list can be checked against
/// Decoding line by line.
/// </summary>
public class P_GC_MOVE_MONEY : PACKET_GAME_BASE
{
	public long fromId;
	public long toId;
	public long fromBeforeMoney;
	public long toBeforeMoney;
	public long amount;
	public int causeType;
	public int causeValue;
	public bool fromJoy;
	public bool toJoy;
	public P_GC_MOVE_MONEY()
	{
		this.fromId = -1L;
		this.toId = -1L;
		this.amount = 0L;
		this.fromJoy = false;
		this.toJoy = false;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.fromId = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.toId = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.fromBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.toBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.amount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// BitConverter.ToBoolean reads a single byte and yields true for any nonzero value. That
		// is why the offset advances by one here rather than by four.
		this.fromJoy = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.toJoy = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}

/// <summary>
/// Carries three transfers in fixed three-slot arrays. The arrays are allocated once per object and
/// refilled in place by every Decoding, so a caller holding one of them sees it change when the
/// packet is decoded again.
/// </summary>
public class P_GC_MOVE_MONEY_SIMULTANEOUSLY : PACKET_GAME_BASE
{
	public int causeType;

	public long[] fromIdList = new long[3];

	public long[] toIdList = new long[3];

	public long[] amountList = new long[3];
	public P_GC_MOVE_MONEY_SIMULTANEOUSLY()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		// The wire groups by field, not by transfer: all three source IDs (24 bytes), then all
		// three targets, then all three amounts. Transfer i is fromIdList[i], toIdList[i] and
		// amountList[i], read from +8i, +24+8i and +48+8i.
		for (int i = 0; i < 3; i++)
		{
			this.fromIdList[i] = (BitConverter.ToInt64(buffer, offset));
			offset += 8;
		}
		for (int j = 0; j < 3; j++)
		{
			this.toIdList[j] = (BitConverter.ToInt64(buffer, offset));
			offset += 8;
		}
		for (int k = 0; k < 3; k++)
		{
			this.amountList[k] = (BitConverter.ToInt64(buffer, offset));
			offset += 8;
		}
		// causeType is declared first but comes last on the wire, at +72 after the 72 bytes of
		// lists. This gives a 76-byte payload.
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 40 bytes: four Int64 values and an 8-byte double. discountValue is a double here,
/// while P_GC_SELECT_PRISON_BREAK_WAY and P_GC_PAY_TAX read a 4-byte Int32 of the same name, so the
/// widths are not interchangeable.
/// </summary>
public class P_GC_PAY_TOLL : PACKET_GAME_BASE
{
	public long toId;
	public long fromBeforeMoney;
	public long toBeforeMoney;
	public long amount;
	public double discountValue;
	public P_GC_PAY_TOLL()
	{
		this.toId = -1L;
		this.amount = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.toId = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.fromBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.toBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.amount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.discountValue = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 10 bytes: two Int32 IDs followed by two one-byte flags.
/// </summary>
public class P_GC_TAKE_SKILLCARD : PACKET_GAME_BASE
{
	public int skillID;
	public int enchatAbilityID;
	public bool useSkillWhenDraw;
	public bool isInfinitySkill;
	public P_GC_TAKE_SKILLCARD()
	{
		this.skillID = (-1);
		this.enchatAbilityID = (-1);
		this.useSkillWhenDraw = false;
		this.isInfinitySkill = false;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.skillID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.enchatAbilityID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.useSkillWhenDraw = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.isInfinitySkill = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int32, skillIdx, at +0, for 4 bytes in total.
/// </summary>
public class P_GC_REMOVE_SKILLCARD : PACKET_GAME_BASE
{
	public int skillIdx;
	public P_GC_REMOVE_SKILLCARD()
	{
		this.skillIdx = -1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.skillIdx = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 30 bytes: four Int32 (16), the Int64 target player at +16, the Int32 target block at
/// +24, and two one-byte flags at +28 and +29.
/// </summary>
public class P_GC_USE_SKILLCARD : PACKET_GAME_BASE
{
	/// <summary>
	/// The members take the default values 0 and 1. result is stored as a raw int, so compare it by
	/// casting, e.g. result == (int)Result.RC_SUCCESS tests for 0. Values other than 0 and 1 are
	/// kept exactly as read.
	/// </summary>
	public enum Result
	{
		RC_SUCCESS,
		RC_ERROR
	}

	public int result;
	public int skillIndex;
	public int skillId;
	public int enchantAbilityId;
	public long targetPlayerID;
	public int targetBlockID;
	public bool isCharSkill;
	public bool isActiveInfinity;
	/// <summary>
	/// Only skillId, targetPlayerID and isActiveInfinity get explicit defaults. result starts at 0,
	/// which equals RC_SUCCESS before any decode has run.
	/// </summary>
	public P_GC_USE_SKILLCARD()
	{
		this.skillId = -1;
		this.targetPlayerID = -1L;
		this.isActiveInfinity = false;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.result = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.skillIndex = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.skillId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.enchantAbilityId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.targetBlockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.isCharSkill = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.isActiveInfinity = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}

/// <summary>
/// Payload is 16 bytes: two Int64 values, toBeforeMoney at +0 and lottoMoney at +8.
/// </summary>
public class P_GC_LOTTO : PACKET_GAME_BASE
{
	public long toBeforeMoney;
	public long lottoMoney;
	public P_GC_LOTTO()
	{
		this.lottoMoney = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.toBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.lottoMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 8 bytes: buyoutCount at +0 and causeType at +4.
/// </summary>
public class P_GC_CHANGE_BUYOUT_COUNT : PACKET_GAME_BASE
{
	public int buyoutCount;
	public int causeType;
	public P_GC_CHANGE_BUYOUT_COUNT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.buyoutCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// increaseGrade starts at 1 rather than a -1 marker, so an undecoded object holds 1 there.
/// Decoding replaces it with whatever Int32 the buffer holds. The payload is 8 bytes.
/// </summary>
public class P_GC_PASS_START : PACKET_GAME_BASE
{
	public int blockId;
	public int increaseGrade;
	public P_GC_PASS_START()
	{
		this.blockId = -1;
		this.increaseGrade = 1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.increaseGrade = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 8 bytes: blockId at +0 and remainedCount at +4.
/// </summary>
public class P_GC_ON_PRISON : PACKET_GAME_BASE
{
	public int blockId;
	public int remainedCount;
	public P_GC_ON_PRISON()
	{
		this.blockId = -1;
		this.remainedCount = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.remainedCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 12 bytes: the Int64 breakCharge, then an Int32 discountValue at +8.
/// </summary>
public class P_GC_SELECT_PRISON_BREAK_WAY : PACKET_GAME_BASE
{
	public long breakCharge;
	public int discountValue;
	public P_GC_SELECT_PRISON_BREAK_WAY()
	{
		this.breakCharge = 0L;
		this.discountValue = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.breakCharge = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.discountValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 13 bytes and unaligned: the one-byte enable flag at +4 pushes the Int64 value to +5.
/// BitConverter reads from any index, so the packed layout needs no padding. Inserting or widening
/// a field before value shifts it.
/// </summary>
public class P_GC_ON_CROSS_BLOCK : PACKET_GAME_BASE
{
	public int blockType;
	public bool enable;
	public long value;
	public P_GC_ON_CROSS_BLOCK()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.enable = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.value = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 40 bytes in declaration order: Int32, Int32, Int64, Int64, Int32, Int32, Int64.
/// targetMiniBattlePlayer is read as an Int64 at +32.
/// </summary>
public class P_GC_ON_MINI_BATTLE : PACKET_GAME_BASE
{
	public int curMiniBattleMultiplyValue;
	public int curMiniBattlePlayerCount;
	public long curMiniBattleSuccessReward;
	public long curMiniBattleFailReward;
	public int multiplyValueByDice;
	public int multiplyValueBySKill;
	public long targetMiniBattlePlayer;
	public P_GC_ON_MINI_BATTLE()
	{
		this.curMiniBattleMultiplyValue = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.curMiniBattleMultiplyValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.curMiniBattlePlayerCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.curMiniBattleSuccessReward = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.curMiniBattleFailReward = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.multiplyValueByDice = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.multiplyValueBySKill = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.targetMiniBattlePlayer = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int32, select, for 4 bytes.
/// </summary>
public class P_GC_MINI_BATTLE_SELECT : PACKET_GAME_BASE
{
	public int select;
	public P_GC_MINI_BATTLE_SELECT()
	{
		this.select = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.select = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// resultList holds four null slots until Decoding runs, so reading its entries from an undecoded
/// packet yields null.
/// </summary>
public class P_GC_MINI_BATTLE_RESULT : PACKET_GAME_BASE
{
	public int selectResult;
	public MINI_BATTLE_RESULT_PLAYER_INFO[] resultList = new MINI_BATTLE_RESULT_PLAYER_INFO[4];
	
	public P_GC_MINI_BATTLE_RESULT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		// Each entry is a new object whose own Decoding returns the offset after it. The size of
		// an entry is therefore decided by MINI_BATTLE_RESULT_PLAYER_INFO, and selectResult is
		// read wherever the fourth entry ends. Entries are replaced rather than reused, so
		// references taken from an earlier decode keep their old values.
		for (int i = 0; i < 4; i++)
		{
			this.resultList[i] = new MINI_BATTLE_RESULT_PLAYER_INFO();
			offset = this.resultList[i].Decoding(buffer, offset);
		}
		// selectResult is declared first but comes after all four entries on the wire.
		this.selectResult = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int32, goldCowStep, for 4 bytes.
/// </summary>
public class P_GC_ON_GOLD_COW : PACKET_GAME_BASE
{
	public int goldCowStep;
	public P_GC_ON_GOLD_COW()
	{
		this.goldCowStep = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.goldCowStep = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 12 bytes of three Int32. The constructor's zeros equal the defaults the fields would
/// have anyway.
/// </summary>
public class P_GC_SKILL_ENCHANT_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int multipleValue;
	public int limitCycle;
	public P_GC_SKILL_ENCHANT_BLOCK()
	{
		this.blockID = 0;
		this.multipleValue = 0;
		this.limitCycle = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.multipleValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.limitCycle = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 44 bytes: Int64, Int64, Int32, Int32, Int64, Int64, Int32. originalAmount and
/// curAmount are both taken as delivered; nothing here derives them from baseTax, buildingCount or
/// discountValue.
/// </summary>
public class P_GC_PAY_TAX : PACKET_GAME_BASE
{
	public long fromBeforeMoney;
	public long baseTax;
	public int buildingCount;
	public int discountValue;
	public long originalAmount;
	public long curAmount;
	public int causeType;
	public P_GC_PAY_TAX()
	{
		this.curAmount = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.fromBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.baseTax = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.buildingCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.discountValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.originalAmount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.curAmount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 16 bytes: fromBeforeMoney at +0 and charge at +8.
/// </summary>
public class P_GC_PAY_PRISON_BREAK_CHARGE : PACKET_GAME_BASE
{
	public long fromBeforeMoney;
	public long charge;
	public P_GC_PAY_PRISON_BREAK_CHARGE()
	{
		this.charge = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.fromBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.charge = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Same 16-byte shape as P_GC_LOTTO: toBeforeMoney at +0, then amount at +8.
/// </summary>
public class P_GC_GET_REWARD : PACKET_GAME_BASE
{
	public long toBeforeMoney;
	public long amount;
	public P_GC_GET_REWARD()
	{
		this.amount = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.toBeforeMoney = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.amount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 20 bytes: Int32 exp at +0, Int64 ladderpoint at +4 (unaligned), causeType at +12 and
/// causeID at +16.
/// </summary>
public class P_GC_BANKRUPT : PACKET_GAME_BASE
{
	public int exp;
	public long ladderpoint;
	public int causeType;
	public int causeID;
	public P_GC_BANKRUPT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.exp = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.ladderpoint = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int32, blockId, for 4 bytes.
/// </summary>
public class P_GC_BUYOUT : PACKET_GAME_BASE
{
	public int blockId;
	public P_GC_BUYOUT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Has no payload of its own. Decoding returns exactly the offset at which the base part ends, so
/// the packet carries nothing beyond what PACKET_GAME_BASE reads.
/// </summary>
public class P_GC_USE_BUYOUT : PACKET_GAME_BASE
{
	public P_GC_USE_BUYOUT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		return offset;
	}
}

/// <summary>
/// Payload is 9 bytes with the one-byte flag first, so blockId is at +1 and stackCount at +5.
/// </summary>
public class P_GC_BETTING : PACKET_GAME_BASE
{
	public bool enable;
	public int blockId;
	public int stackCount;
	public P_GC_BETTING()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.enable = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.blockId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.stackCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int64, amount, for 8 bytes.
/// </summary>
public class P_GC_LOAN : PACKET_GAME_BASE
{
	public long amount;
	public P_GC_LOAN()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.amount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Same 8-byte layout as P_GC_LOAN. The only difference in this code is that the constructor sets
/// amount to 0 explicitly, which is also its default.
/// </summary>
public class P_GC_LOAN_RESULT : PACKET_GAME_BASE
{
	public long amount;
	public P_GC_LOAN_RESULT()
	{
		this.amount = 0L;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.amount = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 41 bytes: blockID +0, buffType +4, double buffValue +8, Int64 triggerPlayerID +16,
/// turnCount +24, flag isImmortal +28, causeType +29, double additionalData +33.
/// </summary>
public class P_GC_ADD_BUFF_TO_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int buffType;
	public double buffValue;
	public long triggerPlayerID;
	public int turnCount;
	public bool isImmortal;
	public int causeType;
	public double additionalData;
	public P_GC_ADD_BUFF_TO_BLOCK()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffValue = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		this.triggerPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.turnCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.isImmortal = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.additionalData = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Uses byte for byte the same 41-byte layout as P_GC_ADD_BUFF_TO_BLOCK, with the last double named
/// additional. The two Decoding methods are separate, so a change to one layout does not carry over
/// to the other.
/// </summary>
public class P_GC_MODIFY_BUFF_FROM_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int buffType;
	public double buffValue;
	public long triggerPlayerID;
	public int turnCount;
	public bool isImmortal;
	public int causeType;
	public double additional;
	public P_GC_MODIFY_BUFF_FROM_BLOCK()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffValue = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		this.triggerPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.turnCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.isImmortal = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.additional = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 12 bytes: blockID, buffType and refreshMultipleValue, each an Int32.
/// </summary>
public class P_GC_REMOVE_BUFF_FROM_BLOCK : PACKET_GAME_BASE
{
	public int blockID;
	public int buffType;
	public int refreshMultipleValue;
	public P_GC_REMOVE_BUFF_FROM_BLOCK()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.blockID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.refreshMultipleValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 52 bytes: Int64 target +0, buffType +8, double buffValue +12, Int64 trigger +20,
/// turnCount +28, causeType +32, causeId +36, double additionalData +40, enableSecondDice +48.
/// enableSecondDice is a full Int32 here, not a one-byte bool.
/// </summary>
public class P_GC_ADD_BUFF_TO_CHAR : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int buffType;
	public double buffValue;
	public long triggerPlayerID;
	public int turnCount;
	public int causeType;
	public int causeId;
	public double additionalData;
	public int enableSecondDice;
	public P_GC_ADD_BUFF_TO_CHAR()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.buffType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffValue = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		this.triggerPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.turnCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.additionalData = BitConverter.ToDouble(buffer, offset);
		offset += 8;
		this.enableSecondDice = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 20 bytes: the Int64 target at +0, then buffType, buffSlotNum and enableSecondDice as
/// Int32 at +8, +12 and +16.
/// </summary>
public class P_GC_REMOVE_BUFF_FROM_CHAR : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int buffType;
	public int buffSlotNum;
	public int enableSecondDice;
	public P_GC_REMOVE_BUFF_FROM_CHAR()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.buffType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.buffSlotNum = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.enableSecondDice = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 24 bytes: the Int64 target at +0, followed by four Int32 values at +8, +12, +16 and
/// +20.
/// </summary>
public class P_GC_ADD_ABILITY_BUFF_TO_CHAR : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int abilityType;
	public int abilityValue;
	public int abilityTurnCount;
	public int causeType;
	public P_GC_ADD_ABILITY_BUFF_TO_CHAR()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.abilityType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.abilityValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.abilityTurnCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.causeType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int64, targetPlayerID, for 8 bytes.
/// </summary>
public class P_GC_REMOVE_ABILITY_BUFF_FROM_CHAR : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public P_GC_REMOVE_ABILITY_BUFF_FROM_CHAR()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}

/// <summary>
/// Payload is 12 bytes: the Int64 target at +0 and the Int32 grade at +8.
/// </summary>
public class P_GC_SET_MAP_ABILITY_GRADE : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int grade;
	public P_GC_SET_MAP_ABILITY_GRADE()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.grade = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 16 bytes of four Int32. The three args are stored as raw values with no
/// interpretation in this class.
/// </summary>
public class P_GC_SHOW_POPUP : PACKET_GAME_BASE
{
	public int popupType;
	public int arg1;
	public int arg2;
	public int arg3;
	public P_GC_SHOW_POPUP()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.popupType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.arg1 = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.arg2 = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.arg3 = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is a single Int32, remainedCount, for 4 bytes.
/// </summary>
public class P_GC_MOON_INFO : PACKET_GAME_BASE
{
	public int remainedCount;
	public P_GC_MOON_INFO()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.remainedCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}

/// <summary>
/// Payload is 17 bytes: the Int64 target at +0, abilityType at +8, arg at +12 and the one-byte flag
/// at +16.
/// </summary>
public class P_GC_INVOKE_ABILITY : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int abilityType;
	public int arg;
	public bool isCharAbility;
	public P_GC_INVOKE_ABILITY()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.targetPlayerID = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.abilityType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.arg = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.isCharAbility = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}

/// <summary>
/// The only class here that both reads and writes its payload. Decoding and Encoding handle the
/// same eight fields in the same order, 40 bytes after the base part, so a packet encoded here
/// decodes back to the same values, provided PACKET_GAME_BASE round-trips its own part.
/// </summary>
public class P_GC_RUN_GOODS : PACKET_GAME_BASE
{
	public long targetPlayerID;
	public int goodsID;
	public int slotIdx;
	public int remainCount;
	public int transcendAbilityId;
	public int activeDefeceGoodsId;
	public long activeDefeceGoodsPlayerId;
	public int activeDefenceTranscendAbilityId;
	public P_GC_RUN_GOODS()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		this.targetPlayerID = BitConverter.ToInt64(buffer, index);
		index += 8;
		this.goodsID = BitConverter.ToInt32(buffer, index);
		index += 4;
		this.slotIdx = BitConverter.ToInt32(buffer, index);
		index += 4;
		this.remainCount = BitConverter.ToInt32(buffer, index);
		index += 4;
		this.transcendAbilityId = BitConverter.ToInt32(buffer, index);
		index += 4;
		this.activeDefeceGoodsId = BitConverter.ToInt32(buffer, index);
		index += 4;
		this.activeDefeceGoodsPlayerId = BitConverter.ToInt64(buffer, index);
		index += 8;
		this.activeDefenceTranscendAbilityId = BitConverter.ToInt32(buffer, index);
		index += 4;
		return index;
	}

	/// <summary>
	/// Builds the packet in two passes because the base part must carry the total size. The first
	/// base.Encoding call only reserves room, the payload follows, size is set to the stream
	/// length, and a second base.Encoding overwrites the start of the stream.
	/// </summary>
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.targetPlayerID), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.goodsID), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.slotIdx), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.remainCount), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.transcendAbilityId), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.activeDefeceGoodsId), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.activeDefeceGoodsPlayerId), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.activeDefenceTranscendAbilityId), 0, 4);
		// The stream length includes the base bytes. With a base part of H bytes, size becomes H +
		// 40.
		this.size = (int)memoryStream.Length;
		// Encoding the base again after size is set is what puts the real length into it. The
		// overwrite lines up only if base.Encoding returns the same number of bytes both times; a
		// different length would overwrite payload bytes or leave the first copy's bytes behind.
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		// ToArray returns every written byte regardless of the current position, so seeking back
		// to 0 for the overwrite does not cut off the payload.
		return memoryStream.ToArray();
	}
}
