/*
 * Holds the siege info reply, which is null until RawTextToPacket deserializes the raw text into
 * rep_siege_info.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeGetSiegeInfo : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_info rep;

		public PacketReceiveSiegeGetSiegeInfo() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_info>(text);
		}
	}
}
