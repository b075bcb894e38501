/*
 * Serializes a make-item request. After the header come the index bytes, then orderIndex, then the
 * encoding of each of the 300 USE_MAKE_ITEM_PARTS entries in the info grid.
 */
using System.IO;
using System;

public class P_CG_USE_MAKE_ITEM : PACKET_BASE
{
	public int orderIndex;
	public byte[] index = new byte[ 32 ];
	public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[10, 30];

	public P_CG_USE_MAKE_ITEM() {
		type = (int)TYPE.C_USE_MAKE_ITEM;

		// Fills all 10×30 slots, so that Encoding never reaches a null entry.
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
		
		// The full index array is written, 32 bytes as allocated, and it comes before orderIndex.
		stream.Write(index, 0, index.Length);

		
		stream.Write(BitConverter.GetBytes(orderIndex), 0, 4);


		// Entries are emitted row by row: info[0,0] through info[0,29], then info[1,0], and so on.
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
