/*
 * Login-service reply that reads stage and rankLadderGrade as ints once the base class has parsed
 * its part of the JSON.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetUserLeagueTournamentInfo : BaseLoginReceivePacket
	{
		public int stage;
		public int rankLadderGrade;

		public ReceiveGetUserLeagueTournamentInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			stage = root["stage"].AsInt;
			rankLadderGrade = root["rankLadderGrade"].AsInt;
		}
	}
}
