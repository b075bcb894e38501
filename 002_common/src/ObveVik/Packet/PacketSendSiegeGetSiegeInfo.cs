/*
 * A siege request for siege info; callers fill the req message that is created with the packet.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeGetSiegeInfo : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_info req = new common.msg.c2sg.req_siege_info();

		public PacketSendSiegeGetSiegeInfo() : base()
		{
			_SendType = SendType.siege_info;
		}
	}
}
