/*
 * A siege request to claim the daily reward, with a preallocated req message for callers to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeGetDailyReward : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_get_daily_reward req = new common.msg.c2sg.req_siege_get_daily_reward();

		public PacketSendSiegeGetDailyReward() : base()
		{
			_SendType = SendType.siege_get_daily_reward;
		}
	}
}
