/*
 * Creates and maintains the single GameGlobal object and reacts to application lifecycle events.
 * Instance() builds a GameObject holding this component on first use and forces the screen
 * resolution, and Start then marks the object to survive scene loads. OnApplicationPause handles
 * pause and resume: it informs the game server during live matches and speeds time up after a long
 * absence. It also sets ping deadlines and local pushes and mutes sound while paused. On resume it
 * refreshes resolution, server time, the profile and email-verification rewards, and
 * ForceUpdateResolution re-applies layout to the active UI.
 */
using System.Collections;
using System.Collections.Generic;
using ObveVik;
using UnityEngine;
using GodLib;

public partial class GameGlobal
{
	public static GameGlobal Instance()
	{
		if( !_instance )
		{
			_container          = new GameObject();
			_container.name     = "GameGlobalContainer";
			_instance           = _container.AddComponent<GameGlobal>();

            ScreenSetResolution();

            MLog.Log("GameGlobal was created");
		}

		return _instance;
	}

    static void ScreenSetResolution()
    {
        // 화면 크기에 따른 해상도 강제 변경
        float trueRatio = 16.0f / 9.0f;
        // Caps the render size at 1280 wide. A 2400x1080 screen (ratio 2.22, wider than 16:9)
        // becomes 1280x720. A 2048x1536 screen (ratio 1.33) becomes 1280 by 1536*1280/2048 = 960.
        // Screens already within the cap on the checked side are left alone.
        float screenRatio = (float)Screen.width / (float)Screen.height;
        if (screenRatio > trueRatio)
        {
            if (720 < Screen.height)
                Screen.SetResolution(1280, 720, true);
        }
        else
        {
            if (1280 < Screen.width)
            {
                int resolutionWidth = 1280;
                int resolutionHeight = Screen.height * resolutionWidth / Screen.width;
                Screen.SetResolution(resolutionWidth, resolutionHeight, true);
            }
        }
    }

    /// <summary>
    /// Maps a slot through the fixed slotOrder table: 0 gives 2, 1 gives 3, 2 gives 1 and 3 gives
    /// 0. Only indexes 0 to 3 are valid.
    /// </summary>
    public int FindNextTeamSlot(int slotIndex)
    {
        return slotOrder[slotIndex];
    }

    static int[] slotOrder = new int[4]
    {
        2,
        3,
        1,
        0
    };

    void        OnApplicationQuit()
    {
		GameGlobal._instance	= null;
		userBuyTicketInfo		= null;
		currentInstanceList		= null;

        DradevoTracker.TrackerEventGamePlayEnd();
    }

    float _applicationPauseStartTime;

    void        OnApplicationPause(bool isPause)
    {
        MLog.Log("OnApplicationPause(): " + isPause);

        // The pause packet and the catch-up speed apply only during a real match: the game scene,
        // not the tutorial or observer mode, the game not ended and no dummy server.
        if (GameGlobal.SCENE.SCENE_GAME == currentScene && isIngameTutorial == false && isObserverMode == false)
        {
            GameObject MessageBox = GameObject.Find("MainMessage");

            if (MessageBox != null)
            {
                ingame_main MianMess = MessageBox.GetComponent<ingame_main>();

                if (MianMess != null && MianMess.IsGameEnd == false && MianMess.UseDummyServer == false)
                {
                    NetworkProcess.Instance().Send_CG_APPLICATION_PAUSE(isPause);

                    if (isPause)
                    {
                        _applicationPauseStartTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        // Resuming more than 3 seconds after pausing sets Time.timeScale to 5;
                        // ChangeScene sets it back to 1 on the next scene change.
                        float applicationElapsedTime = Time.realtimeSinceStartup - _applicationPauseStartTime;
                        if (applicationElapsedTime > 3)
                        {
                            Time.timeScale = 5;
                        }
                    }
                }
            }
        }

        if (isPause)
        {
            if (GameGlobal.SCENE.SCENE_GAME != currentScene || isIngameTutorial == true)
            {
                NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG(); // 게임씬에서 백상태에 갔을 때 핑퐁 데드라인을 정해놓고 다시왔을 때 푼다.
            }

            #region LocalPush
            // Local push work runs only once an account sequence is set and DataManager has
            // loaded. Pausing schedules the time-box push and resuming turns it off.
            if (Instance()._account_Seq > 0 && DataManager.instance.isLoad)
            {
                LocalPushController.SetPushOnTimeBox();
            }
            #endregion

        }
        else
        {
            StartCoroutine(CoForceUPdateResolution());
            NetworkProcess.Instance().Send_CG_SERVER_TIME();
            if (_IsDradevoProfileBtnClicked == true)
            {
                // 상점 웹 진입했을 때 혹은 프로필을 보는 중 백그라운드로 이동하는 경우 하트비트가 수행이 안되므로 403 에러가 나고 강제 강제 로그아웃 시킴 
                // 이를 예방하기 위해 포그라운드 진입시 강제 프로필 재요청        
                _IsDradevoProfileBtnClicked = false;
                DradevoController.instance.GetProfile();
            }

            #region LocalPush
            if (Instance()._account_Seq > 0 && DataManager.instance.isLoad)
            {
                LocalPushController.SetPushOff(LocalPushController.TYPE.TIMEBOX);
            }

            if(GetCurrentScene() == SCENE.SCENE_LOBBY)
            {
                POPUP_common_popup_mission popupMission = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mission>();
                if( popupMission != null )
                {
                    // The verification request runs only in the lobby, with the mission popup open
                    // and the email not yet verified. Its callback refreshes that popup and shows
                    // the reward toast when the stored flag reads 1.
                    if (_verifyEmail.verified == 0)
                    {
                        WebNetworkMgr.instance.SendVerifiedEmail((packet) =>
                        {
                            if (_verifyEmail.verified == 1)
                            {
                                popupMission.Refresh();

                                util.ShowMissionRewardToast(new REWARD_ITEM_INFO() { reward_ItemType = _verifyEmail.itemType, reward_iteminfoID = _verifyEmail.itemInfoID, reward_iteminfo_value = _verifyEmail.itemValue });
                            }
                        }, true);
                    }
                }
            }
            #endregion
            DradevoTracker.TrackerEventGamePlayStart();
        }

        // Pausing mutes music and effects at once. Resuming restarts SoundWaitforSecond, which
        // after one second restores both mute flags from the "BGMSet" and "SoundSet" preferences,
        // where any nonzero value means muted. Restarting by name keeps only one restore pending.
        if (isPause)
		{
			SoundManager.instance._MuteBGM				= true;
			SoundManager.instance._MuteEffectSound		= true;
		}
		else
		{
			StopCoroutine("SoundWaitforSecond");
			StartCoroutine("SoundWaitforSecond");
		}
    }
    
