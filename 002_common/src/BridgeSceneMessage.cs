/*
 * On wake, unloads resources and forces a garbage collection, then loads the in-game scene if
 * GameGlobal's next scene is SCENE_GAME, otherwise the lobby.
 */
using UnityEngine;

public class BridgeSceneMessage : MonoBehaviour
{
	private void Awake()
	{
		ResourceManager.Unload();
		System.GC.Collect();


		if (GameGlobal.Instance().GetNextScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			GameGlobal.Instance().StartCoroutine(GameGlobal.Instance().CoIngameLoading("scene_ingame"));
		}
		else
		{
			GameGlobal.Instance().StartCoroutine(GameGlobal.Instance().CoLoadLevel("scene_lobby", true));
		}
	}
}
