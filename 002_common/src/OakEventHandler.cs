/*
 * Turns on the win knife under the child "main" that matches _curKnifeIndex. Indexes other than 0
 * to 3 do nothing, and knives that are already shown stay active.
 */
using UnityEngine;

public class OakEventHandler : MonoBehaviour {

	public int _curKnifeIndex;

	public void ShowKnife()
	{
		switch (_curKnifeIndex) {
		case 0: // red
			gameObject.transform.Find("main").Find("win_red_knife").gameObject.SetActive(true);
			break;
		case 1: // yellow
			gameObject.transform.Find("main").Find("win_yellow_knife").gameObject.SetActive(true);
			break;
		case 2: // purple
			gameObject.transform.Find("main").Find("win_purple_knife").gameObject.SetActive(true);
			break;
		case 3: // blue
			gameObject.transform.Find("main").Find("win_blue_knife").gameObject.SetActive(true);
			break;
		}

	}
}
