/*
 * Holds the siege daily-reward check reply, which is null until RawTextToPacket fills it from the
 * raw text by the generic base call.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeCheckDailyReward : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_check_daily_reward rep;

		public PacketReceiveSiegeCheckDailyReward() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_check_daily_reward>(text);
		}
	}
}
