/*
 * A middleware request for interleague user ranking; its req message is allocated up front for
 * callers to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendInterleagueUsersRanking : BaseMiddleWareSendPacket
	{
		public common.msg.c2w.req_interleage_users_ranking req = new common.msg.c2w.req_interleage_users_ranking();

		public PacketSendInterleagueUsersRanking() : base()
		{
			_SendType = SendType.middle_interleague_user_ranking;
		}
	}
}
