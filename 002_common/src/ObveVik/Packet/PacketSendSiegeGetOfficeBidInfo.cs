/*
 * A siege request for office bid info, with a req message created up front for callers to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeGetOfficeBidInfo : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_office_bid_info req = new common.msg.c2sg.req_siege_office_bid_info();

		public PacketSendSiegeGetOfficeBidInfo() : base()
		{
			_SendType = SendType.siege_office_bid_info;
		}
	}
}
