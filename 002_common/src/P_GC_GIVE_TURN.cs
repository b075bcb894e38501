/*
 * Decodes a game-packet body of one Int64 followed by five Int32 values, 28 bytes in all. The
 * values are read into the public fields in declaration order.
 */
using System;

public class P_GC_GIVE_TURN : PACKET_GAME_BASE
{
	public Int64 toId = 0;
	public Int32 remainedCycle = 0;
    // 미니게임 강제발동 배수 정보
    public Int32 curMiniBattleMultiplyValue = 0;
	public Int32 diceNum = 0;
	public Int32 diceId = 0;
	public int enableSecondDice = -1;// -1:not, 1:true

	public P_GC_GIVE_TURN() : base()
	{
		// Until Decoding runs, toId reads -1 rather than the field's initial 0. A successful
		// Decoding overwrites every field.
		toId = -1;
		diceNum = 0;
		diceId = 0;
		enableSecondDice = -1;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;

		offset = base.Decoding(buffer, offset);
		toId = BitConverter.ToInt64(buffer, offset);					offset += sizeof(Int64);
		remainedCycle = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);


        // This value sits between remainedCycle and diceNum on the wire. Moving the read would
        // shift every later field by 4 bytes.
        curMiniBattleMultiplyValue = BitConverter.ToInt32(buffer, offset);  offset += sizeof(Int32);

        diceNum = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		diceId = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		enableSecondDice = BitConverter.ToInt32(buffer, offset);    offset += sizeof(Int32);

		return offset;
	}

}
