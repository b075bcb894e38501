/*
 * A siege request that places an office bid through the preallocated req_siege_auction_bidding
 * message.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeOfficeBidding : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_auction_bidding req = new common.msg.c2sg.req_siege_auction_bidding();

		public PacketSendSiegeOfficeBidding() : base()
		{
			_SendType = SendType.siege_auction_bidding;
		}
	}
}
