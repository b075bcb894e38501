/*
 * Request naming a game room by server id, start time and room id, tagged with
 * ObserverRoomJoinCount.
 */
namespace ObveVik.Packet
{
	public class SendObserverRoomJoinCount : BaseLoginSendPacket
	{
		public int gameServerId;
		public long gameRoomStartTime;
		public long gameRoomId;

		public SendObserverRoomJoinCount() : base()
		{
			_SendType = SendType.ObserverRoomJoinCount;
		}
	}
}
