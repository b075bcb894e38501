/*
 * Request carrying a userKey, tagged with the GetFriendRequestList send type.
 */
namespace ObveVik.Packet
{
	public class SendGetFriendRequestListPacket : BaseFriendSendPacket
	{
		public long userKey;

		public SendGetFriendRequestListPacket() : base()
		{
			_SendType = SendType.GetFriendRequestList;
		}
	}
}
