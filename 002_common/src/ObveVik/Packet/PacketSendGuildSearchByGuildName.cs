/*
 * A guild request that searches guilds by guildName on behalf of userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildSearchByGuildName : BaseGuildSendPacket
	{
		public long userKey;
		public string guildName;

		public PacketSendGuildSearchByGuildName() : base()
		{
			_SendType = SendType.GuildSearchByGuildName;
		}
	}
}
