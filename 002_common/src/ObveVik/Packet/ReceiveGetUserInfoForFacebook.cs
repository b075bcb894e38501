/*
 * Login-service reply carrying a user's exp, joy, gold and cash values read as longs and the
 * nickname read as a string, all after the base class parses its own fields.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetUserInfoForFacebook : BaseLoginReceivePacket
	{
		public long exp;
		public long joy_value;
		public long gold_value;
		public long cash_value;
		public string nickname;

		public ReceiveGetUserInfoForFacebook() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			exp = root["exp"].AsLong;
			joy_value = root["joy_value"].AsLong;
			gold_value = root["gold_value"].AsLong;
			cash_value = root["cash_value"].AsLong;
			nickname = root["nickname"].Value;
		}
	}
}
