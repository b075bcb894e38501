/*
 * A guild request that searches guilds by masterName on behalf of userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildSearchByMasterName : BaseGuildSendPacket
	{
		public long userKey;
		public string masterName;

		public PacketSendGuildSearchByMasterName() : base()
		{
			_SendType = SendType.GuildSearchByMasterName;
		}
	}
}
