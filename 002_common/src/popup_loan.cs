/*
 * Loan confirmation popup. Show registers the back-button handler, shows the loan amount and the
 * loans left, sets the tutorial tooltip by level, and shows or hides the loan day-buff elements.
 * It then opens the popup through the base class.
 */
using UnityEngine;

public class popup_loan : popup_base
{
    private long _loanAmount;
    private GameObject _goToolTip;

    public void Show(long loanAmount, int userLevel, CallBackFunc func)
    {
        // 백버튼 이벤트 등록
        BackButtonController.instance.AddComponentEvent(this, "Cancel", 0);


        _loanAmount = loanAmount;

        // Inherited callback field that receives the caller's callback.
        _callBackFunc = func;

        GameObject goMoney = util.FindChildRecursive(gameObject.transform, "money_costs").gameObject;
        goMoney.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_loanAmount, true);


		// The local player's record supplies the count of loans already taken.
		ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);

		goMoney = util.Find(gameObject, "message_skill_lock/laon_text_title").gameObject;
		// Remaining loans are maxLoanCount minus loans taken: 3 allowed with 1 taken shows 2.
		goMoney.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("INGAME_POPUP_LOAN_NEW"), _main.MapLogicInfo.maxLoanCount - player.PlayInfo._loanCount);

		#region tutorial
		_goToolTip = util.Find(gameObject, "guide_tutorial");

        // Same tooltip rule as the jail break popup: below the level limit and with the tutorial
        // flag set.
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

		GameObject goTempAchievementItem = util.Find(gameObject, "message_todaybuff").gameObject;
		GameObject goOrigAchievementItemIcon = util.Find(gameObject, "laon_button_laon/button_img_left_buff").gameObject;
		// When the room's day buff is the loan buff, the buff message and buff button are shown,
		// and the button's label gets the same loan amount; otherwise both are hidden.
		if (GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_LOAN)  // 대박대출건이면
		{
			if (goTempAchievementItem != null)
			{
				goTempAchievementItem.SetActive(true);
			}
			if (goOrigAchievementItemIcon != null)
			{
				goOrigAchievementItemIcon.SetActive(true);
				UILabel moneyText = util.GetComponent<UILabel>(goOrigAchievementItemIcon, "money_costs");
				if (moneyText != null)
				{
					moneyText.text = StringManager.Instance().GetStringFromMoney(_loanAmount, true);
				}
			}
		}
		else
		{
			if (goTempAchievementItem != null)
			{
				goTempAchievementItem.SetActive(false);
			}
			if (goOrigAchievementItemIcon != null)
			{
				goOrigAchievementItemIcon.SetActive(false);
			}
		}

		// The popup is opened only after all labels and panels have been set.
		base.Show();
    }
}
