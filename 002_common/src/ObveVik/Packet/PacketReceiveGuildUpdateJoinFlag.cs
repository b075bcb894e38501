/*
 * Guild reply for updating the join flag, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildUpdateJoinFlag : BaseGuildReceivePacket
	{
		public PacketReceiveGuildUpdateJoinFlag() : base()
		{
		}
	}
}
