using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The channel, the match settings, the start popup and a waiting room with an invite, from the lobby the start boots
// into, on the server stand-in started in this process: the host (key 7 of the inventory state) plays;
// its friend joins over a socket of its own with the client's own packets.
[Collection("Engine")]
public class RoomTests : IDisposable
{
	const string Ui = "GUIManagerContainer/UIRoot/";
	const string Room = Ui + "PivotUIRoot/ROOM_UI_ROOT/Anchor/";
	const long Friend = 8;
	readonly Server server;

	public RoomTests()
	{
		string root = Host.RepositoryRoot(), dir = Path.Combine(Path.GetTempPath(), "room-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(root, "stubs", "Server", "States", "inventory.json"), Path.Combine(dir, "state.json"));
		Tables.DataDir = Path.Combine(root, "Resources", "Data");
		Tables.SourceDir = Path.Combine(root, "data");
		server = Server.Start(Path.Combine(dir, "state.json"));
		Account host = Server.State.Accounts[7];
		host.Wallet.gold_value = 1000;
		host.VipExp = 0;
		Account friend = JsonConvert.DeserializeObject<Account>(JsonConvert.SerializeObject(host));
		friend.Seq = Friend;
		friend.Nickname = "friend";
		Server.State.Accounts[Friend] = friend;
		host.Friends.Add(Friend);
		friend.Friends.Add(host.Seq);
		Host.Configure(Path.Combine(root, "Resources"), dir, 7);
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		Host.Boot();
		Assert.True(Tick(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance()._lobbyPacketReceiveFinished, 40));
		Tick(() => false, 2);
	}

	public void Dispose()
	{
		NetworkManager.Instance.Disconnect_All();
		server.Dispose();
	}

	// Runs the player loop until the condition holds, at about the real pace (the client counts the
	// seconds between the server's pings by the loop's clock), for up to the seconds asked.
	static bool Tick(Func<bool> until, double seconds)
	{
		bool done;
		for (int frame = 0; !(done = until()) && frame < seconds * 30; frame++)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(30);
		}
		return done;
	}

	// Whether an active label at the path (a placeholder template and its instance share one) shows the text.
	static bool Shows(string path, string text) => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.gameObject.activeInHierarchy && util.GetGameObjectFullPath(l.gameObject) == "/" + path && l.text == text);

	// A touch on the object at the path once it is there, then two seconds of play.
	static void Click(string path)
	{
		var output = new StringWriter();
		Assert.True(Tick(() => { output.GetStringBuilder().Clear(); new Commands(output).Run("click " + path); return !output.ToString().Contains("no active object"); }, 20), output.ToString());
		Tick(() => false, 2);
	}

	// A second player on the game socket: signed in through the web login as the client is, then
	// reading frames (8-byte header: size, type) until the one of the type asked for.
	sealed class Player : IDisposable
	{
		readonly TcpClient socket = new TcpClient("127.0.0.1", 2505);

		public Player(long seq)
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["dummyTestUserKey"] = seq.ToString() });
			string reply = new HttpClient().PostAsync("http://127.0.0.1:8000/LoginProcess", form).Result.Content.ReadAsStringAsync().Result;
			Send(new P_CG_LOGIN { accountSeq = seq, checkSum = JSON.Parse(reply)["checksum"].AsInt });
		}

		public void Send(PACKET_BASE packet) => socket.GetStream().Write(packet.Encoding());

		public T Receive<T>(Packet_GC.PACKET_GC type) where T : PACKET_BASE, new()
		{
			socket.ReceiveTimeout = 20000;
			var reader = new BinaryReader(socket.GetStream());
			for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 20;)
			{
				byte[] header = reader.ReadBytes(8);
				byte[] frame = header.Concat(reader.ReadBytes(BitConverter.ToInt32(header, 0) - 8)).ToArray();
				if (BitConverter.ToInt32(header, 4) != (int)type)
					continue;
				var packet = new T();
				packet.Decoding(frame, 0);
				return packet;
			}
			throw new TimeoutException(type.ToString());
		}

		public void Dispose() => socket.Dispose();
	}

	[Fact]
	public void TheHostMakesARoomFromTheChannelAndTheInvitedFriendJoinsIt()
	{
		using var friend = new Player(Friend);
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start");
		string setting = Ui + "PivotPopup/Popup1/COMMON_POPUP_SETTING/Anchor/";
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_03");
		Click(setting + "step0/step0_map/grid/pivot_left/btn");
		Click(setting + "step1/step1_ranking/pivot_right/btn_team");
		Click(setting + "step2/step2_user/pivot_left/btn_team");
		// The start popup's two booster slots of VIP grade 0, both chosen: 500 + 1,000 gold, more than the
		// host's 1,000; without the second one the room opens.
		string start = Ui + "PivotPopup/Popup2/COMMON_POPUP_INSTANCE/";
		Assert.True(Shows(start + "start_item/price/lb_price", "1,500"));
		Click(start + "btn_start");
		Assert.True(Shows(Ui + "PivotPopup/Popup3/COMMON_POPUP_RESIZE_YES_NO/Anchor/set_nick/label", "r_low_gold\ns_buy_popup"));
		Click(Ui + "PivotPopup/Popup3/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_cancel");
		Click(start + "start_item/item/item2");
		Assert.True(Shows(start + "start_item/price/lb_price", "500"));
		Click(start + "btn_start");
		Assert.True(Tick(() => Shows(Room + "LEVEL/User1/_prefab/invited/lv_name/name", "inventory"), 10));
		Click(Room + "LEVEL/User2/_prefab#2/invite/btn_friend");
		string row = Room + "popup_invite/ScrollViewFriend/Grid/_grid/ROOM_INVITE_FRIENDS_LIST/";
		Assert.True(Tick(() => Shows(row + "name", "friend"), 10));
		Click(row + "frame_on/btn_invite");
		var invite = friend.Receive<P_GC_SUGGEST_GUEST>(Packet_GC.PACKET_GC.GC_SUGGEST_GUEST);
		Assert.Equal((7L, 1, (int)Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4), (invite.hostID, invite.slot, invite.pt));
		friend.Send(new P_CG_JOIN_HOST { hostID = invite.hostID, slot = invite.slot, pt = invite.pt, mapID = invite.mapID, itemInfoID = new[] { 1, -1, -1, -1 } });
		Assert.True(Tick(() => Shows(Room + "LEVEL/User2/_prefab/invited/lv_name/name", "friend"), 10));

		// With both in, the host's start (play type 272) seats the pair (red) against two opponents (blue);
		// the booster was paid by its vip_info price, and the host's match shows it from GC_APPLY_START_ITEM.
		Tick(() => false, 2);
		var game = friend.Receive<P_GC_GAME_START>(Packet_GC.PACKET_GC.GC_GAME_START);
		Assert.Equal(new[] { 1, 1, 2, 2 }, game.playInfo.Select(p => p._teamType));
		Assert.Equal(500, Server.State.Accounts[7].Wallet.gold_value);
		Assert.Equal(500, Server.State.Accounts[Friend].Wallet.gold_value);
		friend.Send(new P_CG_LOADING_SUCCESS());
		Assert.True(Tick(() => Shows("INGAME_UI_ROOT(Clone)/AnchorBottom/HUD_01/INGAME_START_ITEM_START_MONEY_BONUS/text_02", "item_alert002"), 40));
	}
}
