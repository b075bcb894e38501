/*
 * A guild request to dismiss a mercenary contract, carrying the user, the guild and the
 * mercenary's user key.
 */
namespace ObveVik.Packet
{
	public class PacketSendDismissMercenaryContract : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long mercenaryUserKey;

		public PacketSendDismissMercenaryContract() : base()
		{
			_SendType = SendType.DismissMercenaryContract;
		}
	}
}
