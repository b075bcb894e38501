/*
 * A siege request for the time table, with a req message created at construction for callers.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeTimeTable : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_time_table req = new common.msg.c2sg.req_siege_time_table();

		public PacketSendSiegeTimeTable() : base()
		{
			_SendType = SendType.siege_time_table;
		}
	}
}
