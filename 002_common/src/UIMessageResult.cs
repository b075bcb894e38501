using UnityEngine;
using GodLib;

/// <summary>
/// Result screen; clicking it leaves the game and loads the lobby scene.
/// </summary>
public class UIMessageResult : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
    }
}
