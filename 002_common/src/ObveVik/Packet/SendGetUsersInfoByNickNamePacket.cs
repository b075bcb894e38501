/*
 * Request carrying userKey and the nickname to look up, tagged with GetUsersInfoByNickName.
 */
namespace ObveVik.Packet
{
	public class SendGetUsersInfoByNickNamePacket : BaseFriendSendPacket
	{
		public long userKey;
		public string recverUserNickName;

		public SendGetUsersInfoByNickNamePacket() : base()
		{
			_SendType = SendType.GetUsersInfoByNickName;
		}
	}
}