    void OnApplicationFocus(bool isFocus)
    {
    }

    /// <summary>
    /// Waits one frame, re-applies ScreenSetResolution, then after 1.5 seconds refreshes the UI
    /// layout.
    /// </summary>
    IEnumerator CoForceUPdateResolution()
    {
        yield return null;

        ScreenSetResolution();
        yield return new WaitForSeconds(1.5f);
        ForceUpdateResolution();
    }

    /// <summary>
    /// Refreshes layout on whichever UI is active. In the game scene it goes through the
    /// GUIUpdateResolution on ingame_main's UI root and returns early, skipping everything after,
    /// if any link is missing. Elsewhere it uses GUIManager's instance unless the scene is
    /// SCENE_NONE. After that it updates the debug console and re-enables every UIAnchor it finds.
    /// </summary>
    public void ForceUpdateResolution()
    {
        if (Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            GameObject goMainMessage = GameObject.Find("MainMessage");

            if (goMainMessage == null)
            {
                return;
            }

            ingame_main main = goMainMessage.GetComponent<ingame_main>();
            if (main == null)
            {
                return;
            }

            GameObject goRoot = main.GetUIRoot();
            if (goRoot == null)
            {
                return;
            }

            GUIUpdateResolution updateResoulution = goRoot.GetComponent<GUIUpdateResolution>();
            if (updateResoulution != null)
            {
                updateResoulution.UpdateResolution();
            }
        }
        else if (GetCurrentScene() != SCENE.SCENE_NONE)
        {
            GUIUpdateResolution updateResoulution = GUIManager.Instance.GUIUpdateResolution;
            if (updateResoulution != null)
            {
                updateResoulution.UpdateResolution();
            }
        }

        DebugConsole.Instance.ForceUpdateResolution();

        UIAnchor[] anchors = GameObject.FindObjectsOfType<UIAnchor>();
        foreach (UIAnchor anchor in anchors)
        {
            anchor.enabled = true;
        }
    }

	IEnumerator SoundWaitforSecond()
	{
		yield return new WaitForSeconds(1f);

		SoundManager.instance._MuteBGM				= PlayerPrefs.GetInt("BGMSet") == 0 ? false : true;
		SoundManager.instance._MuteEffectSound		= PlayerPrefs.GetInt("SoundSet") == 0 ? false : true;
	}

	void      Start()
	{
        // 얘는 Awake보다 Start가 낳다. Awake에서 초기화시 터지는 부분이 발생됨.
		DontDestroyOnLoad(this);
		CheckPlayerPrefs();

        SystemManager.Instance( ).ShouldExist( );
	}

	void        CheckPlayerPrefs()
	{
		SoundManager.instance.CheckPlayerPrefs();
	}
}//end class
