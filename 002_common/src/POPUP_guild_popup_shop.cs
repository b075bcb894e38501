/*
 * Shows the guild shop popup with two tabbed lists, one for buff products and one for normal
 * products. Both lists are drawn by reusing grids built from the same row prefab. OnInitialized
 * looks up the components, builds and sorts both lists from DataManager data in MakeList, sizes
 * the grids from the list counts, and opens on the buff tab. Each grid calls back with a row
 * index, and that index is read from the matching list, so MakeList must run before any grid
 * refresh. Buy and donate packets, and switching to the normal tab, rebuild both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_guild_popup_shop : POPUP_Base
{
	/// <summary>
	/// Scene references filled once by InitComponent. The tab and help handlers use them, so
	/// InitComponent must run before any of those handlers fire.
	/// </summary>
	private class Comp
	{
		public GameObject _goHelp;
		public UIGridReuse _gridReuse_buff;
		public UIGridReuse _gridReuse_normal;
		public GameObject _goBtnBuffItemTab;
		public GameObject _goBtnNormalItemTab;
		public GameObject _goBuffTab;
		public GameObject _goNormalTab;
	}

	/// <summary>
	/// Filtered and sorted copies that the grid callbacks index into. MakeList clears and refills
	/// them in place, so they always match the counts passed to the grids.
	/// </summary>
	private List<GUILD_SHOP_INFO_BUFF> _lstGuildShopInfo_Buff = new List<GUILD_SHOP_INFO_BUFF>();
	private List<GUILD_SHOP_INFO_NORMAL> _lstGuildShopInfo_Normal = new List<GUILD_SHOP_INFO_NORMAL>();
	Comp _c = new Comp();

	private void InitComponent()
	{
		_c._gridReuse_buff = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView_buff/grid"));
		_c._gridReuse_buff._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_SHOP_LIST") as GameObject;
		// Whenever a row becomes active, the grid calls OnGridItemActive_Buff with that row's
		// index and object, and the row is bound to _lstGuildShopInfo_Buff[index].
		_c._gridReuse_buff.Initialize(OnGridItemActive_Buff, true);

		_c._gridReuse_normal = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView_normal/grid"));
		_c._gridReuse_normal._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_SHOP_LIST") as GameObject;
		_c._gridReuse_normal.Initialize(OnGridItemActive_Normal, true);

		_c._goHelp = util.Find(gameObject, "btn_info/detail");

		_c._goBtnBuffItemTab = util.Find(gameObject, "tab_01/btn_tab_Special_off");
		_c._goBtnNormalItemTab = util.Find(gameObject, "tab_02/btn_tab_item_off");

		_c._goBuffTab = util.Find(gameObject, "tab_02");
		_c._goNormalTab = util.Find(gameObject, "tab_01");

		UIEventListener.Get(util.Find(gameObject, "btn_info")).onClick = OnButton_btn_help;
		UIEventListener.Get(util.Find(gameObject, "btn_info/detail/TouchClose/BC")).onClick = OnButton_btn_help;
		UIEventListener.Get(_c._goBtnBuffItemTab).onClick = OnButton_btn_Bufftab;
		UIEventListener.Get(_c._goBtnNormalItemTab).onClick = OnButton_btn_Normaltab;

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		// Clicking the backdrop closes the popup the same way the close button does. The back
		// button controller is given the handler as a name string, so that string must change if
		// the method is renamed.
		_cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		Refresh();

		// The tab handlers ignore their argument, so null is passed here. This makes the popup
		// always open on the buff tab.
		OnButton_btn_Bufftab(null);
	}

	public void Refresh()
	{
		MakeList();

		// The grids size themselves from these counts, so this must follow MakeList or the
		// callbacks could index past the end of a list.
		_c._gridReuse_buff.Refresh(_lstGuildShopInfo_Buff.Count);
		_c._gridReuse_normal.Refresh(_lstGuildShopInfo_Normal.Count);
	}

	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		base.OnReceiveGCPacket(packetType, packetObj);

		switch(packetType)
		{
			// A purchase or a donation can change what is equipped and what is shown, so both
			// lists are rebuilt and both grids are resized.
			case Packet_GC.PACKET_GC.GC_BUY_GUILD_SHOP:
			case Packet_GC.PACKET_GC.GC_DONATE_GUILD_SHOP: Refresh(); break;
		}
	}

	/// <summary>
	/// Does a linear scan of the player's equipped guild-shop entries and returns true on the first
	/// matching productID. An empty array gives false.
	/// </summary>
	private bool IsEquiped(int productID)
	{
		for(int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; i++)
		{
			if(productID == GameGlobal.Instance().EquipInfo.userGuildShop[i].productID) return true;
		}

		return false;
	}

	public void MakeList()
	{
		_lstGuildShopInfo_Buff.Clear();

		// 버프 리스트 세팅
		for(int i = 0; i < DataManager.instance._guildShopInfoBuffList.Count; i++)
			_lstGuildShopInfo_Buff.Add(DataManager.instance._guildShopInfoBuffList[i]);

		// Equipped buffs come first. If only rhs is equipped the result is 1, which puts rhs
		// ahead; if only lhs is equipped the result is -1. When both sides match on equipped
		// state, the order is ascending displayOrder.
		_lstGuildShopInfo_Buff.Sort((lhs, rhs) =>
		{
			bool equiped1 = IsEquiped(lhs.id);
			bool equiped2 = IsEquiped(rhs.id);
			if(equiped1 != equiped2) return equiped2 ? 1 : -1;

			int ret = lhs.displayOrder.CompareTo(rhs.displayOrder);
			return ret;
		});

		_lstGuildShopInfo_Normal.Clear();

		// 일반 리스트 세팅
		for(int i = 0; i < DataManager.instance._guildShopInfoNormalList.Count; i++)
		{
			// 현재보다 시작시간이 이후라면 제외

			if(DataManager.instance._guildShopInfoNormalList[i].start_time != "-1")
			{
				// A start_time of "-1" means there is no start bound. Otherwise the product is
				// skipped while the current UTC time is still before its start, so the start
				// itself is inclusive.
				long start_time = TimeManager.ToUTCTime(DataManager.instance._guildShopInfoNormalList[i].start_time);

				if(TimeManager.GetCurrntUTCTime() < start_time)
					continue;
			}

			// 현재보다 종료시간이 이전이라면 제외
			if(DataManager.instance._guildShopInfoNormalList[i].end_time != "-1")
			{
				long end_time = TimeManager.ToUTCTime(DataManager.instance._guildShopInfoNormalList[i].end_time);
				// If remain_time is zero or less the end has passed. For example, an end_time
				// equal to now gives 0, so the product is excluded and the end bound is exclusive.
				long remain_time = end_time - TimeManager.GetCurrntUTCTime();

				if(remain_time <= 0)
					continue;
			}

			_lstGuildShopInfo_Normal.Add(DataManager.instance._guildShopInfoNormalList[i]);
		}

		// Normal products are not grouped by equipped state; they are sorted only by ascending
		// displayOrder.
		_lstGuildShopInfo_Normal.Sort((lhs, rhs) =>
		{
			int ret = lhs.displayOrder.CompareTo(rhs.displayOrder);
			return ret;
		});
	}

	private void OnGridItemActive_Buff(int index, GameObject go)
	{
		// The index comes from the grid and stays below the count given in the last Refresh.
		var data = _lstGuildShopInfo_Buff[index];

		ITEM_guild_shop_list item = util.GetOrAddComponent<ITEM_guild_shop_list>(go);
		item.Initialize(data, this);
	}

	private void OnGridItemActive_Normal(int index, GameObject go)
	{
		var data = _lstGuildShopInfo_Normal[index];

		ITEM_guild_shop_list item = util.GetOrAddComponent<ITEM_guild_shop_list>(go);
		item.Initialize(data, this);
	}

	//-------------------------------------------------------
	// OnButton
	//-------------------------------------------------------
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_help(GameObject go)
	{
		// Flips the help panel's visibility. Both the info button and the panel's own close area
		// are wired here, so either one can open or close it.
		bool isActive = _c._goHelp.activeSelf;
		_c._goHelp.SetActive(!isActive);
	}

	private void OnButton_btn_Bufftab(GameObject go)
	{
		_c._goNormalTab.SetActive(false);
		// Each tab handler hides the other tab's scroll view so that only one list is visible at a
		// time.
		_c._gridReuse_normal._ScrollView.gameObject.SetActive(false);

		_c._goBuffTab.SetActive(true);
		_c._gridReuse_buff._ScrollView.gameObject.SetActive(true);
	}

	private void OnButton_btn_Normaltab(GameObject go)
	{
		_c._goNormalTab.SetActive(true);
		_c._gridReuse_normal._ScrollView.gameObject.SetActive(true);

		_c._goBuffTab.SetActive(false);
		_c._gridReuse_buff._ScrollView.gameObject.SetActive(false);

		// Only this tab refreshes when it is switched to. That re-runs the start and end time
		// window checks against the current time.
		Refresh();
	}
}
