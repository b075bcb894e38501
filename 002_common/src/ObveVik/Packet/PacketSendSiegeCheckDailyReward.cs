/*
 * A siege request that checks the daily reward; req is allocated at construction so callers set
 * its fields directly.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeCheckDailyReward : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_check_daily_reward req = new common.msg.c2sg.req_siege_check_daily_reward();

		public PacketSendSiegeCheckDailyReward() : base()
		{
			_SendType = SendType.siege_check_daily_reward;
		}
	}
}
