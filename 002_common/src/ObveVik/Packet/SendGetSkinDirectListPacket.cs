/*
 * Request carrying userKey and guildSeq, tagged with the GetSkinDirectList send type.
 */
namespace ObveVik.Packet
{
	public class SendGetSkinDirectListPacket : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public SendGetSkinDirectListPacket() : base()
		{
			_SendType = SendType.GetSkinDirectList;
		}
	}
}
