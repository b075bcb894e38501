/*
 * Friend-service reply that reads deleteUserKey as a long once the base class has parsed its part
 * of the JSON.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveDeleteFriendPacket : BaseFriendReceivePacket
	{
		public long deleteUserKey;

		public ReceiveDeleteFriendPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			deleteUserKey = root["deleteUserKey"].AsLong;
		}
	}
}
