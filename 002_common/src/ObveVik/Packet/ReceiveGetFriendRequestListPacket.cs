/*
 * Friend request list reply: the base parse runs first, then lstUserInfo is filled through the
 * base ParseUserInfoList helper.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class ReceiveGetFriendRequestListPacket : BaseFriendReceivePacket
	{
		public List<UserInfo> lstUserInfo = new List<UserInfo>();

		public ReceiveGetFriendRequestListPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			ParseUserInfoList(lstUserInfo, root);
		}
	}
}
