/*
 * Runs a quest-scroll choice: the choosing player sees one quest and may swap once to a second
 * before confirming, while a waiting player sees an enemy scroll. SelectQuest and WaitSelectQuest
 * both rebuild references through InitComponent and then start ShowSelectQuest, in choose or wait
 * mode. In choose mode _selectId starts as the first quest and the refresh button switches it to
 * the second. Either the select button or the CheckSelectTime countdown then ends in Cancel. Close
 * sends _selectId to the server, and CloseWaitSelectQuest plays the closing clips for either side
 * before calling base.Close.
 */
using GodLib;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class popup_select_quest : popup_base
{
	/// <summary>
	/// Label set for one quest shown two ways, as plain mission text and as mission_clear text.
	/// Both are filled with the same strings, and visibility decides which one is seen.
	/// </summary>
	private class QUEST_TEXT
	{
		public UILabel _uiLebelTitle;

		public UILabel _uiLebelDesc;

		public UILabel _uiLebelTitleClear;

		public UILabel _uiLebelDescClear;
	}

	/// <summary>
	/// Rarity effects of one scroll; each setter leaves exactly one of red or blue active. Both
	/// references are filled by InitComponent.
	/// </summary>
	private class SCROLL_EFFECT
	{
		public GameObject _goRareEffectRed;

		public GameObject _goRareEffectBlue;

		public void SetActiveRareBlue()
		{
			_goRareEffectRed.SetActive(false);
			_goRareEffectBlue.SetActive(true);
		}

		public void SetActiveRareRed()
		{
			_goRareEffectRed.SetActive(true);
			_goRareEffectBlue.SetActive(false);
		}
	}

	private GameObject _goQuestScroll;

	private GameObject _goQuestScrollLeft;

	private GameObject _goQuestScrollOther;

	private GameObject _goRefresh;

	private GameObject _goSelect;

	private GameObject _goMission;

	private GameObject _goMissionClear;

	private GameObject _goWait;

	public Material _mScrollBlue;

	public Material _mScrollRed;

	private MultipleSpriteContainer _multiSpriteContainer;

	private QUEST_TEXT _questSelectQuest = new QUEST_TEXT();

	private QUEST_TEXT _questTextUse = new QUEST_TEXT();

	private List<MeshRenderer> _listLeftQuestScrollMeshRenderer = new List<MeshRenderer>();

	private List<SpriteRenderer> _listLeftQuestPaperSpriteRenderer = new List<SpriteRenderer>();

	private List<MeshRenderer> _listRightQuestScrollMeshRenderer = new List<MeshRenderer>();

	private List<SpriteRenderer> _listRightQuestPaperSpriteRenderer = new List<SpriteRenderer>();

	private SCROLL_EFFECT _leftScrollEffect = new SCROLL_EFFECT();

	private SCROLL_EFFECT _rightScrollEffect = new SCROLL_EFFECT();

	/// <summary>
	/// Quest indices from the packet: [0] is shown first and [1] is the one the refresh button
	/// reveals.
	/// </summary>
	private int[] _questList = new int[2];

	/// <summary>
	/// Per-quest state from the packet; a value above 1 selects the clear text and the cleared
	/// paper sprite.
	/// </summary>
	private int[] _questStateList = new int[2];

	/// <summary>
	/// Quest index sent by Close. SelectQuest sets it to the first quest, and only refresh changes
	/// it.
	/// </summary>
	private int _selectId = -1;

	/// <summary>
	/// Tells CloseWaitSelect whether to play the enemy-scroll closing clips.
	/// </summary>
	private bool _isShowWait;

	public override void Init(ingame_main main, CallBackFunc func = null)
	{
		base.Init(main, func);
		// Countdown length used by CheckSelectTime, taken from the map's charm select time.
		_limitTime = _main.MapLogicInfo.charmSelectTime;
	}

	public void SelectQuest(P_GC_SELECT_QUEST selectPacket)
	{
		Show();
		InitComponent();
		// Stopped by name before restarting so a countdown left from an earlier round does not run
		// alongside the new one.
		StopCoroutine("CheckTime");
		StopCoroutine("CheckSelectTime");
		_questList[0] = selectPacket._selectQuestIndex[0];
		_questList[1] = selectPacket._selectQuestIndex[1];
		_questStateList[0] = selectPacket._selectQuestState[0];
		_questStateList[1] = selectPacket._selectQuestState[1];
		_isShowWait = false;
		_selectId = _questList[0];
		StartCoroutine(ShowSelectQuest());
	}

	public void WaitSelectQuest()
	{
		Show();
		InitComponent();
		StopCoroutine("CheckTime");
		StopCoroutine("CheckSelectTime");
		StartCoroutine(ShowSelectQuest(isWait: true));
		// Set on the same frame the coroutine starts, before CloseWaitSelect can read it.
		_isShowWait = true;
		_main.UIBlackBox.SetActive(false);
	}

	private IEnumerator ShowSelectQuest(bool isWait = false)
	{
		_goQuestScroll.SetActive(true);
		if (!isWait)
		{
			GameObject goMonkey = util.Find(base.gameObject, "art_2_panel/monkey_main");
			if (goMonkey != null)
			{
				goMonkey.SetActive(true);
				Animation aniMonkey = util.GetComponent<Animation>(base.gameObject, "art_2_panel/monkey_main");
				if (aniMonkey != null)
				{
					yield return StartCoroutine(util.WaitAnimation(aniMonkey, "monkey_up"));
				}
			}
			// cls and the countdown start only after the monkey clip, and the buttons appear only
			// after the scroll opening clip, so the player cannot act during the intro.
			cls.SetActive(true);
			StartCoroutine("CheckSelectTime");
			_goMission.SetActive(false);
			_goMissionClear.SetActive(false);
			if (_questStateList[0] > 1)
			{
				_goMissionClear.SetActive(true);
			}
			else
			{
				_goMission.SetActive(true);
			}
			MAP_QUEST_DATA mapQuestData = DataManager.instance.GetMapQuestData(_questList[0]);
			string titleString = StringManager.Instance().GetString(mapQuestData.titileStringKey);
			string descString = StringManager.Instance().GetString(mapQuestData.descStringKey);
			_questSelectQuest._uiLebelTitle.text = titleString;
			_questSelectQuest._uiLebelDesc.text = descString;
			_questSelectQuest._uiLebelTitleClear.text = titleString;
			_questSelectQuest._uiLebelDescClear.text = descString;
			// Red (1) when the quest's group level has reached the group's max level, blue (2)
			// otherwise. For example, a group max of 5 with level 5 gives red, and level 3 gives
			// blue.
			int scrollType = (DataManager.instance.GetMapQuestGroupMaxLevelData(mapQuestData._group) <= mapQuestData._groupLevel) ? 1 : 2;
			SetScrollColor(0, scrollType);
			if (scrollType == 1)
			{
				_leftScrollEffect.SetActiveRareRed();
			}
			else
			{
				_leftScrollEffect.SetActiveRareBlue();
			}
			// The second quest's scroll gets its colour now, but its rarity effect is set only in
			// RefreshScroll, when that scroll is brought in.
			mapQuestData = DataManager.instance.GetMapQuestData(_questList[1]);
			scrollType = ((DataManager.instance.GetMapQuestGroupMaxLevelData(mapQuestData._group) <= mapQuestData._groupLevel) ? 1 : 2);
			SetScrollColor(1, scrollType);
			// A nonzero ScrollState on the message scroll picks the _mine opening clip instead of
			// the plain one.
			if (_main.UIMsgScroll != null && _main.UIMsgScroll.ScrollState != 0)
			{
				yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_start_mine"));
			}
			else
			{
				yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_start"));
			}
			_goRefresh.SetActive(true);
			_goSelect.SetActive(true);
		}
		else
		{
			_goWait.SetActive(true);
			yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_start_enemy"));
			// Started without yielding, so this coroutine ends while the clip keeps playing on the
			// enemy scroll.
			StartCoroutine(util.WaitAnimation(util.GetComponent<Animation>(base.gameObject, "art_1_panel/quest_scroll/scrolls/enemy_scroll/quest_scroll"), "ani_scroll_Fluffy"));
		}
	}

	public void CloseWaitSelectQuest()
	{
		StartCoroutine(CloseWaitSelect());
	}

	/// <summary>
	/// On the wait side, if its scroll is still up, this hides the wait text and plays the enemy
	/// select and closing clips in turn. Otherwise the hud clip runs in parallel with the monkey
	/// going down. Both paths finish with base.Close(true), which calls the base method directly,
	/// not this class's override.
	/// </summary>
	private IEnumerator CloseWaitSelect()
	{
		cls.SetActive(false);
		if (_isShowWait && _goQuestScroll.activeSelf)
		{
			_goWait.SetActive(false);
			yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_select_enemy"));
			yield return StartCoroutine(util.WaitAnimation(util.GetComponent<Animation>(base.gameObject, "art_1_panel/quest_scroll/scrolls/enemy_scroll/quest_scroll"), "ani_scroll_Fluffy_ed"));
		}
		else
		{
			StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_hud01"));
			yield return StartCoroutine(SelectMonkeyAnimation());
		}
		StartCoroutine(base.Close(true));
	}

	/// <summary>
	/// Runs on every show. Each list is cleared before its single renderer is added, and button
	/// handlers are assigned with = rather than added, so repeated rounds keep one entry and one
	/// handler each. Buttons, cls and mission texts start hidden until ShowSelectQuest reveals
	/// them.
	/// </summary>
	private void InitComponent()
	{
		_goQuestScroll = util.Find(base.gameObject, "art_1_panel/quest_scroll");
		_goQuestScrollLeft = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/L_scroll");
		_goQuestScrollOther = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/enemy_scroll");
		if (_goQuestScroll != null)
		{
			_goQuestScroll.SetActive(false);
		}
		_goRefresh = util.Find(base.gameObject, "art_1_panel/quest_scroll/btn_recycle");
		UIEventListener.Get(_goRefresh).onClick = OnButton_btn_refresh;
		_goRefresh.SetActive(false);
		_goSelect = util.Find(base.gameObject, "art_1_panel/quest_scroll/btn_select");
		UIEventListener.Get(_goSelect).onClick = OnButton_btn_select_1;
		_goSelect.SetActive(false);
		cls.SetActive(false);
		_goMission = util.Find(base.gameObject, "art_1_panel/quest_scroll/text/mission");
		_goMission.SetActive(false);
		_goMissionClear = util.Find(base.gameObject, "art_1_panel/quest_scroll/text/mission_clear");
		_goMissionClear.SetActive(false);
		_questSelectQuest._uiLebelTitle = util.GetComponent<UILabel>(base.gameObject, "art_1_panel/quest_scroll/text/mission/lb_reward");
		_questSelectQuest._uiLebelDesc = util.GetComponent<UILabel>(base.gameObject, "art_1_panel/quest_scroll/text/mission/lb_mission");
		_questSelectQuest._uiLebelTitleClear = util.GetComponent<UILabel>(base.gameObject, "art_1_panel/quest_scroll/text/mission_clear/lb_reward");
		_questSelectQuest._uiLebelDescClear = util.GetComponent<UILabel>(base.gameObject, "art_1_panel/quest_scroll/text/mission_clear/lb_mission");
		_goWait = util.Find(base.gameObject, "art_1_panel/quest_scroll/text/wait");
		_multiSpriteContainer = util.GetComponent<MultipleSpriteContainer>(base.gameObject);
		_listLeftQuestScrollMeshRenderer.Clear();
		_listLeftQuestScrollMeshRenderer.Add(util.GetComponent<MeshRenderer>(base.gameObject, "art_1_panel/quest_scroll/scrolls/L_scroll/quest_scroll/scroll_main/scroll/scroll_rot/eff_scroll"));
		_listRightQuestScrollMeshRenderer.Clear();
		_listRightQuestScrollMeshRenderer.Add(util.GetComponent<MeshRenderer>(base.gameObject, "art_1_panel/quest_scroll/scrolls/change_scroll/quest_scroll/scroll_main/scroll/scroll_rot/eff_scroll"));
		_listLeftQuestPaperSpriteRenderer.Clear();
		_listLeftQuestPaperSpriteRenderer.Add(util.GetComponent<SpriteRenderer>(base.gameObject, "art_1_panel/quest_scroll/scrolls/L_scroll/quest_scroll/paper/Quad"));
		_listRightQuestPaperSpriteRenderer.Clear();
		_listRightQuestPaperSpriteRenderer.Add(util.GetComponent<SpriteRenderer>(base.gameObject, "art_1_panel/quest_scroll/scrolls/change_scroll/quest_scroll/paper/Quad"));
		_leftScrollEffect._goRareEffectBlue = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/L_scroll/effect/eff_scroll_rare_B");
		_leftScrollEffect._goRareEffectRed = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/L_scroll/effect/eff_scroll_rare_R");
		_rightScrollEffect._goRareEffectBlue = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/change_scroll/effect/eff_scroll_rare_B");
		_rightScrollEffect._goRareEffectRed = util.Find(base.gameObject, "art_1_panel/quest_scroll/scrolls/change_scroll/effect/eff_scroll_rare_R");
	}

	private void OnButton_btn_select_1(GameObject go)
	{
		StartCoroutine(SelectLeftScroll());
	}

	private IEnumerator SelectLeftScroll()
	{
		// Hiding the buttons first stops a second tap or a refresh from landing during the pick
		// clip.
		cls.SetActive(false);
		_goRefresh.SetActive(false);
		_goSelect.SetActive(false);
		yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_select_L"));
		Cancel();
	}

	private void OnButton_btn_refresh(GameObject go)
	{
		// Switches the pick to the second quest. RefreshScroll hides the button at once, which
		// allows one swap per round.
		_selectId = _questList[1];
		StartCoroutine(RefreshScroll());
	}

	private IEnumerator RefreshScroll()
	{
		_goRefresh.SetActive(false);
		_goMission.SetActive(false);
		_goMissionClear.SetActive(false);
		MAP_QUEST_DATA mapQuestDat = DataManager.instance.GetMapQuestData(_questList[1]);
		string titleString = StringManager.Instance().GetString(mapQuestDat.titileStringKey);
		string descString = StringManager.Instance().GetString(mapQuestDat.descStringKey);
		_questSelectQuest._uiLebelTitle.text = titleString;
		_questSelectQuest._uiLebelDesc.text = descString;
		_questSelectQuest._uiLebelTitleClear.text = titleString;
		_questSelectQuest._uiLebelDescClear.text = descString;
		int colorType = (DataManager.instance.GetMapQuestGroupMaxLevelData(mapQuestDat._group) <= mapQuestDat._groupLevel) ? 1 : 2;
		if (colorType == 1)
		{
			_rightScrollEffect.SetActiveRareRed();
		}
		else
		{
			_rightScrollEffect.SetActiveRareBlue();
		}
		yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_change"));
		// Text is shown again only after the change clip, using the second quest's state.
		if (_questStateList[1] > 1)
		{
			_goMissionClear.SetActive(true);
		}
		else
		{
			_goMission.SetActive(true);
		}
	}

	/// <summary>
	/// Slot 0 paints the left scroll and slot 1 the right; any other slot, or a scrollType other
	/// than 1 or 2, changes nothing. Paper sprites need the container and come from its _sprites:
	/// red normal 0, red cleared 2, blue normal 1, blue cleared 3. For example, type 2 with state 2
	/// uses _sprites[3].
	/// </summary>
	private void SetScrollColor(int slot, int scrollType)
	{
		if (slot == 0)
		{
			int count = _listLeftQuestScrollMeshRenderer.Count;
			for (int i = 0; i < count; i++)
			{
				if (scrollType == 1)
				{
					_listLeftQuestScrollMeshRenderer[i].material = _mScrollRed;
				}
				else if (scrollType == 2)
				{
					_listLeftQuestScrollMeshRenderer[i].material = _mScrollBlue;
				}
			}
			if (_multiSpriteContainer != null)
			{
				count = _listLeftQuestPaperSpriteRenderer.Count;
				for (int j = 0; j < count; j++)
				{
					if (scrollType == 1)
					{
						if (_questStateList[slot] > 1)
						{
							_listLeftQuestPaperSpriteRenderer[j].sprite = _multiSpriteContainer._sprites[2];
						}
						else
						{
							_listLeftQuestPaperSpriteRenderer[j].sprite = _multiSpriteContainer._sprites[0];
						}
					}
					else if (scrollType == 2)
					{
						if (_questStateList[slot] > 1)
						{
							_listLeftQuestPaperSpriteRenderer[j].sprite = _multiSpriteContainer._sprites[3];
						}
						else
						{
							_listLeftQuestPaperSpriteRenderer[j].sprite = _multiSpriteContainer._sprites[1];
						}
					}
				}
			}
		}
		else if (slot == 1)
		{
			int count = _listRightQuestScrollMeshRenderer.Count;
			for (int k = 0; k < count; k++)
			{
				if (scrollType == 1)
				{
					_listRightQuestScrollMeshRenderer[k].material = _mScrollRed;
				}
				else if (scrollType == 2)
				{
					_listRightQuestScrollMeshRenderer[k].material = _mScrollBlue;
				}
			}
			if (_multiSpriteContainer != null)
			{
				count = _listRightQuestPaperSpriteRenderer.Count;
				for (int l = 0; l < count; l++)
				{
					if (scrollType == 1)
					{
						if (_questStateList[slot] > 1)
						{
							_listRightQuestPaperSpriteRenderer[l].sprite = _multiSpriteContainer._sprites[2];
						}
						else
						{
							_listRightQuestPaperSpriteRenderer[l].sprite = _multiSpriteContainer._sprites[0];
						}
					}
					else if (scrollType == 2)
					{
						if (_questStateList[slot] > 1)
						{
							_listRightQuestPaperSpriteRenderer[l].sprite = _multiSpriteContainer._sprites[3];
						}
						else
						{
							_listRightQuestPaperSpriteRenderer[l].sprite = _multiSpriteContainer._sprites[1];
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays monkey_down and then hides the monkey; the monkey is hidden even when it has no
	/// Animation.
	/// </summary>
	private IEnumerator SelectMonkeyAnimation()
	{
		GameObject goMonkey = util.Find(base.gameObject, "art_2_panel/monkey_main");
		if (goMonkey != null)
		{
			goMonkey.SetActive(true);
			Animation aniMonkey = goMonkey.GetComponent<Animation>();
			if (aniMonkey != null)
			{
				yield return StartCoroutine(util.WaitAnimation(aniMonkey, "monkey_down"));
			}
			goMonkey.SetActive(false);
		}
	}

	/// <summary>
	/// Stops the countdown and sends _selectId; it changes no visibility, since the closing clips
	/// run in CloseWaitSelect.
	/// </summary>
	protected override IEnumerator Close(bool isOk)
	{
		StopCoroutine("CheckSelectTime");
		NetworkProcess.Instance().Send_CG_SELECT_QUEST(_selectId);
		yield return null;
	}

	/// <summary>
	/// Counts down from _limitTime once per second. With 10, the label shows 10 through 0 across
	/// ten one-second waits, and the timer sound plays right after 4 is shown. After 0 the loop
	/// exits without waiting. On expiry it plays the same left-pick clip as the select button and
	/// cancels, keeping whatever _selectId holds.
	/// </summary>
	private IEnumerator CheckSelectTime()
	{
		int limitTime = _limitTime;
		while (true)
		{
			_goTimeLabel.text = limitTime.ToString();
			limitTime--;
			if (limitTime == 3)
			{
				SoundManager.instance.Play(new SoundInfo
				{
					isBGM = false,
					soundName = "Sound/FX_Timer"
				});
			}
			if (limitTime < 0)
			{
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		yield return StartCoroutine(util.WaitAnimation(_goQuestScroll.GetComponent<Animation>(), "ingame_quest_scroll_select_L"));
		Cancel();
	}
}
