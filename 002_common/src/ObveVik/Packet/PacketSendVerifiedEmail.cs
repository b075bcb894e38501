/*
 * A misc request for a user's verified-email status, keyed by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendVerifiedEmail : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendVerifiedEmail() : base()
		{
			_SendType = SendType.VerifiedEmail;
		}
	}
}
