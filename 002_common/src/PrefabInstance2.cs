using UnityEngine;

/// <summary>
/// PrefabInstance under the name the smelt popups' prefabs use; _Instance is the copy of the
/// prefab that Initialize adds.
/// </summary>
public class PrefabInstance2 : PrefabInstance
{
	public GameObject _Instance
	{
		get { return Instance; }
	}
}
