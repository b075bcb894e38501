/*
 * Holds the office bid info reply, deserialized from raw text into rep_siege_office_bid_info by
 * the base generic overload.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeGetOfficeBidInfo : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_office_bid_info rep;

		public PacketReceiveSiegeGetOfficeBidInfo() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_office_bid_info>(text);
		}
	}
}
