/*
 * Shows another guild's name and its member list. OnInitialized reads the GuildInfo from the popup
 * argument, shows the name, and requests the member list from the server. The response sorts the
 * members, updates their pictures in FriendManager, stores each member in GuildManager's shared
 * cache, and then builds the grid rows. Clicking a member's picture swaps this popup for that
 * member's user info.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveVik;
using ObveVik.Packet;

public class POPUP_guild_popup_user_info : POPUP_Base
{
    /// <summary>
    /// Initialize is called through the _c field, so the struct stored in the field is the one that
    /// gets its references filled.
    /// </summary>
    public struct Comp
    {
        public UIGrid _grid;
        public UIScrollView _scrollView;
        public UILabel _lblGuildName;

        public void Initialize(GameObject go)
        {
            _scrollView = util.GetComponent<UIScrollView>(go, "member_point/ScrollView");
            _grid = util.GetComponent<UIGrid>(go, "member_point/ScrollView/Grid");
            _lblGuildName = util.GetComponent<UILabel>(go, "title/Label");
        }
    }
	Comp _c = new Comp();

	GuildInfo _guildInfo;
	List<GuildUserInfo> _lstGuildUserInfo = new List<GuildUserInfo>();

	private void InitComponent()
	{
		_c.Initialize(gameObject);
        
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f);

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;

	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// The popup argument must be a GuildInfo, because guild_seq is read from it for the
		// request. SetInfo itself tolerates null and shows an empty name.
		_guildInfo = _PopupInfo.arg as GuildInfo;
		SetInfo();

		// 길드원 목록 받아오기
		WebNetworkMgr.instance.SendGuildUserInfoList(OnFinishSendGuildUserInfoList, _guildInfo.guild_seq, true);
	}

	private void OnFinishSendGuildUserInfoList(PacketWrapper pw)
	{
		// The response can arrive after the popup has gone away. In that case, and on a failed
		// request, nothing is updated.
		if(util.Disconnected(this))
			return;

		if(!pw._Success)
			return;

		PacketReceiveGuildUserInfoList packetData = (pw._ReceivePacket as PacketReceiveGuildUserInfoList);
		_lstGuildUserInfo = new List<GuildUserInfo>(packetData.lstItem);

		// Members counted in another guild's weekly ranking go last. After that, members are
		// ordered by descending week_rankpoint, and ties are broken by ascending seq. For example,
		// points 500 and 300 with neither ranked elsewhere put 500 first.
		_lstGuildUserInfo.Sort(delegate(GuildUserInfo lhs, GuildUserInfo rhs)
		{
			bool lhs_join_othergule = lhs.IsJoinThisWeekRankOtherGuild();
			bool rhs_join_othergule = rhs.IsJoinThisWeekRankOtherGuild();

			// 다른 길드에서 합류중인 길원은 아래에 표시
			if(lhs_join_othergule != rhs_join_othergule)
			{
				int nRetNotJoinGuild = rhs_join_othergule == true ? 1 : -1;
				return nRetNotJoinGuild;
			}

			int nRetRankPoint = -lhs.week_rankpoint.CompareTo(rhs.week_rankpoint);
			if(nRetRankPoint != 0)
				return nRetRankPoint;
			return lhs.seq.CompareTo(rhs.seq);
		});

		foreach(var user in _lstGuildUserInfo)
		{
			FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(user));
		}

		for(int i = 0; i < _lstGuildUserInfo.Count; i++)
		{
			// Assigning through the indexer overwrites any cached entry with the same account_seq
			// instead of failing on a duplicate key.
			GuildManager.instance._dicCachedGuildUserInfo[_lstGuildUserInfo[i].account_seq] = _lstGuildUserInfo[i];
		}

		SetInfo();
		SetGrid();
	}

	private void SetInfo()
	{
		if(_guildInfo == null)
		{
			_c._lblGuildName.text = string.Empty;
			return;
		}

		_c._lblGuildName.text = _guildInfo.guildname;
	}

	private void SetGrid()
	{
		GameObject gridItem = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MEMBER_SHORT_LIST") as GameObject;
		for(int i = 0; i < _lstGuildUserInfo.Count; i++)
		{
			// Adds one row per member in sorted order. Each row gets this popup so that it can
			// call OnClickItemUserPic.
			var item = ResourceManager.Instantiate(gridItem, _c._grid.transform, _c._grid.gameObject.layer);
			ITEM_guild_member_short_list itemScript = item.AddComponent<ITEM_guild_member_short_list>();
			itemScript.Initialize(this);
			itemScript.Refresh(_lstGuildUserInfo[i]);
		}

		_c._grid.Reposition();
		_c._scrollView.ResetPosition();
	}

	public void OnClickItemUserPic(long seq)
	{
		PopupInfo newPopupInfo = new PopupInfo();
		newPopupInfo.popupType = PopupManager.POPUPTYPE.USER_INFO;
		newPopupInfo.arg = seq;
		// Closes this popup and opens the user info popup for the clicked member's seq in one
		// step.
		PopupManager.CloseAndShowPopupEx(_PopupInfo, gameObject, newPopupInfo);
	}

	//-------------------------------------------------------
	// OnButton
	//-------------------------------------------------------
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
