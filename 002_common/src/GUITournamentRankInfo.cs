/*
 * Fills a tournament trophy panel from a user record. Initialize must run first: it caches a label
 * and on/off icons for four trophy slots and, only in popup mode, eight league grade children and
 * a stage label. Show writes the four trophy counts through SetTrophy. In popup mode it also
 * requests the user's league tournament info, and the reply callback marks one grade child and
 * writes the stage text.
 */
using UnityEngine;
using ObveVik;
using ObveVik.Packet;
using System;

public class GUITournamentRankInfo : MonoBehaviour
{
	/// <summary>
	/// Slots 0 to 3 hold the counts for 1st, 2nd, 4th and 8th place, matching the
	/// icon_trophy1/2/4/8 children.
	/// </summary>
	private const int TROPHY_COUNT = 4;

	UILabel[] _label = new UILabel[TROPHY_COUNT];
	GameObject[] _goTrophyOn = new GameObject[TROPHY_COUNT];
	GameObject[] _goTrophyOff = new GameObject[TROPHY_COUNT];

	GameObject[] _leagueTournamentGrade;
	UILabel _leagueTournamentStage;

	bool _isPopup = false;

	public void Initialize(bool isPopup)
	{
		_isPopup = isPopup;

		_label[0] = util.GetComponent<UILabel>(gameObject, "tournament/icon_trophy1/Label");
		_label[1] = util.GetComponent<UILabel>(gameObject, "tournament/icon_trophy2/Label");
		_label[2] = util.GetComponent<UILabel>(gameObject, "tournament/icon_trophy4/Label");
		_label[3] = util.GetComponent<UILabel>(gameObject, "tournament/icon_trophy8/Label");

		_goTrophyOn[0] = util.Find(gameObject, "tournament/icon_trophy1/icon_trophy1_on");
		_goTrophyOn[1] = util.Find(gameObject, "tournament/icon_trophy2/icon_trophy2_on");
		_goTrophyOn[2] = util.Find(gameObject, "tournament/icon_trophy4/icon_trophy4_on");
		_goTrophyOn[3] = util.Find(gameObject, "tournament/icon_trophy8/icon_trophy8_on");

		_goTrophyOff[0] = util.Find(gameObject, "tournament/icon_trophy1/icon_trophy1_off");
		_goTrophyOff[1] = util.Find(gameObject, "tournament/icon_trophy2/icon_trophy2_off");
		_goTrophyOff[2] = util.Find(gameObject, "tournament/icon_trophy4/icon_trophy4_off");
		_goTrophyOff[3] = util.Find(gameObject, "tournament/icon_trophy8/icon_trophy8_off");

		if(_isPopup)
		{
			// Only popup mode creates this array and the stage label, so only popup mode may reach
			// the league callback.
			_leagueTournamentGrade = new GameObject[8];
			for(int i=0; i<8; ++i)
				_leagueTournamentGrade[i] = util.Find(gameObject, "league_tournament/grade").transform.GetChild(i).gameObject;

			_leagueTournamentStage = util.GetComponent<UILabel>(gameObject, "league_tournament/lb_score");
		}
	}

	public void Show(USER_INFO info)
	{
		SetTrophy (0, info.tournament1stCount);
		SetTrophy (1, info.tournament2ndCount);
		SetTrophy (2, info.tournament4thCount);
		SetTrophy (3, info.tournament8thCount);

		if(_isPopup)
		{
			Action<PacketWrapper> callback = OnFinishSendGetleaguetournamentinfo;
			WebNetworkMgr.instance.SendGetUserLeagueTournamentInfo(callback, info.accountSeq);
		}
	}

	void OnFinishSendGetleaguetournamentinfo(PacketWrapper packetWrapper)
	{
		if(packetWrapper._Success)
		{
			ReceiveGetUserLeagueTournamentInfo packet = packetWrapper._ReceivePacket as ReceiveGetUserLeagueTournamentInfo;
			// When both values are negative the user has no league entry, so the grade children
			// keep their previous state and only a dash is shown.
			if(packet.rankLadderGrade < 0 && packet.stage < 0)
			{
				_leagueTournamentStage.text = "-";
			}else{
				for(int i=7; i>=0; --i)
				{
					// Child index is 8 minus the grade; for example, grade 3 lights child 5 and
					// hides the other seven, and a grade outside 1..8 hides all eight.
					if(i == (8-packet.rankLadderGrade))
						_leagueTournamentGrade[i].SetActive(true);
					else
						_leagueTournamentGrade[i].SetActive(false);
				}

				// Stages 0 and 1 use fixed strings; a higher stage passes 2 to that power, so
				// stage 3 formats with 8.
				if(packet.stage == 0)
					_leagueTournamentStage.text = StringManager.Instance().GetString("league_tournament_round_format_4");
				else if(packet.stage == 1)
					_leagueTournamentStage.text = StringManager.Instance().GetString("league_tournament_round_format_5");
				else
					_leagueTournamentStage.text = StringManager.Instance().Format("league_tournament_round_format_6", Math.Pow(2, packet.stage));
			}
		}
	}

	public void SetTrophy(int index, int winCount)
	{
		// A count above zero shows the "on" icon, and zero or less shows the "off" icon; the label
		// shows the raw count either way.
		_goTrophyOn[index].SetActive(0 < winCount);
		_goTrophyOff[index].SetActive(0 >= winCount);
		_label[index].text = winCount.ToString();
	}
}
