/*
 * A siege request for guild history; its req message exists from construction for callers to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeGetGuildHistory : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_get_guild_history req = new common.msg.c2sg.req_siege_get_guild_history();

		public PacketSendSiegeGetGuildHistory() : base()
		{
			_SendType = SendType.siege_get_guild_history;
		}
	}
}
