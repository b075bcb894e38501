/*
 * Parses the mercenary market response: after the base guild fields, each element of the
 * "MercenaryMarket" array becomes a GuildMercenaryUserInfo added to mercenaryUserInfoList.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryMerket : BaseGuildReceivePacket
	{
		/// <summary>
		/// JsonToPacket never clears this list, so parsing twice on one instance appends both sets
		/// of entries.
		/// </summary>
		public List<GuildMercenaryUserInfo> mercenaryUserInfoList = new List<GuildMercenaryUserInfo>();

		public PacketReceiveMercenaryMerket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["MercenaryMarket"].AsArray;

			// When no array is found, parsing ends after the base fields and the list stays
			// unchanged.
			if(array == null)
			{
				return;
			}

			foreach (JSONNode node in array)
			{
				JSONNode obj = node;
				{
					GuildMercenaryUserInfo info = new GuildMercenaryUserInfo();
					info.ParseJson(obj);
					mercenaryUserInfoList.Add(info);
				}
			}
		}
	}
}
