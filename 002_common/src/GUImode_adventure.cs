/*
 * Adventure mode screen whose challenge and back buttons only write a debug log.
 */
using UnityEngine;

public class GUImode_adventure : UIRootEx
{
	public GUImode_adventure() {}

	public void OnButton_Btn_challenge(GameObject go)
	{
		Debug.Log("BtnChallenge");

	}

	public void OnButton_btn_back(GameObject go)
	{
		Debug.Log("btn_back");
	}
}
