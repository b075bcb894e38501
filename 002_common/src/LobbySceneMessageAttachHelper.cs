/*
 * Adds the current scene's message component, chosen by the name GameGlobal gives for that scene,
 * to the MainMessage object on Awake; if it cannot be added, every connection is dropped and a
 * disconnect popup is shown.
 */
using UnityEngine;

public class LobbySceneMessageAttachHelper : MonoBehaviour
{
	void Awake() {
		GameGlobal.SCENE iCurrentScene = GameGlobal.Instance().GetCurrentScene();
		GameObject mainMessageObject = GameObject.Find("MainMessage");
		// With no MainMessage object nothing is attached.
		if (mainMessageObject == null) {
			return;
		}
		
		string messageName = GameGlobal.Instance().GetSceneMessageName(iCurrentScene);
		SceneMessageEx sceneMessage = mainMessageObject.GetComponent(messageName) as SceneMessageEx;
		
		if (sceneMessage == null) {
			sceneMessage = mainMessageObject.AddComponentByName(messageName) as SceneMessageEx;
			
			if(sceneMessage == null) {
				NetworkManager.Instance.Disconnect_All();
				NetworkProcess.Instance().ShowDisconnectPopup(-1, true, null);
			} else {
				// Only a newly added component is enabled here; one that already exists keeps its
				// current enabled state.
				sceneMessage.enabled = true;
			}
		}
	}
}
