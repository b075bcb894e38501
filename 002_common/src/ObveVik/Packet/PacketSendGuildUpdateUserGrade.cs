/*
 * A guild request that sets targetGrade on targetUserKey within guildSeq, sent by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUpdateUserGrade : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long targetUserKey;
		public int targetGrade;

		public PacketSendGuildUpdateUserGrade() : base()
		{
			_SendType = SendType.GuildUpdateUserGrade;
		}
	}
}
