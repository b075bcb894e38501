/*
 * A guild request that sends a mercenary request to mercenaryUserKey from a user in guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendToMercenaryRequest : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long mercenaryUserKey;

		public PacketSendToMercenaryRequest() : base()
		{
			_SendType = SendType.SendMercenaryRequest;
		}
	}
}
