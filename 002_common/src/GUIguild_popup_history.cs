/*
 * Shows the guild history list in a recycling grid that builds rows on demand from GuildManager's
 * cached history. Initialize activates the popup and sets up the grid, the lock background, the
 * close button and the back button once. It then resets the grid to the current history count.
 * Closing plays a sound and the out animation before hiding the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIguild_popup_history : MonoBehaviour
{
	private UIGridReuse _gridReuse;

	
	bool _initialized = false;
	
	void InitComponent()
	{
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/grid"));
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_HISTORY_LIST") as GameObject;
		// OnGridItemActive fills each recycled row, and the index it receives maps directly into
		// _lstGuildHistoryInfo.
		_gridReuse.Initialize(OnGridItemActive, true);
		
		GameObject popupLock= util.AddLockBack(gameObject);
		UIEventListener.Get(popupLock).onClick = OnButton_btn_close;
		
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public void Initialize()
	{
		gameObject.SetActive(true);

		if (_initialized == false)
		{
			InitComponent();

			_initialized = true;
		}
		
		util.PlayPopupInSound();
		// Runs on every opening so that the grid matches the current number of history entries.
		_gridReuse.ResetPosition(GuildManager.instance._lstGuildHistoryInfo.Count);
	}

	void OnGridItemActive(int index, GameObject go)
	{
		var item = util.GetOrAddComponent<ITEM_guild_history_list>(go);
		GuildHistoryInfo info = GuildManager.instance._lstGuildHistoryInfo[index];

		item.Initialize();
		item.Refresh(info);
	}


	#region Close

	IEnumerator CoClose()
	{
		util.PlayPopupOutSound();
		yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out"));
		gameObject.SetActive(false);
	}
	
	void OnButton_btn_close(GameObject go)
	{
		StartCoroutine(CoClose());
	}
	#endregion
}
