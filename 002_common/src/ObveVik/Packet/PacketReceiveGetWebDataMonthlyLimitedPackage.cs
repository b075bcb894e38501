/*
 * Misc reply that runs the base parse, then builds one MONTHLY_LIMITED_PACKAGE per element of the
 * packageList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGetWebDataMonthlyLimitedPackage : BaseMiscReceivePacket
	{
		/// <summary>
		/// Only ever appended to by JsonToPacket, so a second parse adds to the earlier entries.
		/// </summary>
		public List<MONTHLY_LIMITED_PACKAGE> packageList = new List<MONTHLY_LIMITED_PACKAGE>();

		public PacketReceiveGetWebDataMonthlyLimitedPackage() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["packageList"].AsArray;
			foreach (JSONNode node in array)
			{
				MONTHLY_LIMITED_PACKAGE info = new MONTHLY_LIMITED_PACKAGE();
				info.ParseJson(node);
				packageList.Add(info);
			}
		}
	}
}
