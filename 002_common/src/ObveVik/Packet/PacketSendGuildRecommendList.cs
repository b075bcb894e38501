/*
 * A guild request for recommended guilds, keyed only by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildRecommendList : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendGuildRecommendList() : base()
		{
			_SendType = SendType.GuildRecommendList;
		}
	}
}
