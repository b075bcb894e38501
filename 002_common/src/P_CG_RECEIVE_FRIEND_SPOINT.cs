/*
 * Serializes a CG_RECEIVE_FRIEND_SPOINT request: the header, then friend_accountSeq as 8 bytes.
 */
using System;
using System.IO;

public class P_CG_RECEIVE_FRIEND_SPOINT : PACKET_BASE
{
	public long friend_accountSeq;
	public P_CG_RECEIVE_FRIEND_SPOINT()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_RECEIVE_FRIEND_SPOINT;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.friend_accountSeq), 0, 8);
		// size is header length + 8. The header is encoded a second time so it carries this value,
		// then copied over the first bytes.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
