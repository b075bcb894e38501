/*
 * Request packet with no fields, tagged with the MiscUserGuidePopup send type.
 */
namespace ObveVik.Packet
{
	public class PakcetSendMiscUserGuidePopup : BaseMiscSendPacket
	{
		public PakcetSendMiscUserGuidePopup() : base()
		{
			_SendType = SendType.MiscUserGuidePopup;
		}
	}
}
