/*
 * Login-service reply that reads roomJoinCount as an int once the base class has parsed its part.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveObserverRoomJoinCount : BaseLoginReceivePacket
	{
		public int roomJoinCount;

		public ReceiveObserverRoomJoinCount() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			roomJoinCount = root["roomJoinCount"].AsInt;
		}
	}
}
