// The host's part of a match's board: the board prefab that ingame_main loads for the map
// (Prefab/<map_list blockPrefabPath>) holds one region a block of the map's data file (Resources/<map_list
// dataPath>.json, the file the client's dummy_server reads): START first, laid out round a square, each
// with the block_link that chains it to its next, previous and branch regions, and a deal or resort block's
// toll row and group. The regions' art is blank: each has the mounts the game looks up by name and a
// placeholder for its animated parts.
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class Board
{
	/// <summary>
	/// Makes each map's board prefab be built from its data file when the game loads it, and each
	/// character's body hold its mount.
	/// </summary>
	public static void Register()
	{
		foreach (MAP_BASE_INFO map in DataManager.instance._mapBaseInfoList)
			Engine.RegisterPrefab("Prefab/" + map.blockPrefabPath, prefab => Fill(prefab, map.dataPath));
		// A character's body: the mount that its turn mark and alerts are put on.
		foreach (ITEM_CHARACTER character in DataManager.instance._itemCharacterMap.Values)
			Engine.RegisterPrefab("Prefab/" + character.prefabName, body => body.transform.Find("mark_mount"));
	}

	static void Fill(GameObject prefab, string dataPath)
	{
		TextAsset data = Resources.Load<TextAsset>(dataPath);
		JSONNode blocks = JSONNode.Parse(data.text)["BLOCKS"];
		var regions = new Dictionary<int, block_link>();
		int side = (blocks.Count + 3) / 4;
		for (int n = 0; n < blocks.Count; n++)
		{
			JSONNode node = blocks[n];
			int id = node["id"].AsInt;
			var type = (ingame_main.Block.Type)node["type"].AsInt;
			// A region is not a blank placeholder: its block_link's missing branch must stay null. What is
			// looked up below it is: its mounts and its animated art.
			GameObject region = new GameObject(type == ingame_main.Block.Type.BT_START ? "START" : "block_" + id);
			region.transform.SetParent(prefab.transform, false);
			region.transform.localPosition = Around(n, side);
			region.AddComponent<Animation>();
			Child(region, "char_mount");
			Child(region, "building_mount");
			Engine.MakePlaceholder(Child(region, "block_ani"));
			if (type == ingame_main.Block.Type.BT_PRISON)
			{
				region.transform.Find("block_ani/INGAME_OBJECT_PRISON_FRONT");
				region.transform.Find("block_ani/INGAME_OBJECT_PRISON_BACK");
			}
			block_link link = region.AddComponent<block_link>();
			link.blockType = type;
			link.blockName = node["name"].Value;
			if (type == ingame_main.Block.Type.BT_DEAL)
			{
				block_deal deal = region.AddComponent<block_deal>();
				deal._group = node["group"].AsInt;
				deal._tollID = node["tollID"].AsInt;
			}
			else if (type == ingame_main.Block.Type.BT_RESORT)
			{
				block_resort resort = region.AddComponent<block_resort>();
				resort._group = node["group"].AsInt;
				resort._tollID = node["tollID"].AsInt;
			}
			regions[id] = link;
		}
		for (int n = 0; n < blocks.Count; n++)
		{
			JSONNode node = blocks[n];
			block_link link = regions[node["id"].AsInt];
			link.nextBlock = regions[node["next"].AsInt].gameObject;
			link.prevBlock = regions[node["prev"].AsInt].gameObject;
			// No branch: a reference to nothing, as a prefab saves it (not null, or the prefab's blank
			// placeholder would fill it).
			link.byBlock = node["by"].AsInt >= 0 ? regions[node["by"].AsInt].gameObject : Missing();
		}
	}

	static GameObject Missing()
	{
		var gone = new GameObject("missing");
		Object.DestroyImmediate(gone);
		return gone;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	// The n-th place round a square of the given side, clockwise from the bottom left.
	static Vector3 Around(int n, int side)
	{
		int edge = n / side, step = n % side;
		float half = side / 2f;
		switch (edge)
		{
			case 0: return new Vector3(-half + step, -half, 0);
			case 1: return new Vector3(half, -half + step, 0);
			case 2: return new Vector3(half - step, half, 0);
			default: return new Vector3(-half, half - step, 0);
		}
	}
}
