/*
 * Friend-service reply that hands its ladderRankInfo node to the LadderRankInfo created with the
 * packet, after the base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetUserLadderGroupRankInfoPacket : BaseFriendReceivePacket
	{
		public LadderRankInfo ladderRankInfo = new LadderRankInfo();

		public ReceiveGetUserLadderGroupRankInfoPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			ladderRankInfo.ParseJson(root["ladderRankInfo"]);
		}
	}
}
