/*
 * Holds the guild siege history reply, which is left null until RawTextToPacket turns the raw text
 * into rep_siege_get_guild_history.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeGetGuildHistory : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_get_guild_history rep;

		public PacketReceiveSiegeGetGuildHistory() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_get_guild_history>(text);
		}
	}
}
