/*
 * On Awake, loads the COMMON_UPDATE prefab under ExcludeAssetBundlePath and instantiates one copy.
 */
using UnityEngine;
using GodLib;

public class UpdateSceneMessage : MonoBehaviour
{
	void Awake()
	{
		GameObject _updateRoot = (ResourceManager.Load(string.Format("{0}/Update_Patch/Prefab/COMMON_UPDATE", StringManager.Instance().ExcludeAssetBundlePath))) as GameObject;
		Instantiate(_updateRoot);
	}
}
