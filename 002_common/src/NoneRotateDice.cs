using UnityEngine;

/// <summary>
/// This has no behaviour. It is used only as a component on an object.
/// </summary>
public class NoneRotateDice : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
