/*
 * Shows one status button in the lobby for the current tournament state and can display a
 * countdown on it. Initialize must run first, because the button array it builds is indexed
 * directly by the state's integer value. SetTournamentState shows only the matching button and
 * decides whether the whole object is visible. SetTournamentTime then writes the remaining time
 * onto that button.
 */
using UnityEngine;

public class GUILeagueTournamentLobbyButton : MonoBehaviour
{
    bool _initialized = false;
    GameObject _goRoot = null;
    GameObject _goBtnReceipt = null;
    GameObject _goBtnVS = null;
    GameObject _goBtnMatching = null;
    GameObject _goBtnMovie = null;
    GameObject _goBtnResult = null;
    GameObject _goBtnReady = null;
    Animation _animation = null;
    /// <summary>
    /// Indexed by the integer value of TOURNAMENT_LOBBY_STATE. Slots 1 to 6 are filled, and slot 0
    /// stays null.
    /// </summary>
    GameObject[] _goButtonlst;

    /// <summary>
    /// Public so that other code can read the last state or remaining time set here.
    /// </summary>
    public Define.TOURNAMENT_LOBBY_STATE _tournamentState;
    public long _remainTime = 0;

    private void InitComponent()
    {
        _goButtonlst = new GameObject[7];
		_goRoot = util.Find(gameObject, "Root");
        _goBtnReceipt = util.Find(_goRoot, "Button_Receipt");
        _goBtnVS = util.Find(_goRoot, "Button_VS");
        _goBtnMatching = util.Find(_goRoot, "Button_Matching");
        _goBtnMovie = util.Find(_goRoot, "Button_Movie");
        _goBtnResult = util.Find(_goRoot, "Button_Result");
        _goBtnReady = util.Find(_goRoot, "Button_Ready");

        _goButtonlst[1] = _goBtnReceipt;
        _goButtonlst[2] = _goBtnReady;
        _goButtonlst[5] = _goBtnVS;
        _goButtonlst[4] = _goBtnMovie;
        _goButtonlst[3] = _goBtnMatching;
        _goButtonlst[6] = _goBtnResult;
        _animation = util.GetComponent<Animation>(gameObject);
    }

    public void Initialize()
    {
        if (_initialized == false)
        {
            // Activates the parent first so the child lookups in InitComponent run on an active
            // hierarchy.
            transform.parent.gameObject.SetActive(true);
            InitComponent();
            _initialized = true;
        }
        // Every call resets to TOURNAMENT_NONE, which reaches the default case and hides the
        // object.
        SetTournamentState(Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE);
    }

    public void SetTournamentState(Define.TOURNAMENT_LOBBY_STATE state)
    {
        bool isAnimationOn = (GameGlobal.Instance()._isLeagueTournamentAnimation == true);
        // The global animation flag sets the starting visibility, and the switch below can only
        // hide the object further.
        gameObject.SetActive(isAnimationOn);

        _tournamentState = state;
        for (int i = 0; i < _goButtonlst.Length; ++i)
        {
            // Null slots, including slot 0, are skipped, so a state with no button just hides all
            // of them.
            if (_goButtonlst[i] == null)
            {
                continue;
            }
            _goButtonlst[i].SetActive((int)_tournamentState == i);
        }

        switch (_tournamentState)
        {
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REGIST:
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_WAIT_OPEN:
                // Registration-phase buttons stay hidden for players whose grade is unset or at or
                // above the batch grade.
                if (GameGlobal.Instance().gameRecordInfo.ladder_grade >= (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH ||
                    GameGlobal.Instance().gameRecordInfo.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE)
                {
                    gameObject.SetActive(false);
                }
                break;
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_JOIN:
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH:
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP:
            case Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD:
                break;
            default:
                // Any state not listed above, such as NONE or CLOSE, hides the object.
                gameObject.SetActive(false);
                break;
        }
    }

    public void SetTournamentTime(long time)
    {
        if (_tournamentState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE ||
            _tournamentState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_CLOSE)
        {
            gameObject.SetActive(false);
            return;
        }

        // Relies on the state's integer value falling within the seven slots.
        GameObject go = _goButtonlst[(int)_tournamentState];
        UILabel lbl = util.GetComponent<UILabel>(go, "time_label", true);
        if (lbl == null)
        {
            return; // 해당 버튼은 시간을 표시해줄 필요가 없는 버튼임
        }
        // _remainTime is stored only for buttons that have a time label.
        _remainTime = time;
        lbl.text = StringManager.Instance().TimeToStr(time, true);
    }

    public void ActiveAnimation()
    {
        // Stops the clip first so that repeated calls restart it from the beginning.
        _animation.Stop();
        _animation.Play("tournament_lobby_button");
    }
}
