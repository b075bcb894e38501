/*
 * Holds the office bidding reply as rep_siege_auction_bidding, which is filled only when
 * RawTextToPacket deserializes the raw text.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeOfficeBidding : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_auction_bidding rep;

		public PacketReceiveSiegeOfficeBidding() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_auction_bidding>(text);
		}
	}
}
