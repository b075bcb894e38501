/*
 * A siege request for reward info, tagged siege_get_reward_info, with a preallocated req message.
 */
namespace ObveVik.Packet
{
	public class PacketSendSiegeGetRewardInfo : BaseSiegeSendPacket
	{
		public common.msg.c2sg.req_siege_reward_info req = new common.msg.c2sg.req_siege_reward_info();

		public PacketSendSiegeGetRewardInfo() : base()
		{
			_SendType = SendType.siege_get_reward_info;
		}
	}
}
