/*
 * Serializes a request to use a mission-complete item. The header is followed by the 32-byte index
 * array and then the encodings of the 300 USE_MAKE_ITEM_PARTS entries, row by row.
 */
using System.IO;

public class P_CG_USE_MISSION_COMPLETE_ITEM : PACKET_BASE
{
	
	public byte[] index = new byte[ 32 ];
	public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[ 10, 30 ];
	
	public P_CG_USE_MISSION_COMPLETE_ITEM() {
		type = (int)TYPE.C_USE_MISSION_COMPLETE_ITEM;

		// Every grid slot is created here, so Encoding can call Encoding on each entry without a
		// null check.
		for( int i = 0 ; i < 10 ; ++i )
		{
			for( int j = 0 ; j < 30 ; ++j )
			{	
				info[ i, j ] = new USE_MAKE_ITEM_PARTS();
			}
		}
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		stream.Write(index, 0, index.Length);

		// The order is i outer and j inner, so info[0,29] comes just before info[1,0].
		for( int i = 0 ; i < 10 ; ++i )
		{
			for( int j = 0 ; j < 30 ; ++j )
			{	
				byte[] buffer2 = info[ i, j ].Encoding();
				stream.Write(buffer2, 0, buffer2.Length);	
			}
		}

		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
