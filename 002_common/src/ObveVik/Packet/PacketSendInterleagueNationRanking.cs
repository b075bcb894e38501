/*
 * A middleware request for interleague nation ranking; req exists from construction, ready for
 * callers to fill before sending.
 */
namespace ObveVik.Packet
{
	public class PacketSendInterleagueNationRanking : BaseMiddleWareSendPacket
	{
		public common.msg.c2w.req_interleague_nation_ranking req = new common.msg.c2w.req_interleague_nation_ranking();

		public PacketSendInterleagueNationRanking() : base()
		{
			_SendType = SendType.middle_interleague_nation_ranking;
		}
	}
}
