/*
 * Decodes a dice throw from a game-packet body: seven Int32 values (three dice, jump, two control
 * values and an id) followed by a one-byte flag, 29 bytes in all.
 */
using System;

public class P_GC_THROW_DICE : PACKET_GAME_BASE
{
	public Int32 dice1,		dice2,		dice3;
	public Int32 jump;
	public Int32 curDiceCtrlValue, diceCtrlAbilityValue;
    public Int32 throwDiceId;
	public bool successControl;

	public P_GC_THROW_DICE() : base()
	{
		// Every field starts at zero or false, and a successful Decoding overwrites all of them.
		dice1 = 0;
		dice2 = 0;
		dice3 = 0;

		jump = 0;
		curDiceCtrlValue = 0;
		diceCtrlAbilityValue = 0;
        throwDiceId = 0;

        successControl = false;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;

		offset = base.Decoding(buffer, offset);
		
		dice1 = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		dice2 = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		dice3 = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		
		jump = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		curDiceCtrlValue = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		diceCtrlAbilityValue = BitConverter.ToInt32(buffer, offset);    offset += sizeof(Int32);
        throwDiceId = BitConverter.ToInt32(buffer, offset);             offset += sizeof(Int32);

        // Read at +28, this one-byte flag ends the body, so any appended field would start at +29.
        successControl = BitConverter.ToBoolean(buffer, offset);	offset += sizeof(Boolean);

		return offset;
	}
}
