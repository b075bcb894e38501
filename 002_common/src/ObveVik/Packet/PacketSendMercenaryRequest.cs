/*
 * A guild request for a user's mercenary requests, keyed by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendMercenaryRequest : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendMercenaryRequest() : base()
		{
			_SendType = SendType.MercenaryRequest;
		}
	}
}
