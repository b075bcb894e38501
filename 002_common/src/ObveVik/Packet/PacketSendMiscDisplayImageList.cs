/*
 * A misc request for the display image list that has no fields, tagged MiscDisplayImageInfo.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscDisplayImageList : BaseMiscSendPacket
	{
		public PacketSendMiscDisplayImageList() : base()
		{
			_SendType = SendType.MiscDisplayImageInfo;
		}
	}
}
