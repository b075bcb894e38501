/*
 * Shows one player's quest scroll indicator as a "take" group and an "on" group of buttons, plus a
 * progress count shown only to the owner. Init must run first: it caches the main object and child
 * objects, hides everything and, outside observer mode, wires the click handlers.
 * ChangeScrollState and RefreshScrollState store the quest id and numeric state. SetButtonActive
 * then maps that state to SCROLL_STATE and to which groups are visible. When the own-quest popup
 * is the current popup, it is told to refresh, and any real change of ScrollState closes that
 * popup if it is shown.
 */
using UnityEngine;
using GodLib;

public class UIMessageScroll : MonoBehaviour {

	private ingame_main _main;
	private ingame_main.Player _myPlayer;

	/// <summary>
	/// SetButtonActive maps numeric quest states to these values: 1 gives TAKE, 2 or 99 give
	/// COMPLETE, 3 gives ON, and any other value gives OFF.
	/// </summary>
	public enum SCROLL_STATE {
		OFF,
		TAKE,
		COMPLETE, // 퀘스트 완료전까지는 힐 지불후 상태
		ON   // 퀘스트 완료후 상태
	}
	private SCROLL_STATE _scrollState = SCROLL_STATE.OFF;
	/// <summary>
	/// The setter reads _main, so it must not be assigned before Init sets _main; assigning the
	/// current value again skips the popup check entirely.
	/// </summary>
	public SCROLL_STATE ScrollState
	{ 
		get
		{
			return _scrollState;
		}
		set 
		{
			if(_scrollState != value)
			{
				popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(_main.InGamePopupManager.GetPopup(INGAME_POPUP_TYPE.OWN_QUEST));
				if(popupUseQuestScript != null && popupUseQuestScript.IsShow == true)
				{
					base.StartCoroutine(popupUseQuestScript.CloseOwnScroll());
				}
			}
			_scrollState = value;
		}
	}
	public bool NeedRefreshEffect{ get; set; }

	public void Init(ingame_main main, long ownerPlayerId)
	{
		_main = main;
		_myPlayer = _main.GetPlayer(_main.CurrentMyPlayerID);
		_ownerPlayerId = ownerPlayerId;

		// _scrollState already starts as OFF, so this first assignment does not change the value
		// and does not touch the popup.
		this.ScrollState = SCROLL_STATE.OFF;
		this.NeedRefreshEffect = false;

		_goTake = util.Find(this.gameObject, "take");
		_goOn = util.Find(this.gameObject, "on");

		// The count object sits under the take group, so hiding _goTake also hides the count
		// whatever the count object's own active flag is.
		_goCount = util.Find(this.gameObject, "take/scroll_popup");
		_uiLabelCurCount = util.GetComponent<UILabel>(_goCount, "scroll_txt");

		// 비활성 시작
		_goTake.SetActive(false);
		_goOn.SetActive(false);
		_goCount.SetActive(false);

		GameObject goTake_Red = util.Find(_goTake, "btn_red_scroll");
		GameObject goTake_Blue = util.Find(_goTake, "btn_blue_scroll");
		goTake_Red.SetActive(false);
		goTake_Blue.SetActive(false);

		GameObject goOn_Red = util.Find(_goOn, "btn_red_scroll");
		GameObject goOn_Blue = util.Find(_goOn, "btn_blue_scroll");
		goOn_Red.SetActive(false);
		goOn_Blue.SetActive(false);

		// 퀘스트 소유자가 내가 아닐때 퀘스트 이펙트 숨김
		if(_ownerPlayerId != _main.CurrentMyPlayerID)
		{
			GameObject goOn_Red_Effect = util.Find(goOn_Red, "eff_scroll");
			goOn_Red_Effect.SetActive(false);
			GameObject goOn_Blue_Effect = util.Find(goOn_Blue, "eff_scroll");
			goOn_Blue_Effect.SetActive(false);

			GameObject goTake_Red_Effect = util.Find(goTake_Red, "eff_scroll");
			goTake_Red_Effect.SetActive(false);
			GameObject goTake_Blue_Effect = util.Find(goTake_Blue, "eff_scroll");
			goTake_Blue_Effect.SetActive(false);

			_goCount.SetActive(false);
		}


		// In observer mode no handlers are attached, so the buttons only display state.
		if(GameGlobal.Instance().isObserverMode == false)
		{
			UIEventListener.Get(util.Find(_goTake, "btn_red_scroll")).onClick = OnButton_btn_take;
			UIEventListener.Get(util.Find(_goTake, "btn_blue_scroll")).onClick = OnButton_btn_take;
			UIEventListener.Get(util.Find(_goOn, "btn_red_scroll")).onClick = OnButton_btn_on;
			UIEventListener.Get(util.Find(_goOn, "btn_blue_scroll")).onClick = OnButton_btn_on;
		}
	}

