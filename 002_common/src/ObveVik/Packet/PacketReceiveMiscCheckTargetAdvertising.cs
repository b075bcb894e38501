/*
 * Misc reply for checking target advertising, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveMiscCheckTargetAdvertising : BaseMiscReceivePacket
	{
		public PacketReceiveMiscCheckTargetAdvertising() : base()
		{
		}
	}
}
