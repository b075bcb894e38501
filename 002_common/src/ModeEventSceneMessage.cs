/*
 * Describes the event mode scene with its scene type, the GUImode_event component name and its UI
 * prefab path; Awake runs Initialize and Release only calls the base.
 */
using UnityEngine;
using static Define;

public class ModeEventSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	_SceneType			{ get { return GameGlobal.SCENE.SCENE_MODE_EVENT; } }
    public override string				_ComponentName		{ get { return typeof(GUImode_event).Name; } }
    public override string				_PrefabName			{ get { return "Prefab/MODE_EVENT_UI_ROOT"; } }

    void Awake()
	{
		Initialize();
	}

    override public void    Release()
    {
        base.Release();
    }
}
