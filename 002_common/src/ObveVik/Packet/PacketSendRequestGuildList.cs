/*
 * Request packet with no fields of its own, tagged with SendType.MercenaryRequest.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;

namespace ObveVik.Packet
{
	public class PacketSendRequestGuildList : BaseGuildSendPacket
	{
		public PacketSendRequestGuildList() : base()
		{
			_SendType = SendType.MercenaryRequest;
		}	
	}
}
