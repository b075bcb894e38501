// The host's part that Unity plays for the client: the settings a LOCAL build carries and the scenes the
// code loads by name, each built with the few root objects the code finds in it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	public const string FirstScene = "scene_splash";

	// resources: the folder Resources.Load reads; persistent: Application.persistentDataPath; key: the guest user key.
	public static void Configure(string resources, string persistent, int key)
	{
		BuildSetting.WebConnectType = WebDefineURL.ConnectType.LOCAL;
		BuildSetting._useResources = true;
		// The version server is a RELEASE one only (WebDefineURL.VersionServerURL): without _isVersion
		// UpdateLogic skips it and the LOCAL addresses are used.
		BuildSetting._isVersion = false;
		Engine.ResourcesPath = resources;
		Application.persistentDataPath = persistent;
		Welmeza.DradevoSessionManager.GuestUserKey = key;
		Welmeza.DradevoManager.GlobalServerURL = "http://127.0.0.1:8000";
	}

	public static void RegisterScenes()
	{
		Engine.RegisterPrefab("ExcludeAssetBundle/Update_Patch/Prefab/COMMON_UPDATE", go => go.AddComponent<UpdateLogic>());
		// The movie player: its plane (child 0) and its modal cover (child 1).
		Engine.RegisterPrefab("ExcludeAssetBundle/MovieManager", go =>
		{
			go.AddComponent<MovieTextureEx>();
			go.transform.Find("Plane");
			go.transform.Find("Modal");
		});
		// The story script popup: its text areas, one a line of a script row.
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_STORY_SCRIPT", go =>
		{
			go.transform.Find("CAM_art_2/Anchor_bottom/bg_panel/textObj/textArea1");
			go.transform.Find("CAM_art_2/Anchor_bottom/bg_panel/textObj/textArea2");
		});
		// The enchant screens' timings, which their prefabs carry (a blank one would never fill its gauge).
		Engine.RegisterPrefab("Prefab/CHARACTER_UI_ROOT", go => Timings(go));
		Engine.RegisterPrefab("Prefab/GUI/Goods/GOODS_UI_ENCHANT", go => Timings(go.transform.Find("enchant").gameObject));
		// The skill enchant's material list, which slides in by the tween its prefab carries.
		Engine.RegisterPrefab("Prefab/GUI/Skill/SKILL_UI_ENCHANT_MATERAIL_INVENTORY", go => go.AddComponent<TweenPosition>());
		// The edition mix: four material slots in its grid (a recipe fills as many as its parts ask).
		Engine.RegisterPrefab("Prefab/GUI/Skill/SKILL_UI_EDITION_MIX", go =>
		{
			for (int i = 1; i <= 4; i++) go.transform.Find("slot/skillcard_small_slot/slot_" + i);
		});
		// The player profile: the eight league-tournament grade icons its tournament panel takes by index.
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_USER_INFO", go =>
		{
			for (int i = 0; i < 8; i++) go.transform.Find("left/tournament/league_tournament/grade/grade" + i);
		});
		// The community popup's nickname field (the popup reads its label), and a list row's picture, whose
		// instance the row takes from its PrefabInstance as it is made (the row may sit in a hidden tab).
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_COMMUNITY", go =>
		{
			Transform input = go.transform.Find("menu/search/invite_friend/search/Input");
			input.gameObject.AddComponent<UIInput>().label = input.Find("Label").gameObject.AddComponent<UILabel>();
		});
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_COMMUNITY_LIST", go => go.transform.Find("PI_IMG").gameObject.AddComponent<PrefabInstance>());
		// The interleague map's pins: one a nation of the flag table, each naming its mcc; the map's own
		// data names the line said when a nation is chosen.
		Engine.RegisterPrefab("prefab/GUI/Interleague/INTERLEAGUE_POPUP_SELECT_MAP", go =>
		{
			go.AddComponent<KeyValueData>().Set("select_end", "interleague_select_end");
			foreach (string mcc in new[] { "450", "440" })
				go.transform.Find("Anchor/Panel_pins/pin_" + mcc).gameObject.AddComponent<KeyValueData>().Set("mcc", mcc);
		});
		// The character card's star row, which the prefab carries (a copy made under a hidden list sets it up at once).
		Engine.RegisterPrefab("Prefab/CHARACTER_SMALL_LIST", go => go.transform.Find("pivot/star_info/PI_STAR").gameObject.AddComponent<PrefabInstance>());
		// The league guide: its two pages of text.
		Engine.RegisterPrefab("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_POPUP_GUIDE", go =>
		{
			go.transform.Find("text/text/text_1");
			go.transform.Find("text/text/text_2");
		});
		// The league reward screen's seven grade tabs, which it takes by index.
		Engine.RegisterPrefab("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_REWARD_UI_ROOT", go =>
		{
			for (int i = 1; i <= 7; i++) go.transform.Find("Anchor/tab/tab" + i);
		});
		// The guild agit's map (guild_skin's skinMap): three tiles kept for the week's top three and six
		// of one name for the other members; a tile's collider prefab and name tag are its fields.
		Engine.RegisterPrefab("Prefab/Agit/AGIT_MAP_01", go =>
		{
			for (int i = 0; i < 9; i++)
			{
				GameObject tile = go.transform.Find("pivots/pivotMap/tile_" + i).gameObject;
				tile.name = i < 3 ? "ranker_" + (i + 1) : "tile";
				tile.AddComponent<PrefabInstance>();
				tile.AddComponent<Block_AgitPlayer>()._type = (Block_AgitPlayer.TYPE)(i < 3 ? i + 1 : 0);
			}
		});
		// The option popup's graphic levels and its voices: a radio group each, as its prefab sets them (a click on the one on keeps it on).
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_OPTION", go =>
		{
			foreach (string level in new[] { "low", "normal", "high" })
				go.transform.Find("detailoption/option_07/radio/" + level).gameObject.AddComponent<UIToggle>().group = 7;
			foreach (string voice in new[] { "woman", "man", "noone" })
				go.transform.Find("detailoption/option_09/radio/" + voice).gameObject.AddComponent<UIToggle>().group = 9;
		});
		// The skill-card enchant's reel: seven ability labels and the one it stops on (the popup sets the fourth to the result).
		Engine.RegisterPrefab("Prefab/COMPLETE_POPUP_SKILLCARD_ALERT", go =>
		{
			for (int i = 1; i <= 7; i++) go.transform.Find("ability_acquire/slotmachien/rill/label_" + i).gameObject.AddComponent<UILabel>();
			go.transform.Find("ability_acquire/slotmachien/rill/select/select_Label").gameObject.AddComponent<UILabel>();
		});
		// The random box popup's five reward slots (a box's rewards fill its grid's first five children).
		Engine.RegisterPrefab("Prefab/COMMON_POPUP_RANDOMBOX", go =>
		{
			for (int i = 1; i <= 5; i++) go.transform.Find("Anchor/ScrollView/grid/slot_" + i);
		});
		Engine.RegisterScene("scene_splash", () => { UiRoot(); Art("Splash", typeof(Splash)); });
		Engine.RegisterScene("scene_update", () => { UiRoot(); MainMessage(typeof(UpdateSceneMessage)); });
		Engine.RegisterScene("scene_login", () => { UiRoot(); MainMessage(typeof(LoginSceneMessage)); });
		Engine.RegisterScene("scene_create", () => { UiRoot(); MainMessage(typeof(CreateSceneMessage)); });
		Engine.RegisterScene("scene_lobby", () => { UiRoot(); MainMessage(typeof(LobbySceneMessageAttachHelper)); });
		// Not named MainMessage: CoIngameLoading looks for the in-game scene's MainMessage while this scene is still up.
		Engine.RegisterScene("scene_bridge", () => new GameObject("Bridge").AddComponent<BridgeSceneMessage>());
		// ClearMemory sweeps every object but a few by name (one is "Camera") and then loads the splash: it
		// runs on the scene's camera, which the sweep keeps.
		Engine.RegisterScene("scene_clear", () => new GameObject("Camera").AddComponent<ClearMemory>());
		Engine.RegisterScene("scene_ingame", () =>
		{
			UiRoot();
			new GameObject("Main Camera").AddComponent<Camera>();
			new GameObject("DiceRoot");
			new GameObject("dummy_server").AddComponent<dummy_server>();
			Board.Register();
			Ingame.Register();
			Art("MainMessage", typeof(ingame_main), main => Ingame.BuffDigits(main.GetComponent<ingame_main>()._arriveRandomBlockBuffMultiple.gameObject));
		});
	}

	// Loads the first scene; Engine.Tick then runs it.
	public static void Boot()
	{
		SceneManager.LoadScene(FirstScene);
	}

	// The object the code finds by this name, with the scene's message component.
	static void Timings(GameObject go)
	{
		KeyValueData data = go.AddComponent<KeyValueData>();
		string[] pairs = { "enchant_slider_max_speed", "200", "enchant_slider_accel", "8", "enchant_slider_max_speed_final", "400",
			"enchant_slider_accel_final", "8", "enchant_small_item_delay", "0.1", "enchant_result_delay", "0.5" };
		data._KV = new KeyValueData.KV[pairs.Length / 2];
		for (int i = 0; i < data._KV.Length; i++) data._KV[i] = new KeyValueData.KV { key = pairs[2 * i], value = pairs[2 * i + 1] };
	}

	static void MainMessage(Type component)
	{
		new GameObject("MainMessage").AddComponent(component);
	}

	// A scene object whose art is not in the tree: a blank placeholder with its component, whose saved
	// references are filled before it wakes (and what holds may grow their parts).
	static void Art(string name, Type component, Action<GameObject> holds = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent(component);
		Engine.MakePlaceholder(go);
		holds?.Invoke(go);
		go.SetActive(true);
	}

	// The NGUI root with its UI camera, as each 2D scene holds one.
	static void UiRoot()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
	}

	// The repository's root: the folder above this program that holds Client.csproj.
	public static string RepositoryRoot()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Client.csproj"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}
}
