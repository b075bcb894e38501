/*
 * A guild request to accept a mercenary request, carrying userKey and guildSeq and tagged with its
 * SendType.
 */
namespace ObveVik.Packet
{
	public class PacketSendAcceptMercenaryRequest : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendAcceptMercenaryRequest() : base()
		{
			_SendType = SendType.AcceptMercenaryRequest;
		}
	}
}
