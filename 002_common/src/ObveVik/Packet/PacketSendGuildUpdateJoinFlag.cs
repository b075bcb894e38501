/*
 * A guild request that updates a guild's join_flag, sent by userKey for guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUpdateJoinFlag : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public int join_flag;

		public PacketSendGuildUpdateJoinFlag() : base()
		{
			_SendType = SendType.GuildUpdateJoinFlag;
		}
	}
}
