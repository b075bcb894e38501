/*
 * Ranking screen root whose only handler, the back button, returns to the previous scene.
 */
using UnityEngine;

public class GUImode_ranking : UIRootEx
{
	public GUImode_ranking() {}

	public void OnButton_Btn_back(GameObject btnobj)
	{
		GameGlobal.Instance().PrevScene();
	}
}
