/*
 * Request for asset ranks from minRank to maxRank, tagged with GetAssetRankList.
 */
namespace ObveVik.Packet
{
	public class SendGetAssetRankListPacket : BaseFriendSendPacket
	{
		public int minRank;
		public int maxRank;

		public SendGetAssetRankListPacket() : base()
		{
			_SendType = SendType.GetAssetRankList;
		}
	}
}
