/*
 * Holds the siege match entry reply, produced from raw text by the base generic RawTextToPacket
 * and null before that.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeMatchEntry : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_match_entry rep;

		public PacketReceiveSiegeMatchEntry() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_match_entry>(text);
		}
	}
}
