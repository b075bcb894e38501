/*
 * Response to a mercenary market removal; it reads only the fields parsed by the base guild
 * packet.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;

namespace ObveVik.Packet
{
	public class PacketReceiveRemoveToMercenaryMarket : BaseGuildReceivePacket
	{
		public PacketReceiveRemoveToMercenaryMarket()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
		}
	}
}
