/*
 * Guild reply for a guild stamp reward, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildStampReward : BaseGuildReceivePacket
	{
		public PacketReceiveGuildStampReward() : base()
		{
		}
	}
}
