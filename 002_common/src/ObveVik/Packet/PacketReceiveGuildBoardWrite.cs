/*
 * Guild reply for writing a board post, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildBoardWrite : BaseGuildReceivePacket
	{
		public PacketReceiveGuildBoardWrite() : base()
		{
		}
	}
}
