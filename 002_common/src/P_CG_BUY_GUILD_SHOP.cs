/*
 * Serializes a guild-shop purchase request. The base header is followed by shopLevel, productID,
 * userItemSeq and shopType in host byte order. Once size holds the total length, the header is
 * encoded again over offset 0.
 */
using System.IO;
using System;

public class P_CG_BUY_GUILD_SHOP : PACKET_BASE
{
	public int shopLevel;
	public int productID;
	public long userItemSeq;
	public int shopType;

	public P_CG_BUY_GUILD_SHOP() {
		type = (int)TYPE.CG_BUY_GUILD_SHOP;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);

		stream.Write(BitConverter.GetBytes(shopLevel), 0, 4);
		stream.Write(BitConverter.GetBytes(productID), 0, 4);
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
		stream.Write(BitConverter.GetBytes(shopType), 0, 4);
	
		// The total is the header plus 4+4+8+4 = 20 payload bytes.
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
