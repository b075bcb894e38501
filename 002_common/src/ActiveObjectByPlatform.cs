/*
 * Runs once in Awake and toggles two optional objects. The Android one is shown on Android and
 * Windows, the iOS one on iPhone and macOS, and each is hidden on any other platform.
 */
using UnityEngine;

public class ActiveObjectByPlatform : MonoBehaviour
{
	public GameObject _goAndroid;
	public GameObject _goIOS;

	void Awake()
	{
		if (_goAndroid != null) {
			bool isActive = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer;
			_goAndroid.SetActive(isActive);
		}

		if (_goIOS != null) {
			bool isActive = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer;
			_goIOS.SetActive(isActive);
		}
	}
}
