/*
 * Registers the owner on the mercenary market with a comment of up to 12 characters and a chosen
 * contribution grade. InitComponent fills eight dropdown entries: the first seven show rank reward
 * names for ranks 4 through 10, the eighth shows a no-grade label, and rank 4 is preselected.
 * Register sends the owner's account, the comment and the rank, closes the popup and shows success
 * or failure. It then passes the result and the comment to the caller's RegistArg callback if one
 * was given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_mercenary_popup_register : POPUP_Base
{
	const int MAX_GRADE_COUNT = 7;
	const int START_GRADE_INDEX = 4;

	public class RegistArg
	{
		public Action<bool, string> registAction;
	}
	UIInput _uiInputComment;

	GameObject _goGradeList;
	List<GameObject> _gradeList = new List<GameObject>();
	UILabel _uiLabelGrade;
	UISprite _uiSpriteArrow;

	int _selectContributePointRank = 1;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	void InitComponent()
	{
		_uiInputComment = util.GetComponent<UIInput>(util.Find(gameObject, "Anchor/moveObj/insert_comment/Input"));
		_uiInputComment.characterLimit = 12;

		_goGradeList = util.Find(gameObject, "Anchor/moveObj/guild_grade/grade/list");
		_gradeList.Clear();

		RANK_REWARD_GUILD_INFO rankRewardInfo = null;

		// Entry i maps to rank i + START_GRADE_INDEX, e.g. grade_01 is rank 4 and grade_07 is rank
		// 10; grade_08 has no rank.
		for (int i = 0; i < 8; i++)
		{
			GameObject goTmp = util.Find(gameObject, string.Format("Anchor/moveObj/guild_grade/grade/list/ScrollView/Grid/grade_{0:00}", i + 1));

			UILabel lblTmp = util.GetComponent<UILabel>(goTmp, "label");
			if (i < MAX_GRADE_COUNT)
			{
				rankRewardInfo = DataManager.instance.GetRankRewardGuildInfo(i + START_GRADE_INDEX);
				lblTmp.text = StringManager.Instance().GetString(rankRewardInfo.rankStringIndex);
			}
			else
			{
				lblTmp.text = StringManager.Instance().GetString("NONE_GRADE");
			}
			// _gradeList keeps entries in grid order so a click can be mapped back to its index.
			_gradeList.Add(goTmp);

			UIEventListener.Get(goTmp).onClick = OnButton_btn_grade_list;
		}

		_goGradeList.SetActive(false);

		_uiLabelGrade = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/guild_grade/grade/btn_grade/lb_grade");
		_uiSpriteArrow = util.GetComponent<UISprite>(gameObject, "Anchor/moveObj/guild_grade/grade/btn_grade/arrow_updown");
		_uiSpriteArrow.spriteName = "Skill_sort_up";

		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_ok")).onClick = OnButton_btn_register;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/guild_grade/grade/btn_grade")).onClick = OnButton_btn_grade;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		_selectContributePointRank = START_GRADE_INDEX;
		rankRewardInfo = DataManager.instance.GetRankRewardGuildInfo(_selectContributePointRank);
		_uiLabelGrade.text = StringManager.Instance().GetString(rankRewardInfo.rankStringIndex);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnButton_btn_register(GameObject go)
	{
		GuildManager.instance.SendAddToMercenaryMarket((bool success) =>
		{
			PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);

			if (success == true)
			{
				PopupManager.ShowPopupEx(new PopupInfo()
					{
						message = StringManager.Instance().GetString("MERCENARY_REGIST_SUCCESS"),
						popupType = PopupManager.POPUPTYPE.TITLE_OK
					});
			}
			else
			{
				PopupManager.ShowToastID("MERCENARY_REGIST_FAIL");
			}

			// arg may be null; when present it must be a RegistArg, and its callback receives the
			// success flag and the typed comment.
			if (_PopupInfo.arg != null && ((RegistArg)_PopupInfo.arg).registAction != null)
			{
				((RegistArg)_PopupInfo.arg).registAction(success, _uiInputComment.value);
			}
		}, GameGlobal.Instance().OwnerInfo.accountSeq, _uiInputComment.value, _selectContributePointRank);
	}

	void OnButton_btn_grade(GameObject go)
	{
		// Toggles the dropdown; the arrow shows down while it is open and up while it is closed.
		_goGradeList.SetActive(!_goGradeList.activeSelf);

		if (_goGradeList.activeSelf == true)
		{
			_uiSpriteArrow.spriteName = "Skill_sort_down";
		}
		else
		{
			_uiSpriteArrow.spriteName = "Skill_sort_up";
		}
	}

	void OnButton_btn_grade_list(GameObject go)
	{
		int index = _gradeList.FindIndex(x => (x == go));

		if (index != -1)
		{
			// The last entry (index 7) selects rank 0, meaning no grade; any other index i selects
			// rank i + 4, e.g. index 2 gives 6.
			if (index == MAX_GRADE_COUNT)
			{
				_selectContributePointRank = 0;
				_uiLabelGrade.text = StringManager.Instance().GetString("NONE_GRADE");
			}
			else
			{
				_selectContributePointRank = index + START_GRADE_INDEX;

				RANK_REWARD_GUILD_INFO rankRewardInfo = DataManager.instance.GetRankRewardGuildInfo(_selectContributePointRank);
				_uiLabelGrade.text = StringManager.Instance().GetString(rankRewardInfo.rankStringIndex);
			}
		}

		// The list closes after any click, even one not found in _gradeList.
		_goGradeList.SetActive(false);
	}
}
