/*
 * Request packet carrying a user key, whose constructor sets the send type to MiscProductBonus.
 */
namespace ObveVik.Packet
{
	public class PackerSendGetWebDataProductBonus : BaseMiscSendPacket
	{
		public long userKey;

		public PackerSendGetWebDataProductBonus() : base()
		{
			_SendType = SendType.MiscProductBonus;
		}
	}
}
