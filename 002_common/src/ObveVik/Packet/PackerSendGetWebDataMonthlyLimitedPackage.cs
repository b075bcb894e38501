/*
 * Request packet carrying a user key, whose constructor sets the send type to
 * GetWebDataMonthlyLimitedPackage.
 */
namespace ObveVik.Packet
{
	public class PackerSendGetWebDataMonthlyLimitedPackage : BaseMiscSendPacket
	{
		public long userKey;

		public PackerSendGetWebDataMonthlyLimitedPackage() : base()
		{
			_SendType = SendType.GetWebDataMonthlyLimitedPackage;
		}
	}
}
