/*
 * Friend-service reply with no fields of its own beyond the base packet.
 */
namespace ObveVik.Packet
{
	public class ReceiveRequestFriendPacket : BaseFriendReceivePacket
	{
		public ReceiveRequestFriendPacket() : base()
		{
		}
	}
}
