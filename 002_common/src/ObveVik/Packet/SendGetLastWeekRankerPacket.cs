/*
 * Request with no fields, tagged with the GetLastWeekRanker send type.
 */
namespace ObveVik.Packet
{
	public class SendGetLastWeekRankerPacket : BaseFriendSendPacket
	{
		public SendGetLastWeekRankerPacket() : base()
		{
			_SendType = SendType.GetLastWeekRanker;
		}
	}
}
