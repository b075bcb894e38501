/*
 * A siege request for match entry, with a req message allocated at construction.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeMatchEntry : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_match_entry req = new common.msg.c2sg.req_siege_match_entry();

		public PacketSendSiegeMatchEntry() : base()
		{
			_SendType = SendType.siege_match_entry;
		}
	}
}
