/*
 * A guild request that removes a user, given by userKey, from the mercenary market.
 */
namespace ObveVik.Packet
{
	public class PacketSendRemoveFromMercenaryMarket : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendRemoveFromMercenaryMarket() : base()
		{
			_SendType = SendType.RemoveFromMercenaryMarket;
		}
	}
}
