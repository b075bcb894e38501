/*
 * Describes the mode selection scene: its scene type, the GUImode component name and its UI
 * prefab; Awake runs Initialize and Release only calls the base.
 */
using UnityEngine;
using static Define;

public class ModeSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	_SceneType			{ get { return GameGlobal.SCENE.SCENE_MODE; } }
    public override string				_ComponentName		{ get { return typeof(GUImode).Name; } }
    public override string				_PrefabName			{ get { return "Prefab/MODE_UI_ROOT"; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
