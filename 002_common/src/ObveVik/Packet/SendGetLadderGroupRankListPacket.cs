/*
 * Request naming a ladderGrade and ladderGroup, tagged with the GetLadderGroupRankList send type.
 */
namespace ObveVik.Packet
{
	public class SendGetLadderGroupRankListPacket : BaseFriendSendPacket
	{
		public int ladderGrade;
		public int ladderGroup;

		public SendGetLadderGroupRankListPacket() : base()
		{
			_SendType = SendType.GetLadderGroupRankList;
		}
	}
}
