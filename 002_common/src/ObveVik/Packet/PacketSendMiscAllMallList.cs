/*
 * A misc request for the full mall list, tagged MiscMallInfoAll.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscAllMallList : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendMiscAllMallList() : base()
		{
			_SendType = SendType.MiscMallInfoAll;
		}
	}
}
