/*
 * Runs the lobby button for the inter-league mode. Initialize binds the child widgets and the
 * click handler once, then hides the button. Refresh shows the button only while a league is
 * running and the player has joined it. It fills in the nation rank, the player's grade and the
 * win count, then starts Co_MyInfo. For a known player, that coroutine plays the lobby message
 * animation once each time InterleagueManager sets _showLobbyUserInfo. Clicking opens the
 * inter-league scene only when the league info id is positive.
 */
using UnityEngine;
using System.Collections;

public class GUIInterLeagueLobbyButton : MonoBehaviour
{
	bool _initComponent;

	class Comp
	{
		public UILabel	_lblMyNationRank;
		public GameObject	_goMyRankRoot;
		public GameObject	_goMyRank;
		public MojitoLocalize _mllMyWin;
		public GameObject	_goEff;
		public GameObject	_goNew;
	}
	Comp _c = new Comp();

	void InitComponent()
	{
		_c._lblMyNationRank = util.GetComponent<UILabel>(gameObject, "btn_inventory/lb_ranking");
		_c._goMyRankRoot = util.Find(gameObject, "info_ranking");
		_c._goMyRank = util.Find(gameObject, "info_ranking/grade_best");
		_c._mllMyWin = util.GetComponent<MojitoLocalize>(gameObject, "info_ranking/lb_score");
		_c._goEff = util.Find(gameObject, "info_ranking/eff_interleague_button_active");
		_c._goNew = util.Find( gameObject, "btn_inventory/new" );

		UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
	}

	public void Initialize()
	{
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		gameObject.SetActive(false);

		util.SetEmpty(_c);
	}

	public void Refresh()
	{
		var im = InterleagueManager.instance;

		if (!im.IsOnLeague() || !im.IsPlayerJoinedLeague())
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		_c._goNew.SetActive( util.CanShowInterleagueResult() );

		int rank = im.GetNationRank(im._info.id, im.GetNation());
		// A rank of zero or below leaves the label blank instead of showing 0.
		_c._lblMyNationRank.text = (rank > 0)? rank.ToString() : string.Empty;

		var user = im.GetMyInfo(im._info.id, im.GetNation());
		if (user != null)
		{
			util.SetRank(_c._goMyRank, user.rank);
		}
		// Without user data the win count falls back to 0.
		if (im._userData != null)
		{
			_c._mllMyWin.Set(im._userData.win);
		}
		else
		{
			_c._mllMyWin.Set(0);
		}

		StartCoroutine(Co_MyInfo(user));
	}

	IEnumerator Co_MyInfo(common.dto.interleague_user_ranking myInfo)
	{
		var im = InterleagueManager.instance;

		if (myInfo != null)
		{
			if (im._showLobbyUserInfo)
			{
				// The flag is cleared before the animation, so later refreshes skip the message
				// until the manager sets the flag again.
				im._showLobbyUserInfo = false;

				_c._goEff.SetActive(im._isLastGameWin);

				var ani = util.GetComponent<Animation>(gameObject);
				yield return util.WaitAnimation(ani, "interleahue_lobby_button_msg_01");
			}
		}
		else
		{
			// With no ranking entry for the player, the whole rank block is hidden.
			_c._goMyRankRoot.SetActive(false);
		}

		yield break;
	}

	#region Event

	void OnButton_btn_click(GameObject go)
	{
		var im = InterleagueManager.instance;

		if (!im.IsPlayerJoinedLeague()) return;

		if (im._info.id > 0)
		{
			util.ShowInterleagueResult();

			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_INTERLEAGUE);
		}
		else
		{
			PopupManager.ShowToastID("error_interleague_notyet");
		}
	}

	#endregion
}
