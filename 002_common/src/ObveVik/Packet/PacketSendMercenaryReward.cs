/*
 * A guild request for a user's mercenary reward, keyed by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendMercenaryReward : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendMercenaryReward() : base()
		{
			_SendType = SendType.MercenaryReward;
		}
	}
}
