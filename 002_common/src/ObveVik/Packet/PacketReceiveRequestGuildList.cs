/*
 * Parses the guild request list response: after the base guild fields, it looks for a
 * "MercenaryMarket" array and visits each element.
 */
using UnityEngine;
using SimpleJSON;
using GodLib;
using System.Collections.Generic;

namespace ObveVik.Packet
{
    public class PacketReceiveRequestGuildList : BaseGuildReceivePacket
    {
        public List<long> requestGuildList = new List<long>();

        public PacketReceiveRequestGuildList()
        {
        }

        public override void JsonToPacket(JSONNode root)
        {
            base.JsonToPacket(root);
            JSONArray array = root["MercenaryMarket"].AsArray;

            // A missing or non-array value ends parsing right after the base fields.
            if (array == null)
            {
                return;
            }

            foreach (JSONNode node in array)
            {
                JSONNode obj = node;
                {

                }
            }
        }
    }
}
