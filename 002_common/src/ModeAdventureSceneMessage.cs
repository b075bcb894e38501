using UnityEngine;
using Boomlagoon.JSON;
using Define;

/// <summary>
/// Scene message for the adventure mode scene; Initialize runs in Awake.
/// </summary>
public class ModeAdventureSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	sceneType			{ get { return GameGlobal.SCENE.SCENE_MODE_ADVENTURE; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
