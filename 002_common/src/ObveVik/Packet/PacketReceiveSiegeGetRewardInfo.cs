/*
 * Holds the siege reward info reply, which is deserialized from raw text into
 * rep_seige_reward_info when RawTextToPacket runs.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeGetRewardInfo : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_seige_reward_info rep;

		public PacketReceiveSiegeGetRewardInfo() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_seige_reward_info>(text);
		}
	}
}
