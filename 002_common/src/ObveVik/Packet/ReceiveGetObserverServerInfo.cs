/*
 * Login-service reply that hands its chatServerInfo node to the ChatServerInfo created with the
 * packet, after the base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetObserverServerInfo : BaseLoginReceivePacket
	{
		public ChatServerInfo chatServerInfo = new ChatServerInfo();

		public ReceiveGetObserverServerInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			chatServerInfo.ParseJson(root["chatServerInfo"]);
		}
	}
}
