/*
 * A mission request for guild skin missions that has no fields of its own.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildSkinMissions : BaseMissionSendPacket
	{
		public PacketSendGuildSkinMissions() : base()
		{
			_SendType = SendType.guild_skin_missions2;
		}
	}
}
