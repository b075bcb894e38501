/*
 * A guild request that changes the guild flag to the given mcc value.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildChangeFlag : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public int mcc;

		public PacketSendGuildChangeFlag() : base()
		{
			_SendType = SendType.GuildChangeFlag;
		}
	}
}
