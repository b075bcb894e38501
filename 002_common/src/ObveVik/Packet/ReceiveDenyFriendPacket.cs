/*
 * Friend-service reply that reads denyUserKey as a long once the base class has parsed its part of
 * the JSON.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveDenyFriendPacket : BaseFriendReceivePacket
	{
		public long denyUserKey;

		public ReceiveDenyFriendPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			denyUserKey = root["denyUserKey"].AsLong;
		}
	}
}
