/*
 * A misc request that checks target advertising for a user, keyed by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscCheckTargetAdvertising : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendMiscCheckTargetAdvertising() : base()
		{
			_SendType = SendType.MiscCheckTargetAdvertising;
		}
	}
}
