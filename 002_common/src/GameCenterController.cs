using UnityEngine;
using GodLib;

/// <summary>
/// Front for the iOS Game Center sign-in. No Game Center runs here, so nobody is signed in.
/// </summary>
public class GameCenterController : MonoBehaviour
{
	private static GameCenterController s_Instance = null;
	public static GameCenterController instance
	{
		get
		{
			if (!s_Instance)
			{
				s_Instance = FindObjectOfType(typeof(GameCenterController)) as GameCenterController;
				if (!s_Instance)
				{
					s_Instance = new GameObject("GameCenterController").AddComponent(typeof(GameCenterController)) as GameCenterController;
					DontDestroyOnLoad(s_Instance);
				}
			}

			return s_Instance;
		}
	}

	public void Init()
	{
		MLog.Log("GameCenter: no Game Center service, not signed in");
	}
}
