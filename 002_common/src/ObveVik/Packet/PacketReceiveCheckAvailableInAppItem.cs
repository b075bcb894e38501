/*
 * Billing reply for checking an in-app item, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveCheckAvailableInAppItem : BaseBillingReceivePacket
	{
		public PacketReceiveCheckAvailableInAppItem() : base()
		{
		}
	}
}
