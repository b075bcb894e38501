/*
 * Coroutine-driven ranking popup for the previous mercenary round. SetInfo requests the rank rows,
 * waits on _waitRankingList, sends the collected userkeys to fetch user details, merges them into
 * the rows and waits again before choosing a layout. Two RankListData panels share one row
 * callback: "list_my", with a pinned row for the owner, is shown only when the owner's account
 * appears in the rankings. Otherwise the plain "list" panel is shown, or the empty marker when no
 * rows came back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class POPUP_mercenary_popup_ranking : POPUP_Base
{
	/// <summary>
	/// Wraps one ranking panel: its root, the optional pinned row for the owner and a reusable grid
	/// wired to the popup's row callback.
	/// </summary>
	public class RankListData
	{
		public GameObject _goRoot;
		public GameObject _goMyRankingInfo;
		public UIGridReuse _uiGridReuse;

		public void Init(GameObject root, POPUP_mercenary_popup_ranking rankingRoot)
		{
			_goRoot = root;

			_goMyRankingInfo = util.Find(root, "MY_MERCENARY_RANKING_LIST", true);

			_uiGridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(root, "ScrollView/Grid"));
			_uiGridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_RANKING_LIST") as GameObject;
			_uiGridReuse.Initialize(rankingRoot.OnMercenaryGridItemActive, false);
		}

		public void SetMyRankingInfo(GuildMercenaryUserRankInfo myInfo)
		{
			if (_goMyRankingInfo != null)
			{
				ITEM_mercenary_popup_ranking_list mercenaryRankList = util.GetOrAddComponent<ITEM_mercenary_popup_ranking_list>(_goMyRankingInfo);
				// -1 is passed as the row index for the pinned row, apart from grid indices, which
				// start at 0.
				mercenaryRankList.Initialize(myInfo, -1);
			}
		}

		public void SetOn(bool flag)
		{
			_goRoot.SetActive(flag);
		}

		public void Reset(int count)
		{
			_uiGridReuse.ResetPosition(count);
		}
	}

	private RankListData _rankListDataWithMyRanking = new RankListData();
	private RankListData _rankListDataWithOutMyRanking = new RankListData();

	private RankListData _currentRankData = null;

	private List<GuildMercenaryUserRankInfo> _mercenaryRankList = new List<GuildMercenaryUserRankInfo>();

	/// <summary>
	/// Set before each request and cleared in its callback; the coroutine polls it every frame to
	/// wait for the reply.
	/// </summary>
	private bool _waitRankingList = false;

	GameObject _goEmpty;

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		StartCoroutine(SetInfo());
	}

	void InitComponent()
	{
		_rankListDataWithMyRanking.Init(util.Find(gameObject, "list_my"), this);
		_rankListDataWithOutMyRanking.Init(util.Find(gameObject, "list"), this);

		_goEmpty = util.Find(gameObject, "empty");
		_goEmpty.SetActive(false);

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	IEnumerator SetInfo()
	{
		_mercenaryRankList.Clear();

		_rankListDataWithMyRanking.SetOn(false);
		_rankListDataWithOutMyRanking.SetOn(false);

		_waitRankingList = true;
		GuildManager.instance.SendMercenaryPreviousRoundRanking(
			(List<GuildMercenaryUserRankInfo> mercenaryUserRankInfoList) =>
			{
				if (util.Disconnected(this))
					return;

				_waitRankingList = false;

				// A null list leaves _mercenaryRankList empty, which later shows the empty marker.
				if (mercenaryUserRankInfoList != null)
				{
					for (int i = 0; i < mercenaryUserRankInfoList.Count; i++)
					{
						_mercenaryRankList.Add(mercenaryUserRankInfoList[i]);
					}
				}
			}, 0, 500, true);

		while (_waitRankingList)
			yield return null;

		StringBuilder strBuf = new StringBuilder();

		// Builds a comma-separated key list, e.g. keys 12 and 34 give "12,34,"; keys of 0 or below
		// are skipped.
		int requestCount = _mercenaryRankList.Count;
		for (int i = 0; i < requestCount; i++)
		{
			if (0 < _mercenaryRankList[i].userInfo.userkey)
			{
				strBuf.Append(string.Format("{0},", _mercenaryRankList[i].userInfo.userkey));
			}
		}

		_waitRankingList = true;
		WebNetworkMgr.instance.SendGetUsersInfo(delegate (ObveVik.PacketWrapper pw)
		{
			// The flag is cleared before the disconnect check, so the coroutine's wait loop ends
			// either way.
			_waitRankingList = false;

			if (util.Disconnected(this))
				return;

			if (pw._Success == true)
			{
				ObveVik.Packet.ReceiveGetUsersInfoPacket rp = pw._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;

				if (rp.lstUserInfo.Count > 0)
				{
					for (int j = 0; j < rp.lstUserInfo.Count; j++)
					{
						// Matches each returned user to its rank row by userkey and copies the
						// details in; users with no matching row are ignored.
						GuildMercenaryUserRankInfo record = _mercenaryRankList.Find(x =>
						{
							return (x.userInfo.userkey == rp.lstUserInfo[j].userkey);
						});

						if (record != null)
						{
							record.CopyUserInfo(rp.lstUserInfo[j]);
						}
					}
				}
			}
		}, strBuf.ToString(), true);

		while (_waitRankingList)
			yield return null;

		if (_mercenaryRankList.Count <= 0)
		{
			_goEmpty.SetActive(true);
		}
		else
		{
			_goEmpty.SetActive(false);

			GuildMercenaryUserRankInfo myRecord = _mercenaryRankList.Find(x =>
			{
				return (x.userInfo.userkey == GameGlobal.Instance().OwnerInfo.accountSeq);
			});

			if (myRecord != null)
			{
				_rankListDataWithMyRanking.SetOn(true);
				_rankListDataWithOutMyRanking.SetOn(false);

				_rankListDataWithMyRanking.SetMyRankingInfo(myRecord);

				_currentRankData = _rankListDataWithMyRanking;
			}
			else
			{
				_rankListDataWithMyRanking.SetOn(false);
				_rankListDataWithOutMyRanking.SetOn(true);

				_currentRankData = _rankListDataWithOutMyRanking;
			}

			// The shown grid is sized to all rows, the owner's included, so the row callback
			// indexes _mercenaryRankList directly.
			_currentRankData.Reset(_mercenaryRankList.Count);
		}
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnMercenaryGridItemActive(int index, GameObject go)
	{
		ITEM_mercenary_popup_ranking_list list = util.GetOrAddComponent<ITEM_mercenary_popup_ranking_list>(go);
		list.Initialize(_mercenaryRankList[index], index);
	}
}
