/*
 * Holds the get-daily-reward reply, assigned only when RawTextToPacket deserializes the raw text
 * through the base generic method.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeGetDailyReward : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_get_daily_reward rep;

		public PacketReceiveSiegeGetDailyReward() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_get_daily_reward>(text);
		}
	}
}
