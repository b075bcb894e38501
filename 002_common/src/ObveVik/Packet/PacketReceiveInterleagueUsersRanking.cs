/*
 * Middleware reply that overrides RawTextToPacket and deserializes the raw text into a users
 * ranking rep with Json.NET.
 */
using Newtonsoft.Json;

namespace ObveVik.Packet
{
	public class PacketReceiveInterleagueUsersRanking : BaseMiddleWareReceivePacket
	{
		public common.msg.w2c.rep_interleague_users_ranking rep;

		public PacketReceiveInterleagueUsersRanking() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			// Assigned first, so it holds even when deserialization fails.
			isNoShowErrorLog = true;
			rep = JsonConvert.DeserializeObject<common.msg.w2c.rep_interleague_users_ranking>(text);
		}
	}
}
