/*
 * Request carrying a userKey, tagged with the GetMyAssetRankInfo send type.
 */
namespace ObveVik.Packet
{
	public class SendGetMyAssetRankInfoPacket : BaseFriendSendPacket
	{
		public long userKey;

		public SendGetMyAssetRankInfoPacket() : base()
		{
			_SendType = SendType.GetMyAssetRankInfo;
		}
	}
}
