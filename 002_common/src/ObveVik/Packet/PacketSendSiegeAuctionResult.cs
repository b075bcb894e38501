/*
 * A siege request for the auction result; its req message is created with the packet for callers
 * to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeAuctionResult : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_auction_result req = new common.msg.c2sg.req_siege_auction_result();

		public PacketSendSiegeAuctionResult() : base()
		{
			_SendType = SendType.siege_auction_result;
		}
	}
}
