/*
 * Resets the shared managers when the scene starts: strings, network connections, global state,
 * the data-loaded flag and resource readiness. A coroutine then destroys every scene GameObject
 * whose name is not on a fixed keep list, unloads resources, and loads the splash scene.
 */
using UnityEngine;
using System.Collections;

public class ClearMemory : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		StringManager.Instance().Clear();
		NetworkManager.Instance.Disconnect_All();
		GameGlobal.Instance().Init();
		DataManager.instance.isLoad = false;
		ResourceManager.SetReady();
		
		StartCoroutine("ClearHierarchy");
	}
	
	IEnumerator ClearHierarchy()
	{
		yield return null;
		
		var iter = FindObjectsOfType(typeof(GameObject)).GetEnumerator();
		
		while(iter.MoveNext())
		{
			GameObject sceneObject = (GameObject)iter.Current;
			if(sceneObject.name == "LogoBI")
				continue;
			
			if(sceneObject.name == "Camera")
				continue;
			
			if(sceneObject.name == "SystemManagerContainer")
				continue;
			
			if(sceneObject.name == "ImmersiveModeEnabler")
				continue;
			
			if(sceneObject.name == "PlatformControllerBase")
				continue;
			
			if(sceneObject.name == "DradevoController")
				continue;
			
			Destroy(sceneObject);
		}
		
		// Unity destroys objects only at the end of the frame, so waiting one frame lets them go
		// before the full unload runs.
		yield return null;
		
		ResourceManager.FullUnload();
		yield return null;
		
		GameGlobal.Instance().ChangeScene("scene_splash");
	}
}
