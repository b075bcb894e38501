/*
 * Guild reply for writing the guild introduction, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildIntroduceWrite : BaseGuildReceivePacket
	{
		public PacketReceiveGuildIntroduceWrite() : base()
		{
		}
	}
}
