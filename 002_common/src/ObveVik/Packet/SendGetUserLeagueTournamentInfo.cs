/*
 * Request carrying a userKey, tagged with the GetUserLeagueTournamentInfo send type.
 */
namespace ObveVik.Packet
{
	public class SendGetUserLeagueTournamentInfo : BaseLoginSendPacket
	{
		public long userKey;

		public SendGetUserLeagueTournamentInfo() : base()
		{
			_SendType = SendType.GetUserLeagueTournamentInfo;
		}
	}
}
