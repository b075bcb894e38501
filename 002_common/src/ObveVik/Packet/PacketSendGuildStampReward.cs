/*
 * A guild request to claim the guild stamp reward for a user and a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildStampReward : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildStampReward() : base()
		{
			_SendType = SendType.GuildStampReward;
		}
	}
}
