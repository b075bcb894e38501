/*
 * Request packet tagged with SendType.RemoveFromMercenaryMarket in its constructor, carrying a
 * userKey value.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;

namespace ObveVik.Packet
{
	public class PacketSendRemoveToMercenaryMarket : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendRemoveToMercenaryMarket() : base()
		{
			_SendType = SendType.RemoveFromMercenaryMarket;
		}
	}
}
