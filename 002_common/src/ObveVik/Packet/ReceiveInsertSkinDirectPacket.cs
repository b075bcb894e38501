/*
 * Guild-service reply that reads skinID as an int once the base class has parsed its part.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveInsertSkinDirectPacket : BaseGuildReceivePacket
	{
		public int skinID;

		public ReceiveInsertSkinDirectPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			skinID = root["skinID"].AsInt;
		}
	}
}
