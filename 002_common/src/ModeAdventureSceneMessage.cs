/*
 * Describes the adventure mode scene: its scene type, the GUImode_adventure component name and the
 * UI prefab path; Awake runs Initialize and Release only calls the base.
 */
using UnityEngine;
using static Define;

public class ModeAdventureSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	_SceneType			{ get { return GameGlobal.SCENE.SCENE_MODE_ADVENTURE; } }
    public override string				_ComponentName		{ get { return typeof(GUImode_adventure).Name; } }
    public override string				_PrefabName			{ get { return "Prefab/MODE_ADVENTURE_UI_ROOT"; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
