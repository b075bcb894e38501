/*
 * Holds the siege time table reply, which RawTextToPacket deserializes from raw text into
 * rep_seige_time_table.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeTimeTable : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_seige_time_table rep;

		public PacketReceiveSiegeTimeTable() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_seige_time_table>(text);
		}
	}
}
