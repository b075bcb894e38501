/*
 * An atom request for image notices, carrying lv, vip and uid.
 */
namespace ObveVik.Packet
{
	public class PacketSendImageNotice : BaseAtomSendPacket
	{
		public int lv;
		public int vip;
		public string uid;

		public PacketSendImageNotice() : base()
		{
			_SendType = SendType.ImageNotice;
		}
	}
}
