/*
 * Checks two web-reply paths: a chat-server JSON string parsed straight into a packet by
 * JsonToPacket, and a friend-recommend request that a local HttpListener answers once, with engine
 * ticks pumped until FriendManager's callback sets the result.
 */
using System.Net;
using System.Text;
using System.Threading;
using ObveVik.Packet;
using UnityEngine;
using Xunit;

// Web replies through the code's own parsing: SimpleJSON into a packet, and a whole HTTP round trip
// into a manager.
public class WebReplyTests
{
	[Fact]
	public void ChatServerReplyFillsServersAndRooms()
	{
		var packet = new ReceiveGetChatServerInfo();
		// The escaped quote in authData checks that parsing turns it back into a"b.
		packet.JsonToPacket(SimpleJSON.JSON.Parse("{\"result\":0,\"lstChatServerInfo\":[{\"serverID\":3,"
			+ "\"authData\":\"a\\\"b\",\"address\":\"127.0.0.1\",\"port\":7001,\"lstChannelInfo\":["
			+ "{\"startRoomID\":1,\"endRoomID\":20,\"langType\":\"en\"},{\"startRoomID\":21,\"endRoomID\":40,\"langType\":\"ko\"}]}]}"));

		Assert.Equal(0, packet.result);
		var server = Assert.Single(packet.lstChatServerInfo);
		Assert.Equal(7001, server.port);
		Assert.Equal("a\"b", server.authData);
		// GetRoomInfo picks the channel by langType, so "ko" gives the second range, starting at
		// 21.
		Assert.Equal(21, server.GetRoomInfo("ko").startRoomID);
	}

	[Fact]
	public void FriendRecommendReplyReachesFriendManagerWithoutThePlayerHimself()
	{
		BuildSetting.WebConnectType = WebDefineURL.ConnectType.LOCAL;
		long self = GameGlobal.Instance()._account_Seq;
		using var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:8001/");
		listener.Start();
		listener.BeginGetContext(ar =>
		{
			var context = listener.EndGetContext(ar);
			// The second entry carries the player's own key, so only userkey 7 should reach the
			// list.
			var body = Encoding.UTF8.GetBytes("{\"result\":0,\"lstUserInfo\":[{\"userkey\":7,\"nickname\":\"a\",\"logout_time\":5},{\"userkey\":" + self + "}]}");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}, null);

		bool? done = null;
		FriendManager.instance.SendGetFriendRecommendList(ok => done = ok, false);
		// Up to 200 ticks with 10 ms sleeps; done stays null until the callback runs.
		for (int i = 0; i < 200 && done == null; i++)
		{
			Engine.Tick(0.05f);
			Thread.Sleep(10);
		}

		Assert.True(done);
		var friend = Assert.Single(FriendManager.instance._lstRecommendedFriend);
		Assert.Equal(7, friend.userkey);
	}
}
