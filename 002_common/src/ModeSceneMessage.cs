using UnityEngine;
using Boomlagoon.JSON;
using Define;

/// <summary>
/// Scene message for the mode selection scene; Initialize runs in Awake.
/// </summary>
public class ModeSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	sceneType			{ get { return GameGlobal.SCENE.SCENE_MODE; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
