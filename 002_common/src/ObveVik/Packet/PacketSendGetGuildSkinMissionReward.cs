/*
 * A guild request for the guild skin mission reward for a user and a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGetGuildSkinMissionReward : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGetGuildSkinMissionReward() : base()
		{
			_SendType = SendType.GetGuildSkinMissionReward;
		}
	}
}
