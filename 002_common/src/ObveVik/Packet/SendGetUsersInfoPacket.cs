/*
 * Request carrying userKey and a user-key list string, tagged with GetUsersInfo.
 */
namespace ObveVik.Packet
{
	public class SendGetUsersInfoPacket : BaseFriendSendPacket
	{
		public long userKey;
		public string strListUserKey;

		public SendGetUsersInfoPacket() : base()
		{
			_SendType = SendType.GetUsersInfo;
		}
	}
}
