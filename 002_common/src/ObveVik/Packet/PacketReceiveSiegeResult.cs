/*
 * Holds the siege result reply, deserialized from raw text into rep_siege_result and null until
 * then.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSiegeResult : BaseSiegeReceivePacket
	{
		public common.msg.sg2c.rep_siege_result rep;

		public PacketReceiveSiegeResult() : base()
		{
		}

		public override void RawTextToPacket(string text)
		{
			rep = RawTextToPacket<common.msg.sg2c.rep_siege_result>(text);
		}
	}
}
