/*
 * Login-service reply with no fields of its own beyond the base packet.
 */
namespace ObveVik.Packet
{
	public class ReceiveRollbackWithdraw : BaseLoginReceivePacket
	{
		public ReceiveRollbackWithdraw() : base()
		{
		}
	}
}
