/*
 * Friend-service reply that reads acceptUserKey as a long once the base class has parsed its part
 * of the JSON.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveAcceptFriendPacket : BaseFriendReceivePacket
	{
		public long acceptUserKey;

		public ReceiveAcceptFriendPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			acceptUserKey = root["acceptUserKey"].AsLong;
		}
	}
}
