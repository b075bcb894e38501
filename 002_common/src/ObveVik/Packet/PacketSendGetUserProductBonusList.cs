/*
 * A misc request for a user's product bonus list, tagged MiscGetUserProductBonusList.
 */
namespace ObveVik.Packet
{
	public class PacketSendGetUserProductBonusList : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendGetUserProductBonusList() : base()
		{
			_SendType = SendType.MiscGetUserProductBonusList;
		}
	}
}