	/// <summary>
	/// -1 marks "not set"; until a state arrives, SetButtonActive falls into its last branch and
	/// hides everything.
	/// </summary>
	private long _ownerPlayerId = -1;
	private int _takeQuestId = -1;
	private int _takeQuestState = -1;
	private int _takeQuestColor = 1;
	public void ChangeScrollState(int questId, int questState, int curCount, int pivotCount)
	{
		_takeQuestId = questId;
		_takeQuestState = questState;

		GameObject goTakeRed = util.Find(_goTake, "btn_red_scroll");
		GameObject goTakeBlue = util.Find(_goTake, "btn_blue_scroll");
		GameObject goOnRed = util.Find(_goOn, "btn_red_scroll");
		GameObject goOnBlue = util.Find(_goOn, "btn_blue_scroll");

		// quest Data
		MAP_QUEST_DATA mapQuestData = DataManager.instance.GetMapQuestData(_takeQuestId);

		// 퀘스트 그룹 최대 레벨이면 빨강(1), 아니면 파랑(2)
		int questColor = 2;
		// Red is chosen once the quest's group level reaches the group's maximum; for example,
		// maximum 5 with level 5 gives red, while level 3 gives blue.
		if(DataManager.instance.GetMapQuestGroupMaxLevelData(mapQuestData._group) <= mapQuestData._groupLevel)
			questColor = 1;
		if(questColor == 1)
		{
			goTakeBlue.SetActive(false);
			goTakeRed.SetActive(true);
			
			goOnBlue.SetActive(false);
			goOnRed.SetActive(true);
		}
		else if(questColor == 2)
		{
			goTakeBlue.SetActive(true);
			goTakeRed.SetActive(false);
			
			goOnBlue.SetActive(true);
			goOnRed.SetActive(false);
		}

		if(_uiLabelCurCount != null)
		{
			// Shows progress as current over target, e.g. curCount 3 and pivotCount 10 produce
			// "3/10".
			_uiLabelCurCount.text = string.Format("{0}/{1}", curCount, pivotCount);
		}

		this.SetButtonActive();
		// The popup is refreshed only if the own-quest popup is the one currently open; otherwise
		// it picks up the stored id and state the next time a button opens it.
		if(_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.OWN_QUEST)
		{
			GameObject popupObject = _main.InGamePopupManager.CurPopupObject;
			if(popupObject != null)
			{
				popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(popupObject);
				if(popupUseQuestScript != null)
				{
					popupUseQuestScript.RefreshUseState(_takeQuestId, _takeQuestState);
				}
			}
		}
	}

	public void RefreshScrollState(int questState)
	{
		// This goes through the setter before SetButtonActive recomputes the state, so coming from
		// any state other than TAKE closes a shown popup, even if the recomputed state ends up
		// equal to the earlier one.
		this.ScrollState = SCROLL_STATE.TAKE;
		// The incoming state is stored only when the stored state is already 2 or higher; for
		// example, stored 1 with an incoming 3 stays 1, and the scroll remains in TAKE.
		if(_takeQuestState >= 2)
		{
			_takeQuestState = questState;
		}
		this.SetButtonActive();
		if(_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.OWN_QUEST)
		{
			GameObject popupObject = _main.InGamePopupManager.CurPopupObject;
			if(popupObject != null)
			{
				popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(popupObject);
				if(popupUseQuestScript != null)
				{
					popupUseQuestScript.RefreshUseState(_takeQuestId, _takeQuestState);
				}
			}
		}
	}
	
	private GameObject _goTake;
	private GameObject _goOn;
	private GameObject _goCount;
	private UILabel _uiLabelCurCount;
	/// <summary>
	/// Works from _takeQuestState and whether the owner is the local player: the owner sees take
	/// with its count, or the on group, while other players only ever see the take group.
	/// </summary>
	private void SetButtonActive()
	{
		// A one-shot flag: all three objects are deactivated first, so whichever branch follows
		// reactivates them from an inactive state.
		if(this.NeedRefreshEffect == true)
		{
			this.NeedRefreshEffect = false;
			_goTake.SetActive(false);
			_goCount.SetActive(false);
			_goOn.SetActive(false);
		}
		if(_takeQuestState == 1) // 의뢰받은 퀘스트 상태에서 내스크롤이면
		{
			this.ScrollState = SCROLL_STATE.TAKE;
			if(_ownerPlayerId == _main.CurrentMyPlayerID)
			{
				_goTake.SetActive(true);
				_goCount.SetActive(true);
				_goOn.SetActive(false);
			}
			else
			{
				_goTake.SetActive(true);
				_goCount.SetActive(false);
				_goOn.SetActive(false);
			}
		}
		else if(_takeQuestState == 2 || _takeQuestState == 99) // 넉백 퀘스트는 상태가 99로 내려오기 때문에 해당 상태도 체크함
		{	
			this.ScrollState = SCROLL_STATE.COMPLETE;
			if(_ownerPlayerId == _main.CurrentMyPlayerID)
			{
				_goTake.SetActive(false);
				_goCount.SetActive(false);
				_goOn.SetActive(true);
			}
			else
			{
				_goTake.SetActive(true);
				_goCount.SetActive(false);
				_goOn.SetActive(false);
			}
		}
		else if(_takeQuestState == 3)
		{
			this.ScrollState = SCROLL_STATE.ON;
			if(_ownerPlayerId == _main.CurrentMyPlayerID)
			{
				_goTake.SetActive(false);
				_goCount.SetActive(false);
				_goOn.SetActive(true);
			}
			else
			{
				_goTake.SetActive(true);
				_goCount.SetActive(false);
				_goOn.SetActive(false);
			}
		}
		else
		{
			this.ScrollState = SCROLL_STATE.OFF;
			_goTake.SetActive(false);
			_goCount.SetActive(false);
			_goOn.SetActive(false);
		}
	}


