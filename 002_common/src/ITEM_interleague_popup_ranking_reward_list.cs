/*
 * Shows one reward tier: a rank-range label plus reward slots, one slot per existing child of the
 * grid. InitComponent runs once and wraps each grid child as a RewardItem. Initialize shows the
 * empty placeholder for a null list. Otherwise it formats the range from the first entry, toggles
 * the "now" marker, fills the slots and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class ITEM_interleague_popup_ranking_reward_list : MonoBehaviour
{
	bool _initComponent;
	public class RewardItem
	{
		public GameObject _go;
		public ITEM_alltype_icon _alltype;
		public UILabel _lblCount;
	}
	public class Comp
	{
		public GameObject _goReward;
		public GameObject _goEmpty;
		public GameObject _goMe;
		public UILabel _lblRank;
		public UIGrid _grid;
		public List<RewardItem> _lstRewardItem = new List<RewardItem>();		
	}
	Comp _c = new Comp();

	void InitComponent()
	{
		_c._goReward = util.Find( gameObject, "reward" );
		_c._goEmpty = util.Find( gameObject, "empty" );
		_c._goMe = util.Find( gameObject, "reward/now" );
		_c._lblRank = util.GetComponent<UILabel>( gameObject, "reward/lb_rank" );
		_c._grid = util.GetComponent<UIGrid>( gameObject, "reward/reward" );

		int count = _c._grid.transform.childCount;
		for( int i = 0; i < count; i++ )
		{
			RewardItem item = new RewardItem();
			item._go = _c._grid.GetChild( i ).gameObject;
			var pi = util.GetComponent<PrefabInstance>( item._go, "PI_ITEM" );
			pi.Initialize();
			item._alltype = util.GetOrAddComponent<ITEM_alltype_icon>( pi.Instance );			
			item._lblCount = util.GetComponent<UILabel>( item._go, "lb_count" );
			_c._lstRewardItem.Add( item );
		}
	}

	public void Initialize( List< INTERLEAGUE_RANK_REWARD_INFO > info, bool highlight = false )
	{
		if( !_initComponent )
		{
			InitComponent();
			_initComponent = true;
		}
		
		_c._goEmpty.SetActive( info == null );
		_c._goReward.SetActive( info != null );
		// A non-null list must hold at least one entry, because info[0] is read below.
		if( info == null ) return;

		string format = null;
		// The format key is chosen from the first entry. A maxRank of 0 or below gets one key.
		// Equal bounds (e.g. 5 to 5) get the single-rank key. A true range (e.g. 1 to 10) gets the
		// range key.
		if( info[ 0 ].maxRank <= 0 )
		{
			format = "s2409";
		}
		else if( info[ 0 ].minRank == info[ 0 ].maxRank )
		{
			format = "r_RankStringIndex2";
		}
		else
		{
			format = "r_RankStringIndex";
		}

		_c._lblRank.text = StringManager.Instance().GetSpecialString( format, info[ 0 ].minRank, info[ 0 ].maxRank );

		_c._goMe.SetActive( highlight );
		
		for( int i = 0; i < _c._lstRewardItem.Count; i++ )
		{
			var item = _c._lstRewardItem[ i ];
			// A slot shows only if the list reaches its index and the reward id is not negative.
			// With 3 slots and 5 entries, entries 4 and 5 are never shown.
			bool enable = info.Count > i && info[ i ].rewardItemInfo.reward_iteminfoID >= 0;
			item._go.SetActive( enable );

			if( enable )
			{
				item._lblCount.text = StringManager.Instance().GetCountStringFromItemType( ( Define.ITEM_TYPE )info[ i ].rewardItemInfo.reward_ItemType, info[ i ].rewardItemInfo.reward_iteminfo_value );
				item._alltype.Initialize( info[ i ].rewardItemInfo );
			}
		}

		_c._grid.Reposition();
	}
}
