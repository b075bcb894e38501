/*
 * Decodes a fixed-layout tournament description with no length prefixes: six ints, three 32-byte
 * raw name blocks, six phase timestamps, begin, wait and end arrays of eight for the stages, a
 * 9-by-5 reward grid and a 16-byte mcc block. Every section has a constant size, so the body
 * always spans 1064 bytes after the header.
 */
using System;

public class P_GC_TOURNAMENT_INFO : PACKET_BASE {
	public int	tournamentID;
	public int	maxPlayerCount;
	public int	maxStageCount;

	public int	state;
	public int	stage;

	public int	mapID;
	
	public long	timestampForRegistrationBegin;
	public long	timestampForRegistrationEnd;
	public long	timestampForDoingMatchBegin;
	public long	timestampForDoingMatchEnd;
	public long	timestampForShowResultBegin;
	public long	timestampForShowResultEnd;

	/// <summary>
	/// These hold raw bytes, not strings. On the wire they come right after mapID and before the
	/// phase timestamps, which differs from the declaration order.
	/// </summary>
	public byte[]	sName = new byte[32];
	public byte[]	sDescription = new byte[32];
	public byte[]	sRule = new byte[32];

	public long[]	timestampForStageBegin = new long[8];

	public int[]	timeForWaiting = new int[8];
	
	public long[]	timestampForStageEnd = new long[8];

	// reward
	public ITEM_BASE[][]	rewards = new ITEM_BASE[9][];

	public byte[]	mcc = new byte[16];
    
    public P_GC_TOURNAMENT_INFO () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        tournamentID = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		maxPlayerCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		maxStageCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		state = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		stage = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		mapID = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		// Each block copies exactly its array length; Buffer.BlockCopy throws if fewer bytes
		// remain in the buffer.
		Buffer.BlockCopy(buffer, offset, sName, 0, sName.Length);
		offset += sName.Length;

		Buffer.BlockCopy(buffer, offset, sDescription, 0, sDescription.Length);
		offset += sDescription.Length;

		Buffer.BlockCopy(buffer, offset, sRule, 0, sRule.Length);
		offset += sRule.Length;

		timestampForRegistrationBegin = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		timestampForRegistrationEnd = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		timestampForDoingMatchBegin = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		timestampForDoingMatchEnd = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		timestampForShowResultBegin = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		timestampForShowResultEnd = BitConverter.ToInt64(buffer, offset);
		offset += 8;

		// The three per-stage arrays take 64, 32 and 64 bytes and must be read in this begin,
		// wait, end order.
		for ( int i = 0 ; i < 8 ; ++i ) {
			timestampForStageBegin[i] = BitConverter.ToInt64(buffer, offset);
			offset += 8;
		}

		for ( int i = 0; i < 8 ; ++i ) {
			timeForWaiting[i] = BitConverter.ToInt32(buffer, offset);
			offset += 4;
		}
		
		for ( int i = 0 ; i < 8 ; ++i ) {
			timestampForStageEnd[i] = BitConverter.ToInt64(buffer, offset);
			offset += 8;
		}

		// Nine rows of five items, each item 16 bytes (4 type, 4 info ID, 8 value), so this grid
		// takes 9 × 5 × 16 = 720 bytes. The loop variable stage is a local that hides the stage
		// field, which keeps the value read earlier.
		for ( int stage = 0 ; stage < 9 ; ++stage ) {
			rewards[stage] = new ITEM_BASE[5];

			for ( int cnt = 0 ; cnt < 5 ; ++cnt ) {
				ITEM_BASE	itemBase = new ITEM_BASE();

				itemBase.itemType = BitConverter.ToInt32(buffer, offset);
				offset += 4;

				itemBase.itemInfoID = BitConverter.ToInt32(buffer, offset);
				offset += 4;

				itemBase.itemValue = BitConverter.ToInt64(buffer, offset);
				offset += 8;

				rewards[stage][cnt] = itemBase;
			}
		}
		// The mcc block is the last 16 bytes of the fixed body.
		Buffer.BlockCopy(buffer, offset, mcc, 0, mcc.Length);
		offset += mcc.Length;
		

        return offset;
    }
}
