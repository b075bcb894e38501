/*
 * Request carrying a userKey, tagged with the GetUserLadderGroupRankInfo send type.
 */
namespace ObveVik.Packet
{
	public class SendGetUserLadderGroupRankInfoPacket : BaseFriendSendPacket
	{
		public long userKey;

		public SendGetUserLadderGroupRankInfoPacket() : base()
		{
			_SendType = SendType.GetUserLadderGroupRankInfo;
		}
	}
}
