/*
 * Request carrying the sender's userKey and acceptUserKey, tagged with AcceptFriend.
 */
namespace ObveVik.Packet
{
	public class SendAcceptFriendPacket : BaseFriendSendPacket
	{
		public long userKey;
		public long acceptUserKey;

		public SendAcceptFriendPacket() : base()
		{
			_SendType = SendType.AcceptFriend;
		}
	}
}
