/*
 * Request carrying a userKey, tagged with the RollbackWithdraw send type.
 */
namespace ObveVik.Packet
{
	public class SendRollbackWithdraw : BaseLoginSendPacket
	{
		public long userKey;

		public SendRollbackWithdraw() : base()
		{
			_SendType = SendType.RollbackWithdraw;
		}
	}
}
