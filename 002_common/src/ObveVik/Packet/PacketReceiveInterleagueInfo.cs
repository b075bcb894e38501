/*
 * Middleware reply that overrides RawTextToPacket and deserializes the whole text into rep with
 * Json.NET.
 */
using Newtonsoft.Json;

namespace ObveVik.Packet
{
	public class PacketReceiveInterleagueInfo : BaseMiddleWareReceivePacket
	{
		public common.msg.w2c.rep_interleague_info rep;

		public PacketReceiveInterleagueInfo() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			// Set before deserializing, so the flag is already on if the next line throws.
			isNoShowErrorLog = true;
			rep = JsonConvert.DeserializeObject<common.msg.w2c.rep_interleague_info>(text);
		}
	}
}
