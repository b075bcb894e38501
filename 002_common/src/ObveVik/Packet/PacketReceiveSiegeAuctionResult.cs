/*
 * Holds the siege auction result reply, which stays null until RawTextToPacket deserializes the
 * text through the base's generic overload.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeAuctionResult : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_auction_result rep;

		public PacketReceiveSiegeAuctionResult() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_auction_result>(text);
		}
	}
}
