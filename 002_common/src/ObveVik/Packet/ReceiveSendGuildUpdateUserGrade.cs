/*
 * Guild-service reply with no fields of its own beyond the base packet.
 */
namespace ObveVik.Packet
{
	public class ReceiveSendGuildUpdateUserGrade : BaseGuildReceivePacket
	{
		public ReceiveSendGuildUpdateUserGrade() : base()
		{
		}
	}
}
