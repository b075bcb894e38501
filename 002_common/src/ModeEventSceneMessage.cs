using UnityEngine;
using Boomlagoon.JSON;
using Define;

/// <summary>
/// Scene message for the event mode scene; Initialize runs in Awake.
/// </summary>
public class ModeEventSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	sceneType			{ get { return GameGlobal.SCENE.SCENE_MODE_EVENT; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
