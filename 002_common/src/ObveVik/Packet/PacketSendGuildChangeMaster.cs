/*
 * A guild request that makes targetUserKey the master of the guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildChangeMaster : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long targetUserKey;

		public PacketSendGuildChangeMaster() : base()
		{
			_SendType = SendType.GuildChangeMaster;
		}
	}
}
