/*
 * Shows a read-only, scrolling list of the gift-point rewards for the player's VIP grade.
 * Initialize must run once to hook the close handlers. Show fills the grid with prefab rows driven
 * by GUIPopupGiftPointRewardViewItem and keeps them while the grade stays the same. Closing plays
 * the out animation and then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIPopupGiftPointRewardView : MonoBehaviour
{
	private UITexture _texVip;

	private UIGrid _grid;

	private UIScrollView _scrollView;

	/// <summary>
	/// VIP grade the current rows were built for; -1 means no rows have been built yet.
	/// </summary>
	private int _gridGrade = -1;

	private void InitComponent()
	{
		this._grid = util.GetComponent<UIGrid>(base.gameObject, "GiftList/grid", false);
		this._scrollView = util.GetComponent<UIScrollView>(base.gameObject, "GiftList", false);
		this._texVip = util.GetComponent<UITexture>(base.gameObject, "tit_bg/texVip", false);
		// A tap on the lock-back layer behind the popup also closes it.
		GameObject goLockBack = util.AddLockBack(base.gameObject);
		UIEventListener.Get(goLockBack).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
		UIEventListener.Get(util.Find(base.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
	}

	public void Initialize()
	{
		this.InitComponent();
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		UtilForNGUI.SetTexture2(this._texVip, StringManager.Instance().GetTextureNameVIP(-1));
		int grade = GameGlobal.Instance().curUserVipInfo.grade;
		List<GIFT_POINT_REWARD_INFO> giftPointRewardList = DataManager.instance.GetGiftPointRewardList(grade);
		// Rows are built only while the grid is empty. Later calls reuse them, unless the VIP
		// grade has changed since.
		if (this._grid.transform.childCount == 0 || this._gridGrade != grade)
		{
			for (int j = this._grid.transform.childCount - 1; j >= 0; j--)
			{
				Transform child = this._grid.transform.GetChild(j);
				// Detached before Destroy, which Unity defers to the end of the frame; without
				// this, the old rows would still count as children until then.
				child.parent = null;
				UnityEngine.Object.Destroy(child.gameObject);
			}
			this._gridGrade = grade;
			GameObject original = ResourceManager.Load("Prefab/GUI/Lobby/ITEM_COMMON_POPUP_GIFT_POINT_REWARD_LIST") as GameObject;
			for (int i = 0; i < giftPointRewardList.Count; i++)
			{
				// Only rewards with showBestItem 1 get a row; if none qualify, the grid stays
				// empty and the next Show rebuilds it again.
				if (giftPointRewardList[i].showBestItem == 1)
				{
					GameObject goRow = ResourceManager.Instantiate(original, this._grid.transform, this._grid.gameObject.layer, false);
					GUIPopupGiftPointRewardViewItem viewItem = goRow.AddComponent<GUIPopupGiftPointRewardViewItem>();
					viewItem.Initialize(giftPointRewardList[i]);
				}
			}
			base.StartCoroutine(this.CoReposition());
		}
	}

	private void OnButton_btn_close(GameObject go)
	{
		base.StopCoroutine("CoClose");
		base.StartCoroutine("CoClose");
	}

	private IEnumerator CoClose()
	{
		Animation ani = base.GetComponent<Animation>();
		yield return base.StartCoroutine(util.WaitAnimation(ani, "common_popup_out", delegate
		{
		}));
		base.gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator CoReposition()
	{
		// Waits until the end of the frame so the new rows exist before the grid lays them out and
		// the scroll view returns to its start.
		yield return new WaitForEndOfFrame();
		this._grid.Reposition();
		this._scrollView.ResetPosition();
		yield break;
	}
}
