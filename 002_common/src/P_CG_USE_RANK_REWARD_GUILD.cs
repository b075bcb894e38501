/*
 * Serializes a guild rank reward request: the header, then the whole week_rankname array.
 */
using System.IO;

public class P_CG_USE_RANK_REWARD_GUILD : PACKET_BASE
{
	/// <summary>
	/// This buffer is fixed at 51 bytes, unlike the 61-byte guild names. All 51 bytes go out, so
	/// size is header length + 51.
	/// </summary>
	public byte[] week_rankname = new byte[51];
	public P_CG_USE_RANK_REWARD_GUILD()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_RANK_REWARD_GUILD;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(this.week_rankname, 0, this.week_rankname.Length);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
