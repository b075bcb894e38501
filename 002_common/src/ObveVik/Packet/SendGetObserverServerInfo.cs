/*
 * Request carrying senderUserKey, tagged with the GetObserverServerInfo send type.
 */
namespace ObveVik.Packet
{
	public class SendGetObserverServerInfo : BaseLoginSendPacket
	{
		public long senderUserKey = 0;

		public SendGetObserverServerInfo() : base()
		{
			_SendType = SendType.GetObserverServerInfo;
		}
	}
}
