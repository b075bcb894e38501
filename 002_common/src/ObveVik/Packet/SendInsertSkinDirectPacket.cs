/*
 * Request carrying userKey, guildSeq and the skinID to insert, tagged with InsertSkinDirect.
 */
namespace ObveVik.Packet
{
	public class SendInsertSkinDirectPacket : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public int skinID;

		public SendInsertSkinDirectPacket() : base()
		{
			_SendType = SendType.InsertSkinDirect;
		}
	}
}
