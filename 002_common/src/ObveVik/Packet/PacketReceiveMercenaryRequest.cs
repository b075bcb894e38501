/*
 * Guild reply that runs the base parse, then reads the MercenaryMarket array as long values into
 * requestGuildList.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryRequest : BaseGuildReceivePacket
	{
		public List<long> requestGuildList = new List<long>();

		public PacketReceiveMercenaryRequest() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["MercenaryMarket"].AsArray;
			foreach (JSONNode node in array)
			{
				// Elements are taken as plain longs, not as objects.
				requestGuildList.Add(node.AsLong);
			}
		}
	}
}
