/*
 * Request carrying a langType int, tagged with the GetFriendRecommendList send type.
 */
namespace ObveVik.Packet
{
	public class SendGetFriendRecommendListPacket : BaseFriendSendPacket
	{
		public int langType;

		public SendGetFriendRecommendListPacket() : base()
		{
			_SendType = SendType.GetFriendRecommendList;
		}
	}
}