	/// <summary>
	/// Does nothing unless the local player owns the scroll and no decision is pending. A visible
	/// skill card is dismissed; otherwise a toast asks the player to take a quest.
	/// </summary>
	private void OnButton_btn_off(GameObject go)
	{
		if(_ownerPlayerId != _main.CurrentMyPlayerID)
		{
			return;
		}
		if(_main.InGamePopupManager.IsWaitingDecision())
		{
			return;
		}

		if(_main.SkillHud.VisibleSkillCard != null)
		{
			_main.SkillHud.Empty_Click();
		}
		else
		{
			PopupManager.ShowToastID("need_take_quest");
		}
	}
	
	/// <summary>
	/// Ignored for non-owners and while a decision is pending, auto play is on, or a skill is in
	/// use.
	/// </summary>
	private void OnButton_btn_take(GameObject go)
	{
		if(_ownerPlayerId != _main.CurrentMyPlayerID)
		{
			return;
		}
		if(_main.InGamePopupManager.IsWaitingDecision())
		{
			return;
		}
		if(_main.IsAutoPlay == true)
		{
			return;
		}
		if(_main.SkillHud.InUseSkill == true)
		{
			return;
		}
		
		// A visible skill card takes priority: the click only dismisses it. The popup opens only
		// when no other popup is current, and it receives the stored quest id and state.
		if(_main.SkillHud.VisibleSkillCard != null)
		{
			_main.SkillHud.Empty_Click();
		}
		else if(_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.NONE)
		{
				GameObject popupObject = _main.InGamePopupManager.Show(INGAME_POPUP_TYPE.OWN_QUEST);
				if(popupObject != null)
				{
					popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(popupObject);
					if(popupUseQuestScript != null)
					{
						popupUseQuestScript.ShowOwnScroll(_takeQuestId, _takeQuestState);
					}
				}
		}
	}

	/// <summary>
	/// Same guards and flow as the take handler, so both button groups open the same popup with the
	/// same stored values.
	/// </summary>
	private void OnButton_btn_on(GameObject go)
	{
		if(_ownerPlayerId != _main.CurrentMyPlayerID)
		{
			return;
		}
		if(_main.InGamePopupManager.IsWaitingDecision())
		{
			return;
		}
		if(_main.IsAutoPlay == true)
		{
			return;
		}
		if(_main.SkillHud.InUseSkill == true)
		{
			return;
		}
		
		if(_main.SkillHud.VisibleSkillCard != null)
		{
			_main.SkillHud.Empty_Click();
		}
		else if(_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.NONE)
		{
				GameObject popupObject = _main.InGamePopupManager.Show(INGAME_POPUP_TYPE.OWN_QUEST);
				if(popupObject != null)
				{
					popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(popupObject);
					if(popupUseQuestScript != null)
					{
						popupUseQuestScript.ShowOwnScroll(_takeQuestId, _takeQuestState);
					}
				}
		}
	}

	/// <summary>
	/// 스크롤 팝업이 열려있는지 여부
	/// </summary>
	public bool IsShow()
	{
		// Asks the own-quest popup object whether it is shown, whatever state this scroll is in.
		popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(_main.InGamePopupManager.GetPopup(INGAME_POPUP_TYPE.OWN_QUEST));
		if(popupUseQuestScript != null && popupUseQuestScript.IsShow == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 스크롤 팝업이 열려 있다면 닫는다
	/// </summary>
	public void Cancel()
	{
		popup_use_quest popupUseQuestScript = util.GetOrAddComponent<popup_use_quest>(_main.InGamePopupManager.GetPopup(INGAME_POPUP_TYPE.OWN_QUEST));
		if(popupUseQuestScript != null && popupUseQuestScript.IsShow == true)
		{
			// The close coroutine runs on this component, so it needs this object to be active to
			// run.
			base.StartCoroutine(popupUseQuestScript.CloseOwnScroll());
		}
	}
}
