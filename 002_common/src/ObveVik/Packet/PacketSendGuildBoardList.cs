/*
 * A guild request for the board list of a guild, keyed by user and guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildBoardList : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildBoardList() : base()
		{
			_SendType = SendType.GuildBoardList;
		}
	}
}
