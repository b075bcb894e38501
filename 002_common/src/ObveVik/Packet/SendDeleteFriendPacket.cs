/*
 * Request carrying the sender's userKey and deleteUserKey, tagged with DeleteFriend.
 */
namespace ObveVik.Packet
{
	public class SendDeleteFriendPacket : BaseFriendSendPacket
	{
		public long userKey;
		public long deleteUserKey;

		public SendDeleteFriendPacket() : base()
		{
			_SendType = SendType.DeleteFriend;
		}
	}
}
