/*
 * Request carrying a userKey, tagged with the GetUserInfoForFacebook send type.
 */
namespace ObveVik.Packet
{
	public class SendGetUserInfoForFacebook : BaseLoginSendPacket
	{
		public long userKey;

		public SendGetUserInfoForFacebook() : base()
		{
			_SendType = SendType.GetUserInfoForFacebook;
		}
	}
}
