/*
 * A billing request that carries payment, user, device and tracker details for an in-app item
 * grant. The constructor sets only the SendType, so every field is left for the caller to fill.
 */
namespace ObveVik.Packet
{
	public class PacketSendGiveMeInAppItem : BaseBillingSendPacket
	{
		public string url;
		public string clientSecret;
		public string paymentKey;
		public long userKey;
		public string userName;
		public string trackerURL;
		public int gcode;
		public string gameVersion;
		public int marketID;
		public int os;
		public string osVersion;
		public int authType;
		public string deviceUDID;
		public string deviceModel;
		public string trakcerID;
		public int userLevel;
		public string deviceADID;

		public PacketSendGiveMeInAppItem() : base()
		{
			_SendType = SendType.GiveMeInAppItem;
		}
	}
}
