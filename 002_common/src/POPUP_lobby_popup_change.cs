/*
 * Shows a lobby menu popup with three choices: crafting, the collection, and the drop-reward view.
 * Initialize looks up the new-badge and level-lock objects, wires the three buttons, and routes
 * both the back button and a back-board click to the close handler. OnInitialized then sets the
 * lock and badges from the shared complete item manager. Make closes the popup whether or not it
 * changes scene, Collect keeps it open when there is nothing to show, and Secret Club always opens
 * the drop-reward popup before closing.
 */
using UnityEngine;
using LitJson;
using GodLib;

public class POPUP_lobby_popup_change : POPUP_Base
{
	private GameObject makeNewIcon;
	private GameObject collectNewIcon;
	private GameObject makeLevelLock;

	public POPUP_lobby_popup_change()
	{
	}

	public override void Initialize()
	{
		base.Initialize();

		makeNewIcon = util.Find(gameObject, "Panel/pivot_scale/Grid/btn_make/new", false);
		makeLevelLock = util.Find(gameObject, "Panel/pivot_scale/Grid/btn_make/level_lock", false);
		collectNewIcon = util.Find(gameObject, "Panel/pivot_scale/Grid/btn_collect/new", false);

		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/Grid/btn_make", false)).onClick = OnButton_Make;
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/Grid/btn_collect", false)).onClick = OnButton_Collect;
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/Grid/btn_secret_club", false)).onClick = OnButton_Secret_Club;

		// auto close addition
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}


	public override void OnInitialized()
	{
		base.OnInitialized();

		// These refreshes use the objects found in Initialize, so Initialize has to have run
		// first.
		RefreshMakeLockInfo();
		RefreshMakeNewIcon();
		RefreshCollectionNewIcon();
	}

	void RefreshMakeLockInfo()
	{
		ContentLevelLimitInfo info = 
			DataManager.instance.GetContentLevelLimitInfo
			(
			    Define.CONTENT_LEVEL_LIMIT.LL_CRAFT
		    );
        // Whether the lock shows is decided by the complete-scene level check, while the label is
        // filled from the craft limit info fetched above.
        makeLevelLock.SetActive(util.IsUserLevelLocked(GameGlobal.SCENE.SCENE_COMPLETE));
        util.SetLevelLock(makeLevelLock, info.limitLevel);
    }

	void RefreshMakeNewIcon()
	{
		makeNewIcon.SetActive(GameGlobal.Instance()._completeItemManager.IsExistReward());
	}

	void RefreshCollectionNewIcon()
	{
		collectNewIcon.SetActive(GameGlobal.Instance()._completeItemManager.IsExistCollection());
	}

	///////////////////////////////////////////////////////
	void OnButton_btn_close(GameObject btnobj)
	{
		// A destroyed Unity object compares equal to null, so this stops a late click or back
		// press from closing a popup that is already gone.
		if (this == null)
		{
			return;
		}

		if (gameObject == null)
		{
			return;
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_Make(GameObject btnobj)
	{
		// When the level check reports a lock, the handler returns before the close call, so the
		// popup stays open.
		if (util.ProcessIsUserLevelLocked(GameGlobal.SCENE.SCENE_COMPLETE))
        {
            return;
        }

		// Counts craftable entries across all three tabs, so a single non-empty tab is enough to
		// enter the scene.
		int completeCount = GameGlobal.Instance()._completeItemManager.GetCompleteCount
		(
		    new UIDefine.CompleteTab[]
            {
                UIDefine.CompleteTab.NO_LIMIT,
		        UIDefine.CompleteTab.LIMIT,
                UIDefine.CompleteTab.LIMIT_VIP,
            }
        );

		// The toast path does not return, so the popup still closes below after the message is
		// shown.
		if (completeCount <= 0) 
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"), POPUP_common_popup_resize_toast.TYPE.COMMON);
		}
		else
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COMPLETE, false, false, false);
		}

		//창 지우기
		OnButton_btn_close(gameObject);
	}

	void OnButton_Collect(GameObject btnobj)
	{
		// Unlike Make, an empty list returns here, so the popup stays open behind the toast.
		if (GameGlobal.Instance()._completeItemManager._collectItemInfoList.Count <= 0) 
		{
			PopupManager.ShowToastID("ITEM_Collector_6");
			return;
		}

		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COLLECT, false, false, false);

		//창 지우기
		OnButton_btn_close(gameObject);
	}

	void OnButton_Secret_Club(GameObject btnobj)
	{
		// 드랍 템 확률
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.DROP_REWARD });

		//창 지우기
		OnButton_btn_close(gameObject);
	}
}
