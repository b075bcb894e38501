/*
 * A guild request for one page of the mercenary market.
 */
namespace ObveVik.Packet
{
	public class PacketSendMercenaryMerket : BaseGuildSendPacket
	{
		public int page;

		public PacketSendMercenaryMerket() : base()
		{
			_SendType = SendType.MercenaryMarket;
		}
	}
}
