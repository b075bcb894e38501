/*
 * A guild request for master delegation, carrying userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildMasterDelegation : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildMasterDelegation() : base()
		{
			_SendType = SendType.GuildMasterDelegation;
		}
	}
}
