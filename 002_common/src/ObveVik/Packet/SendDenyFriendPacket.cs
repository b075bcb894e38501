/*
 * Request carrying userKey and denyUserKey, tagged with DenyFriend.
 */
namespace ObveVik.Packet
{
	public class SendDenyFriendPacket : BaseFriendSendPacket
	{
		public long userKey;
		public long denyUserKey;

		public SendDenyFriendPacket() : base()
		{
			_SendType = SendType.DenyFriend;
		}
	}
}
