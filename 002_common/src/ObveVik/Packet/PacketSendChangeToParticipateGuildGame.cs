/*
 * A guild request that changes a target user's participation in a guild game, identified by
 * userKey, guildSeq and targetUserKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendChangeToParticipateGuildGame : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long targetUserKey;
		public int participation;

		public PacketSendChangeToParticipateGuildGame() : base()
		{
			_SendType = SendType.ChangeToParticipateGuildGame;
		}
	}
}
