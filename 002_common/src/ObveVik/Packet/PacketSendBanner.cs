/*
 * An atom request for banners that has no fields; the constructor only sets its SendType.
 */
namespace ObveVik.Packet
{
	public class PacketSendBanner : BaseAtomSendPacket
	{
		public PacketSendBanner() : base()
		{
			_SendType = SendType.Banner;
		}
	}
}
