/*
 * Fills the lobby's player panel from the owner's USER_INFO and handles taps on its VIP button and
 * national flag. The panel shows the nickname, VIP badge, flag, level and experience gauge.
 * Refresh is the only public entry: it looks up the child widgets on its first call and rewrites
 * every field on each call, so it can be run again whenever player data changes. A flag tap leads
 * through a confirm popup to the interleague nation picker.
 */
using GodLib;
using UnityEngine;

public class GUILobbyUserInfo : MonoBehaviour
{
	/// <summary>
	/// Child widgets found by path in InitComponent; all are null until the first Refresh.
	/// </summary>
	private class Comp
	{
		public UILabel _lblNick;

		public UITexture _texVipGrade;

		public UILabel _lblLevel;

		public UILabel _lblExp;

		public UIProgressBar _prgExp;

		public UITexture _texNationalFlag;
	}

	private bool _initComponent;

	private GUILobbyUserInfo.Comp _c = new GUILobbyUserInfo.Comp();

	private void InitComponent()
	{
		// Each widget is found by a path under this object; the two tap handlers are assigned, not
		// added, so the lookups only need to run once.
		this._c._lblNick = util.GetComponent<UILabel>(base.gameObject, "user_info/user_name/label", false);
		this._c._texVipGrade = util.GetComponent<UITexture>(base.gameObject, "user_info/user_name/ico_vip", false);
		this._c._lblLevel = util.GetComponent<UILabel>(base.gameObject, "user_info/user_level/label", false);
		this._c._lblExp = util.GetComponent<UILabel>(base.gameObject, "level_gauge/label", false);
		this._c._prgExp = util.GetComponent<UIProgressBar>(base.gameObject, "level_gauge", false);
		this._c._texNationalFlag = util.GetComponent<UITexture>(base.gameObject, "national_flag/flag", false);
		UIEventListener.Get(util.Find(base.gameObject, "btn_vip", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_vip);
		UIEventListener.Get(util.Find(base.gameObject, "national_flag", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_nation_flag);
	}

	public void Refresh()
	{
		if (!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		USER_INFO ownerInfo = GameGlobal.Instance().OwnerInfo;
		this._c._lblNick.text = Utility.ByteToString(ownerInfo.nickName, -1);
		UtilForNGUI.SetTexture2(this._c._texVipGrade, StringManager.Instance().GetTextureNameVIP(-1));
		// Any open VIP popup is refreshed as well, so it is redrawn from the same player data.
		POPUP_common_popup_vip vipPopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.VIP) as POPUP_common_popup_vip;
		if (vipPopup != null)
		{
			vipPopup.Refresh();
		}
		// The flag image is chosen by the owner's mcc field through the national flag table.
		NationalFlagInfo nationalFlagInfo = DataManager.instance.GetNationalFlagInfo(GameGlobal.Instance().OwnerInfo.mcc);
		string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
		UtilForNGUI.SetTexture2(this._c._texNationalFlag, fullTextureName);
		int myLevel = GameGlobal.Instance().GetMyLevel();
		this._c._lblLevel.text = myLevel.ToString();
		// At the maximum level the gauge is emptied and the label shows a fixed localized string
		// instead of a percent.
		if (util.GetUserMaxLevel() == myLevel)
		{
			this._c._prgExp.value = 0f;
			this._c._lblExp.text = StringManager.Instance().GetString("lobby_exp", null);
		}
		else
		{
			// Progress is measured within the current level: with level exp 1000, next level 1500
			// and owner exp 1250, the rate is 250 / 500 = 0.5, a half bar labelled 50%.
			long curLevelExp = DataManager.instance.UserLevelToExp(myLevel);
			long nextLevelExp = DataManager.instance.UserLevelToExp(myLevel + 1);
			long levelExpAmount = nextLevelExp - curLevelExp;
			double expRate = 0.0;
			// A zero span would divide by zero, so it is logged and the gauge stays at 0.
			if (levelExpAmount == 0L)
			{
				MLog.LogError(string.Format("userExpAmount is zero. userExp:{0}, userLevel:{1}", ownerInfo.exp, myLevel));
			}
			else
			{
				if (ownerInfo.exp - curLevelExp > 0L)
				{
					expRate = (double)(ownerInfo.exp - curLevelExp) / (double)levelExpAmount;
				}
				// Exp at or below the level start leaves the rate at 0, and rates under 1% are
				// also shown as 0.
				if (expRate < 0.01)
				{
					expRate = 0.0;
				}
			}
			this._c._prgExp.value = (float)expRate;
			// The percent is truncated, not rounded: a rate of 0.999 shows as 99%.
			this._c._lblExp.text = string.Format("{0}%", (int)(expRate * 100.0));
		}
	}

	private void OnButton_btn_vip(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.VIP;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_nation_flag(GameObject go)
	{
		if (InterleagueManager.instance.IsPlayerJoinedLeague() && InterleagueManager.instance.CanChangeNation(true))
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.TITLE_OKCANCEL;
			popupInfo.taskName = StringManager.Instance().GetString("change_interleague_nation_popup_title", null);
			popupInfo.message = StringManager.Instance().GetString("change_interleague_nation_popup_msg", null);
			popupInfo.okAction = delegate()
			{
				// CanChangeNation is checked again when OK is pressed, because the confirm popup
				// can stay open while the league state changes.
				if (InterleagueManager.instance.CanChangeNation(true))
				{
					PopupInfo popupInfo2 = new PopupInfo();
					popupInfo2.popupType = PopupManager.POPUPTYPE.INTERLEAGE_SELECT;
					popupInfo2.isLockBlack = false;
					popupInfo2.arg = true;
					PopupManager.ShowPopupEx(popupInfo2);
				}
			};
			PopupManager.ShowPopupEx(popupInfo);
		}
	}
}
