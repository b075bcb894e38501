/*
 * Handles the guild mercenary list response: it writes the raw JSON to the error log, runs the
 * base guild parsing, then walks the "info" array.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildMercenaryList : BaseGuildReceivePacket
	{
		public PacketReceiveGuildMercenaryList()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			Debug.LogError("PacketReceiveGuildMercenaryList" + root.ToString());
			base.JsonToPacket(root);
			JSONArray array = root["info"].AsArray;

			foreach (JSONNode node in array)
			{
				JSONNode obj = node;
				{

				}
			}
		}
	}
}
