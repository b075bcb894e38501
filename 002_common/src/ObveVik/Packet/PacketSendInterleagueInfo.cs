/*
 * A middleware request whose req message is created with the packet, so callers set its fields
 * directly.
 */
namespace ObveVik.Packet
{
	public class PacketSendInterleagueInfo : BaseMiddleWareSendPacket
	{
		public common.msg.c2w.req_interleague_info req = new common.msg.c2w.req_interleague_info();

		public PacketSendInterleagueInfo() : base()
		{
			_SendType = SendType.middle_interleague_info;
		}
	}
}
