/*
 * Middleware reply that overrides RawTextToPacket and deserializes the raw text into a nation
 * ranking rep with Json.NET.
 */
using Newtonsoft.Json;

namespace ObveVik.Packet
{
	public class PacketReceiveInterleagueNationRanking : BaseMiddleWareReceivePacket
	{
		public common.msg.w2c.rep_interleague_nation_ranking rep;

		public PacketReceiveInterleagueNationRanking() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			// Assigned first, so it holds even when deserialization fails.
			isNoShowErrorLog = true;
			rep = JsonConvert.DeserializeObject<common.msg.w2c.rep_interleague_nation_ranking>(text);
		}
	}
}
