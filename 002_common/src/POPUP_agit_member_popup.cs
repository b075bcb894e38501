/*
 * Shows the guild member list in a reusable grid. On initialization it binds the grid and the
 * title, writes the current and maximum member counts into the title, copies and sorts the guild
 * manager's member list, removes mercenary-grade entries and sizes the grid to what is left. The
 * grid then calls back for each visible row with an index into that filtered copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_agit_member_popup : POPUP_Base
{
	UIGridReuse _gridReuse;
	MojitoLocalize _mllTitle;

	List<GuildUserInfo> _lstGuildUserInfo;

	void InitComponent()
	{
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "pivot/ScrollView/Grid"));
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_MEMBER_LIST") as GameObject;
		_gridReuse.Initialize(OnGridItemActive, true);

		_mllTitle = util.GetComponent<MojitoLocalize>(gameObject, "pivot/title_area/Label");

		_cbClickBackBoard = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		GuildInfo _ownerGuildInfo = GuildManager.instance._ownerGuildInfo;
		_mllTitle.Set(_ownerGuildInfo.user_count_cur, _ownerGuildInfo.user_count_max);

		// Copying keeps the sort and the removals from changing the manager's own list.
		_lstGuildUserInfo = new List<GuildUserInfo>(GuildManager.instance._lstGuildUserInfo);
		_lstGuildUserInfo.Sort(delegate (GuildUserInfo lhs, GuildUserInfo rhs)
		{
			//접속중인 유저가 먼저
			int compare = util.BoolCompare(lhs, rhs, x => x.IsOn());
			if (compare != 0)
				return compare;

			// 최종 접속 시간이 최근인 유저가 먼저
			int rawCompare = lhs.logout_time.CompareTo(rhs.logout_time);
			// Negated so larger logout_time values come first, e.g. 200 sorts before 100.
			if (rawCompare != 0)
				return -rawCompare;

			return 0;
		});
		// The index advances only when nothing is removed, because Remove shifts the next entry
		// into slot i.
		for (int i = 0; i < _lstGuildUserInfo.Count;)
		{
			if (_lstGuildUserInfo[i].grade == Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY)
			{
				_lstGuildUserInfo.Remove(_lstGuildUserInfo[i]);
				continue;
			}
			i++;
		}

		_gridReuse.Refresh(_lstGuildUserInfo.Count);
	}

	void OnGridItemActive(int index, GameObject go)
	{
		GuildUserInfo _GuildUserInfo = _lstGuildUserInfo[index];
		ITEM_guild_member_list _ITEM_guild_member = util.GetOrAddComponent<ITEM_guild_member_list>(go);
		_ITEM_guild_member.Initialize(_GuildUserInfo);
	}

	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
