/*
 * Request carrying userKey and a phone-book user-key string, tagged with GetAllFriendList.
 */
namespace ObveVik.Packet
{
	public class SendGetAllFriendListPacket : BaseFriendSendPacket
	{
		public long userKey;
		public string strListPhoneBookUserKey;

		public SendGetAllFriendListPacket() : base()
		{
			_SendType = SendType.GetAllFriendList;
		}
	}
}
