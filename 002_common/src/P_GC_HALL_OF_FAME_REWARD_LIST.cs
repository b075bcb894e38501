/*
 * Decodes two packets. One carries a count-prefixed list of Int32 ids. The other carries a single
 * Int32 id followed by a nested mail record, whose own Decoding decides where the packet ends.
 */
using System.Collections.Generic;
using System;
	
public class P_GC_HALL_OF_FAME_REWARD_LIST : PACKET_BASE
{
    public int listCount;
    public List<int> rewardList = new List<int>();

    public P_GC_HALL_OF_FAME_REWARD_LIST()
    {
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        listCount = BitConverter.ToInt32( buffer, offset );
        offset += sizeof(Int32);

        // A count of zero or less reads nothing more. Values are appended, so decoding twice into
        // the same instance adds to the earlier entries.
        for ( int i = 0 ; i < listCount ; ++i )
        {
            int tourID = BitConverter.ToInt32( buffer, offset );
            offset += sizeof( Int32 );

            rewardList.Add( tourID );
        }
        return offset;
    }
}

public class P_GC_HALL_OF_FAME_REWARD : PACKET_BASE
{
    public int tournamentID;
    public USER_MAIL_INFO rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_HALL_OF_FAME_REWARD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        tournamentID = BitConverter.ToInt32( buffer, offset );
        offset += sizeof( Int32 );

        // The returned offset comes from USER_MAIL_INFO.Decoding, so this packet's length depends
        // on that record's layout.
        offset = rewardMailInfo.Decoding( buffer, offset );

        return offset;
    }
}
