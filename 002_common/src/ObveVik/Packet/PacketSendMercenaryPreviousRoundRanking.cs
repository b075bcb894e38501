/*
 * A guild request for the previous round's mercenary ranking between beginRank and endRank.
 */
namespace ObveVik.Packet
{
	public class PacketSendMercenaryPreviousRoundRanking : BaseGuildSendPacket
	{
		public int beginRank;
		public int endRank;

		public PacketSendMercenaryPreviousRoundRanking() : base()
		{
			_SendType = SendType.MercenaryPreviousRoundRanking;
		}
	}
}
