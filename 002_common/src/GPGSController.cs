using UnityEngine;
using GodLib;

/// <summary>
/// Front for Google Play Games: sign-in, achievements, leaderboard and video recording. No Play
/// Games service runs here, so sign-in never succeeds and the rest has nothing to report to.
/// </summary>
public class GPGSController : MonoBehaviour
{
	private static GPGSController s_Instance = null;
	public static GPGSController instance
	{
		get
		{
			if (!s_Instance)
			{
				s_Instance = FindObjectOfType(typeof(GPGSController)) as GPGSController;
				if (!s_Instance)
				{
					s_Instance = new GameObject("GPGSController").AddComponent(typeof(GPGSController)) as GPGSController;
					DontDestroyOnLoad(s_Instance);
				}
			}

			return s_Instance;
		}
	}

	private bool _isLogin = false;

	public void Init()
	{
		_isLogin = false;
	}

	public bool IsLogin()
	{
		return _isLogin;
	}

	public void Login()
	{
		MLog.Log("GPGS: no Play Games service, sign-in failed");
		_isLogin = false;
	}

	public void Achievement_Unlock(string achievementID)
	{
		MLog.Log("GPGS: not signed in, achievement " + achievementID + " not sent");
	}

	public void Leaderboard_SetScore(long score)
	{
		MLog.Log("GPGS: not signed in, score " + score + " not sent");
	}

	public void ShowAchivement()
	{
		MLog.Log("GPGS: not signed in, no achievements to show");
	}

	public void ShowLeaderBoard()
	{
		MLog.Log("GPGS: not signed in, no leaderboard to show");
	}

	public void LaunchVideoRecordUI()
	{
		MLog.Log("GPGS: no Play Games service, video recording unavailable");
	}
}
