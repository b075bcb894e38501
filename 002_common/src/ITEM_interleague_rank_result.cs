/*
 * Fills one row of a user ranking from an interleague_user_ranking: nickname, guild name, picture,
 * win-count score and rank badge. Child objects are looked up on the first Initialize call only.
 * SetInfo then shows or hides parts depending on whether a user was given, so a null user yields
 * an empty placeholder row.
 */
using UnityEngine;


using common.dto;

public class ITEM_interleague_rank_result : MonoBehaviour
{
	private interleague_nation_ranking _nationInfo;
	private interleague_user_ranking _userInfo;

	public bool _ignoreMyIcon;

	private class Comp
	{
		public GameObject _goMoreEffort;
		public ITEM_UserPic _itemUserPic;

		public UILabel _lblGuildName;
		public UILabel _lblNick;
		public UILabel _lblScore;

		public GameObject _goNoscore;

		public GameObject _goRank;
	}
	private Comp _c = new Comp();

	private bool _initComponent = false;

	private void InitComponent()
	{
		GameObject go = gameObject;

		PrefabInstance pi = util.GetComponent<PrefabInstance>(go, "PI_IMG");
		pi.Initialize();
		_c._itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		_c._itemUserPic.Initialize();

		_c._goMoreEffort = util.Find(go, "MORE_EFFORT");

		_c._lblNick = util.GetComponent<UILabel>(go, "lb_name");
		_c._lblGuildName = util.GetComponent<UILabel>(go, "lb_guild");
		_c._lblScore = util.GetComponent<UILabel>(go, "lb_score");
		_c._goNoscore = util.Find(go, "lb_noscore");

		_c._goRank = util.Find(go, "grade/grade_best");
	}
	public void Initialize(interleague_user_ranking userInfo)
	{
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		_userInfo = userInfo;

		// UI Component Set
		SetInfo();
	}
	private void SetInfo()
	{
		// MORE_EFFORT may be absent from the prefab; when present it is shown only for an empty
		// row.
		if (_c._goMoreEffort != null)
			_c._goMoreEffort.SetActive(_userInfo == null);

		_c._lblGuildName.gameObject.SetActive(_userInfo != null);
		_c._lblNick.gameObject.SetActive(_userInfo != null);
		_c._itemUserPic.gameObject.SetActive(_userInfo != null);
		if (_userInfo != null)
		{
			// The guild label stays hidden when guildseq is zero or below, overriding the
			// visibility set just above.
			_c._lblGuildName.gameObject.SetActive(_userInfo.guildseq > 0);
			_c._lblGuildName.text = _userInfo.guildname;
			_c._lblNick.text = _userInfo.nickname;
			_c._itemUserPic.Refresh(_userInfo.userkey, _userInfo.mcc);
		}

		// Score and rank are read only when a user is given.
		if (_userInfo != null)
		{
			// With a null user, the score label and the rank badge keep whatever an earlier
			// Initialize call put there.
			_c._lblScore.text = StringManager.Instance().GetSpecialString("Tournament_39", _userInfo.total_win);
			util.SetRank(_c._goRank, _userInfo.rank);
		}
	}
}
