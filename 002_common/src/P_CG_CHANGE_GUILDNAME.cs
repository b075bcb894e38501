/*
 * Serializes a guild rename request: the header followed by the whole guildName array.
 */
using System.IO;

public class P_CG_CHANGE_GUILDNAME : PACKET_BASE
{
	/// <summary>
	/// All 61 bytes are sent whatever the name's length, so unused bytes go out as they are.
	/// Replacing the array with one of another length changes the packet size.
	/// </summary>
	public byte[] guildName = new byte[61];
	public P_CG_CHANGE_GUILDNAME()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_CHANGE_GUILDNAME;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(this.guildName, 0, this.guildName.Length);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
