/*
 * Request with no fields, tagged with the GetMyRankInfo send type.
 */
namespace ObveVik.Packet
{
	public class SendGetMyRankInfoPacket : BaseFriendSendPacket
	{
		public SendGetMyRankInfoPacket() : base()
		{
			_SendType = SendType.GetMyRankInfo;
		}
	}
}
