/*
 * A guild request to list a user on the mercenary market with a comment and a desired guild rank.
 */
namespace ObveVik.Packet
{
	public class PacketSendAddToMercenaryMarket : BaseGuildSendPacket
	{
		public long userKey;
		public string comment;
		public int desiredGuildRank;

		public PacketSendAddToMercenaryMarket() : base()
		{
			_SendType = SendType.AddToMercenaryMarket;
		}
	}
}
