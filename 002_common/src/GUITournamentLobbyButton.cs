/*
 * Shows one lobby button at a time, the one matching the current tournament lobby state, by
 * looking it up in an array indexed by that state. Initialize must be called before anything else.
 * On first use it switches on the parent, finds the child buttons under "Root" and maps each one
 * to a state, then resets the state to NONE. SetTournamentState decides whether the whole control
 * is visible and which button is active. SetTournamentTime writes a countdown into the active
 * button's "time_label", and ActiveAnimation restarts the button clip.
 */
using UnityEngine;

public class GUITournamentLobbyButton : MonoBehaviour
{
	bool	_initialized = false;

	GameObject _goRoot;
	GameObject _goBtnReceipt;
	GameObject _goBtnVS;
	GameObject _goBtnMatching;
	GameObject _goBtnMovie;
	GameObject _goBtnResult;
	GameObject _goBtnReady;

	Animation _animation;
	GameObject[] _goButtonlst;
	public Define.TOURNAMENT_LOBBY_STATE	_tournamentState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE;	// 최초 아무상태 없음.
	
	private void InitComponent()
	{
		// The array is sized by TOURNAMENT_MAX so any state value can index it. Slots for states
		// not assigned below, such as NONE and CLOSE, stay null.
		_goButtonlst = new GameObject[(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MAX];
		_goRoot = util.Find (gameObject, "Root");
		_goBtnReceipt = util.Find (_goRoot, "Button_Receipt");
		_goBtnVS = util.Find (_goRoot, "Button_VS");
		_goBtnMatching = util.Find (_goRoot, "Button_Matching");
		_goBtnMovie = util.Find (_goRoot, "Button_Movie");
		_goBtnResult = util.Find (_goRoot, "Button_Result");
		_goBtnReady = util.Find (_goRoot, "Button_Ready");
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REGIST] = _goBtnReceipt;
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_WAIT_OPEN] = _goBtnReady;
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP] = _goBtnVS;
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH] = _goBtnMovie;
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_JOIN] = _goBtnMatching;
		_goButtonlst [(int)Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD] = _goBtnResult;
	
		_animation = util.GetComponent<Animation> (gameObject);
	}

	public void Initialize()
	{
		// The lookups run only once. Later calls skip them and only reset the state to NONE.
		if (_initialized == false)
		{
			//객체 처음 활성화
			transform.parent.gameObject.SetActive (true);
			
			InitComponent();
			_initialized = true;
		}
		SetTournamentState (Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE);
	}

	public void SetTournamentState(Define.TOURNAMENT_LOBBY_STATE state)
	{
		bool bActive = true;
		// bActive is fixed at true, so the control's visibility simply follows GameGlobal's
		// _isTournamentAnimation flag. The switch below can still hide it afterwards.
		this.gameObject.SetActive( GameGlobal.Instance()._isTournamentAnimation == bActive );

		_tournamentState = state;
		for (int i = 0; i < _goButtonlst.Length; i++) 
		{
			// States with no mapped button leave a null slot, so those slots are skipped.
			if( _goButtonlst[i] == null )
				continue;
			
			// Only the button at the state's index stays on. For example, TOURNAMENT_MATCH_MAP
			// turns on _goBtnVS and turns off every other mapped button.
			_goButtonlst [i].SetActive (i == (int)_tournamentState);
		}


		switch (_tournamentState) 
		{
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REGIST:

			// 같은 MCC인지 체크
			GodLib.MLog.Log ("User MCC : " + DradevoController.instance.GetMCC());
			// The control is hidden only when the tournament has a non-empty MCC that differs from
			// the user's MCC. An empty tournament MCC leaves it visible.
			if (!string.IsNullOrEmpty (Utility.ByteToString (GameGlobal.Instance ().tournamentInfo.info.mcc, -1))
				&& DradevoController.instance.GetMCC () != Utility.ByteToString (GameGlobal.Instance ().tournamentInfo.info.mcc, -1)) 
			{
				gameObject.SetActive (false);
			}						
			
			break;
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_WAIT_OPEN:
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_JOIN:
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH:
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP:
		case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD:
			// don't care
			break;

		// Any state not listed above hides the control. That includes NONE, which Initialize sets.
		default:
			gameObject.SetActive (false);
			break;
		}
	}

	public void SetTournamentTime(long time)
	{
		// NONE and CLOSE have no button mapped, so there is no label to update.
		if( _tournamentState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE || _tournamentState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_CLOSE )
			return;


		GameObject goButton = _goButtonlst[ (int)_tournamentState ];
		UILabel remainTime = util.GetComponent<UILabel>( goButton, "time_label", true);
		// A button without a "time_label" child is left unchanged.
		if( remainTime == null )
			return;
		remainTime.text = StringManager.Instance().TimeToStr(time, true);
	}

	public void ActiveAnimation()
	{
		// Stopping first lets a repeated call start the clip over from its beginning.
		_animation.Stop ();
		_animation.Play ("tournament_lobby_button");
	}
}
