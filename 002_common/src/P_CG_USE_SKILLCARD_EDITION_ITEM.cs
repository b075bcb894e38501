/*
 * Serializes a request to use a skillcard edition item. The header is followed by the 32-byte
 * index array and then all 300 USE_MAKE_ITEM_PARTS encodings, with one row of 30 written at a
 * time.
 */
using System.IO;

public class P_CG_USE_SKILLCARD_EDITION_ITEM : PACKET_BASE
{
	
	public byte[] index = new byte[ 32 ];
	public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[10, 30];
	
	public P_CG_USE_SKILLCARD_EDITION_ITEM() {
		type = (int)TYPE.C_USE_SKILLCARD_EDITION_ITEM;
		
		// Each slot is filled up front; the Encoding loop below relies on none being null.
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

		// The grid is walked row by row, i from 0 to 9 and j from 0 to 29, giving 300 entries in
		// all.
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
