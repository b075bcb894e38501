/*
 * Guild reply for guild mercenary info, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildMercenaryInfo : BaseGuildReceivePacket
	{
		public PacketReceiveGuildMercenaryInfo() : base()
		{
		}
	}
}
