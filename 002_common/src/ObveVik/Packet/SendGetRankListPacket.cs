/*
 * Request for ranks from minRank to maxRank, tagged with GetRankList.
 */
namespace ObveVik.Packet
{
	public class SendGetRankListPacket : BaseFriendSendPacket
	{
		public int minRank;
		public int maxRank;

		public SendGetRankListPacket() : base()
		{
			_SendType = SendType.GetRankList;
		}
	}
}
