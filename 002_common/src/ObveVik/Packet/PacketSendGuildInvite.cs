/*
 * A guild request that invites invitedUserKey into guildSeq on behalf of userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildInvite : BaseGuildSendPacket
	{
		public long userKey;
		public long invitedUserKey;
		public long guildSeq;

		public PacketSendGuildInvite() : base()
		{
			_SendType = SendType.GuildInvite;
		}
	}
}
