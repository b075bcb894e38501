/*
 * Request packet tagged with SendType.GuildMercenaryInfoList in its constructor, carrying a
 * guildSeq value.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;

namespace ObveVik.Packet
{
	public class PacketSendGuildMercenaryList : BaseGuildSendPacket
	{
		public long guildSeq;

		public PacketSendGuildMercenaryList() : base()
		{
			_SendType = SendType.GuildMercenaryInfoList;
		}	
	}
}
