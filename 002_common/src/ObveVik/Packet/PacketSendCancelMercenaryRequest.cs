/*
 * A guild request to cancel a mercenary request, naming the user, the guild and the mercenary's
 * user key.
 */
namespace ObveVik.Packet
{
	public class PacketSendCancelMercenaryRequest : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public long mercenaryUserKey;

		public PacketSendCancelMercenaryRequest() : base()
		{
			_SendType = SendType.CancelMercenaryRequest;
		}
	}
}
