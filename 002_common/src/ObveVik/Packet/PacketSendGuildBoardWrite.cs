/*
 * A guild request that posts a board comment for a user in a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildBoardWrite : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public string comment;

		public PacketSendGuildBoardWrite() : base()
		{
			_SendType = SendType.GuildBoardWrite;
		}
	}
}
