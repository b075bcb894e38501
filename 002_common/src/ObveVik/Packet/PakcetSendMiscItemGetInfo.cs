/*
 * Request packet whose constructor tags it with the MiscItemGetInfo send type.
 */
namespace ObveVik.Packet
{
	public class PakcetSendMiscItemGetInfo : BaseMiscSendPacket
	{
		public PakcetSendMiscItemGetInfo() : base()
		{
			_SendType = SendType.MiscItemGetInfo;
		}
	}
}
