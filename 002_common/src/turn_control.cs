/*
 * Tracks whose turn it is and switches each player's HUD turn markers. ChangeTurn records the
 * previous and current user IDs. OnGetTurn and OnLostTurn receive an ingame_main.Player passed as
 * object and show or hide that player's "UserInfo_line" and "hud_active" objects; OnGetTurn also
 * counts down the prison check and may show a jailbreak alert. Init must run first, because every
 * handler reads _main. All of these handlers return null.
 */
using UnityEngine;

public class turn_control : MonoBehaviour
{
	ingame_main _main = null;

	/// <summary>
	/// Both IDs start at -1 until the first ChangeTurn call.
	/// </summary>
	long _prevTurnUserId = -1;
	long _currentTurnUserId = -1;

    public long CurrentTurnUserId()
    {
        return _currentTurnUserId;
    }

	public void ChangeTurn(long from, long to)
	{
		util.Unused(_prevTurnUserId);
		_prevTurnUserId = from;
		_currentTurnUserId = to;
	}

	public void Init(ingame_main main)
	{
		_main = main;
	}

	public util.Synchronizer OnLostTurn(object obj)
	{
		// The cast throws if obj is not an ingame_main.Player, so callers must pass that type.
		ingame_main.Player player = (ingame_main.Player)obj;

		GameObject goHud = _main.GetPlayInfo(player.AccountId()).HUD;
		var hud_line = util.FindChildRecursive(goHud.transform, "UserInfo_line").gameObject;
		var actvie = util.FindChildRecursive(goHud.transform, "hud_active").gameObject;
		hud_line.SetActive(false);
		actvie.SetActive(false);

		// Clears the acquiring and betting alerts so they don't stay on after the player's turn
		// ends.
		_main.GetCharAlert(player.AccountId()).Off("INGAME_STATUS_ALERT_ACQUIRING");
		_main.GetCharAlert(player.AccountId()).Off("INGAME_STATUS_ALERT_BETTING");

		return null;
	}

	public util.Synchronizer OnGetTurn(object obj)
	{
		ingame_main.Player player = (ingame_main.Player)obj;

		GameObject goHud = _main.GetPlayInfo(player.AccountId()).HUD;
		var hud_line = util.FindChildRecursive(goHud.transform, "UserInfo_line").gameObject;
		var actvie = util.FindChildRecursive(goHud.transform, "hud_active").gameObject;
		hud_line.SetActive(true);
		actvie.SetActive(true);

		// The counter drops by one only while PrisonRemainedCount is above zero. The alert shows
		// in observer mode or when the player is not the local player, so the local player never
		// sees their own attempt.
		if (player.PrisonRemainedCount() > 0)
		{
			player.PrisonCheckCount--;

			if (GameGlobal.Instance().isObserverMode || (_main.CurrentMyPlayerID != player.AccountId()))
			{
                _main.GetCharAlert(player.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_TRY");
			}
		}

		return null;
	}

	/// <summary>
	/// Runs when the local owner's turn ends: it processes active skill cards and hides the skill
	/// turn effect on the dice control.
	/// </summary>
	public util.Synchronizer OnOwnerLostTurn(object obj)
	{
		_main.SkillHud.ProcessSkillCardActive();
		_main._diceControl.EffSkillTurn.SetActive(false);
		return null;
	}
}
