/*
 * Request carrying sender and receiver user keys, tagged with the RequestFriend send type.
 */
namespace ObveVik.Packet
{
	public class SendRequestFriendPacket : BaseFriendSendPacket
	{
		public long senderUserKey;
		public long recverUserKey;

		public SendRequestFriendPacket() : base()
		{
			_SendType = SendType.RequestFriend;
		}
	}
}
