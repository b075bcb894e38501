/*
 * Jail break confirmation popup. Show registers the back-button handler, shows the cost, sets the
 * tutorial tooltip by player level and opens the popup through the base class. A discount alert
 * follows once the intro has played.
 */
using System.Collections;
using UnityEngine;

public class popup_jail_break : popup_base
{
	private long _breakAmount;
	private GameObject _goToolTip;

	public void Show(long breakAmount, int discountValue, int userLevel, CallBackFunc func)
	{
		// 백버튼 이벤트 등록
		BackButtonController.instance.AddComponentEvent(this, "Cancel", 0);

		_breakAmount = breakAmount;

		// _callBackFunc is the inherited field that receives the caller's callback.
		_callBackFunc = func;

		GameObject goMoney = util.FindChildRecursive(gameObject.transform, "money_costs").gameObject;
		goMoney.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_breakAmount, true);

#region tutorial
		_goToolTip = util.Find(gameObject, "guide_tutorial");

		// The tooltip shows only when the player is below the level limit and the limit entry's
		// tutorial flag is set.
		if (userLevel < DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).limitLevel)
		{
			if (DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).tutorial)
				_goToolTip.SetActive(true);
			else
				_goToolTip.SetActive(false);
		}
		else
		{
			_goToolTip.SetActive(false);
		}
#endregion

		base.Show();

		// Started after base.Show, so the discount alert runs alongside the intro.
		StartCoroutine(ShowDiscountAlert(discountValue));
	}

	private IEnumerator ShowDiscountAlert(int discountValue)
	{
		GameObject uiSaleAlert = util.FindChildRecursive(gameObject.transform, "PRISON_DISCOUNT").gameObject;
		// A zero discount hides the alert and ends the coroutine at once.
		if (discountValue == 0)
		{
			uiSaleAlert.SetActive(false);
			yield break;
		}

		// Waiting the intro clip's length makes the alert appear only after the popup has finished
		// entering.
		var aniClip = gameObject.GetComponent<Animation>().GetClip("common_popup_in");
		if (aniClip != null)
		{
			yield return new WaitForSeconds(aniClip.length);
		}

		uiSaleAlert.SetActive(true);
		UILabel txtDiscount = util.FindChildRecursive(uiSaleAlert.transform, "text_02").gameObject.GetComponent<UILabel>();

		// The formatted value is half of discountValue: 20 is shown as 10.
		txtDiscount.text = string.Format(StringManager.Instance().GetString("item_alert004"), discountValue * 0.5f);
		yield return StartCoroutine(util.WaitAnimation(uiSaleAlert.GetComponent<Animation>(), "ingame_item_in", null));
	}
}
