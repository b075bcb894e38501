/*
 * Shows one row of a ranking list for a single user, in either ladder or asset mode. Initialize
 * looks up the row's child objects, stores the mode, then calls SetInfo for name, portrait, score
 * and mode icon, and SetGradeInfo for the grade block, rank text and the "me" marker. Both steps
 * read the stored mode, so it must be set before they run.
 */
using UnityEngine;

public class ITEM_lobby_popup_ranking_list: UIRootEx {	
	public enum TYPE {
		LADDER,
		ASSET,
	}
	
	/// <summary>
	/// Chosen by Initialize. It picks the point icon, the score format and which grade block is
	/// shown.
	/// </summary>
	TYPE		_type			= TYPE.LADDER;//사다리 or 자산 
	UserInfo	_userInfo;	
	/// <summary>
	/// When true, the "my ranking" marker stays hidden even on the player's own row.
	/// </summary>
	bool		_ignoreMyIcon	= false;

	class Comp
	{	
		public ITEM_UserPic _itemUserPic;
		
		public GameObject _goIcoLp;
		public GameObject _goIcoJoy;
		
		public UILabel _lblGuildName;
		public UILabel _lblNick;
		public UILabel _lblPoint;
		public GameObject _goNoScore;
		
		public GameObject _goGradeLadder;//사다리 계급 정보 담고 있는 오브젝트(편의상 grade_best 사용)
		public GameObject _goGradeAsset;//자산 계급 정보 담고 있는 오브젝트(편의상 grade_joy 사용)

		public GameObject _goMe;
	}
	
	Comp _c = new Comp();

	void InitComponent() {
		PrefabInstance			pi;		
		
		pi = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_c._itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		_c._itemUserPic.Initialize();
		
		_c._goIcoLp				= util.Find(gameObject, "ico_lp");
		_c._goIcoJoy 			= util.Find(gameObject, "ico_joy");
		
		_c._lblGuildName 		= util.GetComponent<UILabel>(gameObject, "lb_guild");
		_c._lblNick 			= util.GetComponent<UILabel>(gameObject, "lb_name");
		_c._lblPoint 			= util.GetComponent<UILabel>(gameObject, "lb_score");
		_c._goNoScore			= util.Find(gameObject, "lb_noscore");

		_c._goGradeLadder		= util.Find(gameObject, "grade/grade_best");
		_c._goGradeAsset		= util.Find(gameObject, "grade/grade_joy");

		// This lookup passes an extra true, and SetGradeInfo null-checks the result, so rows
		// without a my_ranking child still work.
		_c._goMe				= util.Find(gameObject, "my_ranking", true);
	}

	/// <summary>
	/// Child objects are looked up again on every call, so a pooled row can be re-initialized.
	/// </summary>
	public void Initialize(UserInfo info, TYPE type, bool ignoreMyIcon = false) {
		InitComponent();
		
		_userInfo = info;
		util.Unused(_userInfo);
		_type = type;

		_ignoreMyIcon = ignoreMyIcon;

		SetInfo(info);

		SetGradeInfo(info);
	}
	
	void SetInfo(UserInfo info) {
		// Only rows of other users switch their labels to Arial. The owner's own row keeps its
		// label font.
		if(info.userkey != GameGlobal.Instance().OwnerInfo.accountSeq) {
			_c._lblGuildName.UseArial	= true;
			_c._lblNick.UseArial		= true;
		}
		
		// The guild label is shown only when guildseq is positive.
		_c._lblGuildName.gameObject.SetActive(info.guildseq > 0L);
		_c._lblGuildName.text	= info.guildname;
		_c._lblNick.text 		= info.nickname;

		_c._itemUserPic.Refresh(info.userkey, info.mcc);

		if(_type == TYPE.ASSET) {
			_c._goIcoJoy.SetActive(true);
			_c._goIcoLp.SetActive(false);
		}
		else {
			_c._goIcoJoy.SetActive(false);
			_c._goIcoLp.SetActive(true);
		}

		// In ladder mode -1 means no score: rankpoint -1 shows lb_noscore, while 0 still shows
		// "0". In asset mode any value of 0 or less shows lb_noscore.
		if(_type == TYPE.LADDER) {
			_c._lblPoint.text = info.rankpoint.ToString("N0", ResourceManager.GetCultureInfo());
			_c._lblPoint.gameObject.SetActive(info.rankpoint != -1L);
			_c._goNoScore.SetActive(info.rankpoint == -1L);
		}
		else {
			_c._lblPoint.text = StringManager.Instance().GetStringFromMoney(info.rankpoint, true);
			_c._goNoScore.SetActive(info.rankpoint <= 0L);
			_c._lblPoint.gameObject.SetActive(info.rankpoint > 0L);
		}
		
		// A negative _userkey32 turns off the portrait frame collider, so that portrait cannot be
		// tapped.
		if(info._userkey32 < 0) {
			util.GetComponent<BoxCollider>(_c._itemUserPic.gameObject, "frame").enabled = false;
		}
		else {
			util.GetComponent<BoxCollider>(_c._itemUserPic.gameObject, "frame").enabled = true;
		}
	}

	void SetGradeInfo(UserInfo info) {	
		bool tFlag = _type == TYPE.ASSET;

		_c._goGradeLadder.SetActive(!tFlag);
		_c._goGradeAsset.SetActive(tFlag);

		if(_c._goMe != null) {
			// This compares userkey with GameGlobal._account_Seq, while SetInfo uses
			// OwnerInfo.accountSeq.
			_c._goMe.SetActive(!_ignoreMyIcon && info.userkey == GameGlobal.Instance()._account_Seq);
		}

		// Despite its name, the flag is true only for ranks 1, 2 and 3.
		bool isTopTen = (info.rank == 1 || info.rank == 2 || info.rank == 3);

		if(tFlag) {
			UITexture tGradeTexture = util.GetComponent<UITexture>(_c._goGradeAsset, "ico_rank");
			UILabel tRank1 = util.GetComponent<UILabel>(_c._goGradeAsset, "RankFirst");
			UILabel tRank = util.GetComponent<UILabel>(_c._goGradeAsset, "Rank");

			// RankFirst is shown only for rank 1, and Rank for any rank except -1. Both get the
			// same text.
			tRank1.gameObject.SetActive(info.rank == 1);
			tRank.gameObject.SetActive(info.rank != -1);

			tRank.text = info.rank.ToString();
			tRank1.text = info.rank.ToString();
			
			util.SetRankIco(tGradeTexture, info.rank, info.rankpoint, tFlag);
		}
		else {
			UITexture tGradeTexture = util.GetComponent<UITexture>(_c._goGradeLadder, "ico_rank");
			UILabel tRank1 = util.GetComponent<UILabel>(_c._goGradeLadder, "lb_rank");

			// Rank 2 shows the icon and hides the number. Rank 5 shows the label "5". Rank -1
			// shows neither.
			tGradeTexture.gameObject.SetActive(isTopTen);
			tRank1.gameObject.SetActive(!isTopTen && info.rank != -1);

			util.SetRankIco(tGradeTexture, info.rank, info.rankpoint, tFlag);

			tRank1.text = info.rank.ToString();
		}
	}
}
