/*
 * Misc reply for item probability info, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveMiscGetItemProbabilityInfo : BaseMiscReceivePacket
	{
		public PacketReceiveMiscGetItemProbabilityInfo() : base()
		{
		}
	}
}
