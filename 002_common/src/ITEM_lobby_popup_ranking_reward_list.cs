/*
 * Shows one reward tier of the ranking reward list, either for the asset ranking or the ladder
 * ranking. Each of the two Initialize overloads looks up the child objects on its first call only.
 * It then hides all four panels and shows either the filled panel for its mode or the matching
 * empty panel when info is null. The asset path fills the rank range label, the effects and the
 * grade icon. The ladder path fills up to five reward slots and re-lays out the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class ITEM_lobby_popup_ranking_reward_list: MonoBehaviour {
	//종류	
	public enum TYPE {
		LADDER,
		LADDER_EMPTY,
		ASSET,
		ASSET_EMPTY,
	}

	//변수
	bool _initComponent = false;

	public class Comp {
		public UILabel						_lblLadderRank;//사다리 보상 순위 텍스트
		public UIGrid						_gridRewardLadder;
		/// <summary>
		/// The ladder panel has exactly five reward slots, reward0 to reward4, and all three arrays
		/// use that size.
		/// </summary>
		public GameObject[]					_goRewardLadder = new GameObject[5];
		public ITEM_alltype_icon[]			_rewardItemLaddder = new ITEM_alltype_icon[5];
		public UILabel[]					_lblLadderRewardCount = new UILabel[5];
		public GameObject					_goMyLadder;

		public GameObject					_goMyAsset;
		public UILabel						_lblAssetMyRank;
		public UILabel						_lblAssetRank;//자산 보상 순위 텍스트
		public UILabel						_lblAssetGrade;
		public GameObject					_goRewardAsset;
		public GameObject					_goRewardAssetEffectA;
		public GameObject					_goRewardAssetEffectB;
		public GameObject					_goAssetRankHigh;
		public GameObject					_goAssetRankNormal;

		/// <summary>
		/// Maps each TYPE to its root panel, so both overloads can hide every panel with one loop.
		/// </summary>
		public Dictionary<TYPE, GameObject>	_dicGo = new Dictionary<TYPE, GameObject>();
	}
	
	Comp _c = new Comp();
	
	void InitComponent() {
		_c._dicGo[TYPE.LADDER] = util.Find(gameObject, "genius");
		_c._dicGo[TYPE.LADDER_EMPTY] = util.Find(gameObject, "empty_genius");
		_c._dicGo[TYPE.ASSET] = util.Find(gameObject, "best_joy");
		_c._dicGo[TYPE.ASSET_EMPTY] = util.Find(gameObject, "empty_joy");
		
		_c._lblLadderRank		= util.GetComponent<UILabel>(_c._dicGo[TYPE.LADDER], "lb_rank");
		_c._gridRewardLadder	= util.GetComponent<UIGrid>(_c._dicGo[TYPE.LADDER], "reward");

		// Each slot's PrefabInstance is initialized here before its ITEM_alltype_icon is fetched
		// from tPI.Instance.
		for(int i = 0; i < 5; ++i) {
			_c._goRewardLadder[i] = util.Find(_c._dicGo[TYPE.LADDER], string.Format("reward/reward{0}", i));
			PrefabInstance	tPI							= util.GetComponent<PrefabInstance>(_c._goRewardLadder[i], "PI_ITEM");
			tPI.Initialize();

			_c._rewardItemLaddder[i] = util.GetOrAddComponent<ITEM_alltype_icon>(tPI.Instance);
			_c._lblLadderRewardCount[i] = util.GetComponent<UILabel>(_c._goRewardLadder[i], "lb_count");
		}
		
		_c._goMyLadder			= util.Find(_c._dicGo[TYPE.LADDER], "now");

		_c._goMyAsset			= util.Find(_c._dicGo[TYPE.ASSET], "now");
		_c._lblAssetRank		= util.GetComponent<UILabel>(_c._dicGo[TYPE.ASSET], "rank/lb_rank");
		_c._goRewardAsset		= util.Find(_c._dicGo[TYPE.ASSET], "reward");
		_c._goRewardAssetEffectA= util.Find(_c._dicGo[TYPE.ASSET], "reward/effect_a");
		_c._goRewardAssetEffectB= util.Find(_c._dicGo[TYPE.ASSET], "reward/effect_b");
		_c._goAssetRankHigh		= util.Find(_c._dicGo[TYPE.ASSET], "rank/rankHigh");
		_c._goAssetRankNormal	= util.Find(_c._dicGo[TYPE.ASSET], "rank/rankNormal");
	}

	/// <summary>
	/// Asset tier. A null info shows the empty panel, filled with the player's play count and the
	/// asset grand count.
	/// </summary>
	public void Initialize(RANK_REWARD_ASSET_INFO info, bool isMyInfo = false) {// 보상형
		if(!_initComponent) {
			InitComponent();
			_initComponent = true;
			util.SetEmpty(_c);
		}

		// All panels are hidden first, so a reused row never keeps the panel from its other mode.
		foreach (var item in _c._dicGo) {
			item.Value.SetActive(false);
		}

		_c._dicGo[TYPE.ASSET_EMPTY].SetActive(info == null);
		_c._dicGo[TYPE.ASSET].SetActive(info != null);

		// The ladder marker sits inside the ladder panel, which stays hidden here. Only _goMyAsset
		// has a visible effect.
		_c._goMyLadder.SetActive(isMyInfo);
		_c._goMyAsset.SetActive(isMyInfo);

		if (info == null) {
			long grandCount = DataManager.instance._rankInfo.asset_grandcount;
			int playCount = GameGlobal.Instance().gameRecordInfo.playCount;
			util.GetComponent<MojitoLocalize>(_c._dicGo[TYPE.ASSET_EMPTY], "label").Set(playCount, grandCount);
		}
		else {
			string tStr = "r_RankStringIndex"; //등수 표시
			_c._lblAssetRank.text = StringManager.Instance().GetSpecialString(tStr, info.rank_min, info.rank_max);
			_c._goRewardAsset.SetActive(false);

			// When rank_id is -1 the rank range label is set and the reward block hidden. The
			// effects, rank frames and grade icon keep whatever state an earlier call left.
			if(info.rank_id == -1) { //보상이 없을 경우 리턴
				return;
			}

			// view_effect 1 shows effect_a, 2 shows effect_b, and another positive value shows the
			// reward block with neither effect.
			_c._goRewardAsset.SetActive(info.view_effect > 0);//이펙트 표시는 0보다 클때
			_c._goRewardAssetEffectA.SetActive(info.view_effect == 1);
			_c._goRewardAssetEffectB.SetActive(info.view_effect == 2);
			_c._goAssetRankHigh.SetActive(info.rank_id == 1);
			_c._goAssetRankNormal.SetActive(info.rank_id != 1);

			UITexture tGradeTexture = util.GetComponent<UITexture>(_c._dicGo[TYPE.ASSET], "grade/ico_rank");
			UILabel tRank1 = util.GetComponent<UILabel>(_c._dicGo[TYPE.ASSET], "grade/RankFirst");
			UILabel tRank = util.GetComponent<UILabel>(_c._dicGo[TYPE.ASSET], "grade/Rank");

			tRank1.gameObject.SetActive(false);
			tRank.gameObject.SetActive(isMyInfo);

			if(isMyInfo) {
				// The player's own rank comes from this week's asset ranking data, not from info.
				tRank.text = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank.ToString();
			}

			// The grade icon uses the tier's rank_min with a point value of 0.
			util.SetRankIco(tGradeTexture, info.rank_min, 0, true);
		}
	}
	
	/// <summary>
	/// Ladder tier. A null info shows the empty ladder panel and returns before any label or slot
	/// is touched.
	/// </summary>
	public void Initialize(RANK_REWARD_INFO_LADDER_GROUP info, bool isMyInfo = false) {// 사다리
		if(!_initComponent) {
			InitComponent();
			_initComponent = true;
			util.SetEmpty(_c);
		}

		foreach (var item in _c._dicGo) {
			item.Value.SetActive(false);
		}

		_c._dicGo[TYPE.LADDER_EMPTY].SetActive(info == null);
		_c._dicGo[TYPE.LADDER].SetActive(info != null);

		_c._goMyLadder.SetActive(isMyInfo);

		if(info == null) {
			return;
		}

		// A one-rank tier such as 3 to 3 uses r_RankStringIndex2. A range such as 4 to 10 uses
		// r_RankStringIndex.
		_c._lblLadderRank.text = StringManager.Instance().GetSpecialString(info.rankMin == info.rankMax ? "r_RankStringIndex2" : "r_RankStringIndex", info.rankMin, info.rankMax);
		
		for(int i = 0; i < 5; ++i) {
			// Needs at least five entries in rewardItemInfo. A slot is shown only when its
			// reward_iteminfoID is 0 or more.
			bool isActive = info.rewardItemInfo[i].reward_iteminfoID >= 0;
			_c._goRewardLadder[i].SetActive(isActive);
			
			if(isActive) {
				_c._lblLadderRewardCount[i].text	= StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo[i].reward_ItemType, info.rewardItemInfo[i].reward_iteminfo_value);
				_c._rewardItemLaddder[i].Initialize(info.rewardItemInfo[i]);
			}
		}
		
		// Re-lays out the grid after slots are toggled, so the visible rewards sit together
		// without gaps.
		_c._gridRewardLadder.Reposition();
	}
}
