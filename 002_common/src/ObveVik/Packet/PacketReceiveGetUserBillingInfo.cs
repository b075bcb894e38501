/*
 * Billing reply that runs the base parse, then reads total_amount as a float and last_date as a
 * long.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGetUserBillingInfo : BaseBillingReceivePacket
	{
		public float total_amount;
		public long last_date;

		public PacketReceiveGetUserBillingInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			total_amount = root["total_amount"].AsFloat;
			last_date = root["last_date"].AsLong;
		}
	}
}
