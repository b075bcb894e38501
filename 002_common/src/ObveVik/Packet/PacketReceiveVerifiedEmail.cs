/*
 * Copies the verify-email result from the reply's item object into the item field after the base
 * parsing.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveVerifiedEmail : BaseMiscReceivePacket
	{
		public GameGlobal.VERIFY_EMAIL item = new GameGlobal.VERIFY_EMAIL();

		public PacketReceiveVerifiedEmail() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONNode node = root["item"];
			item.verified = node["verified"].AsInt;
			item.itemType = node["itemType"].AsInt;
			item.itemInfoID = node["itemInfoID"].AsInt;
			// itemValue is read as a 64-bit long, while the other three fields are read as int.
			item.itemValue = node["itemValue"].AsLong;
		}
	}
}
