/*
 * A siege request for the siege result; callers fill its preallocated req message.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeResult : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_result req = new common.msg.c2sg.req_siege_result();

		public PacketSendSiegeResult() : base()
		{
			_SendType = SendType.siege_result;
		}
	}
}
