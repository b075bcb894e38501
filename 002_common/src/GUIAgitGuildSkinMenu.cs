/*
 * Builds the left-hand list of guild skin groups and tracks which group is selected. MakeList
 * groups every entry of the skin table by its group value and sorts each group by displayOrder;
 * the reusable grid then shows one icon per group. Selecting a group resets the detail panel's
 * skin index and switches the agit map to that group's first skin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 길드 스킨 좌측
/// </summary>
public class GUIAgitGuildSkinMenu : MonoBehaviour {
	private bool _initComponent = false;
	private GUIAgit _owner = null;

	private UIGridReuse _gridReuse;

	/// <summary>
	/// One group of skins; index is the group's position in _lstData when it was created.
	/// </summary>
	public class DATA
	{
		public int group = 0;
		public int index = 0; // pageIndex

		public List<GUILD_SKIN_INFO> _lst = new List<GUILD_SKIN_INFO>();
	}

	public List<DATA> _lstData = new List<DATA>();
	public int _selectedIndex = 0;
	public DATA _selectedData { get { return _lstData.Get(_selectedIndex); } }

	#region Initialize
	private void InitComponent()
	{
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "PivotAni/ScrollView/Grid"));
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_AGIT_SKIN_ICON") as GameObject;
		_gridReuse.Initialize(OnGridItemActive, false);
	}

	public void Initialize(GUIAgit owner)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		_owner = owner;

		MakeList();
		SetDefaultSelectedIndex();
		_gridReuse.Refresh(_lstData.Count);
	}

	/// <summary>
	/// Selects the first group that contains the equipped skin; if none does, _selectedIndex keeps
	/// its previous value.
	/// </summary>
	public void SetDefaultSelectedIndex()
	{
		for (int i = 0; i < _lstData.Count; ++i)
		{
			if (_lstData[i]._lst.FindIndex(x => x.id == GuildManager.instance._ownerGuildInfo.equip_skin_id) != -1)
			{
				_selectedIndex = i;
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Groups appear in the order their first skin is met in the dictionary's enumeration.
	/// </summary>
	private void MakeList()
	{
		_lstData.Clear();
		foreach (GUILD_SKIN_INFO info in DataManager.instance._dicGuildSkinInfo.Values)
		{
			DATA data = _lstData.Find(x => x.group == info.group);
			if (data == null)
			{
				data = new DATA();
				data.group = info.group;
				data.index = _lstData.Count;
				_lstData.Add(data);
			}
			data._lst.Add(info);
		}

		foreach (DATA data in _lstData)
		{
			data._lst.Sort((lhs, rhs) => lhs.displayOrder.CompareTo(rhs.displayOrder));
		}
	}

	private void OnGridItemActive(int index, GameObject go)
	{
		DATA data = _lstData[index];
		ITEM_guild_skin_icon item = util.GetOrAddComponent<ITEM_guild_skin_icon>(go);
		item.Initialize(this, data);
	}

	public void Refresh()
	{
		MakeList();
		_gridReuse.Refresh(_lstData.Count);
	}

	/// <summary>
	/// Clicking the already selected group does nothing.
	/// </summary>
	public void OnClickItem(int index)
	{
		if (_selectedIndex == index)
		{
			return;
		}

		_selectedIndex = index;

		int id = _selectedData._lst.Get(0).id;
		// The detail panel reads _selectedData through the owner, so _selectedIndex must be set
		// before this call.
		_owner._c._guiAgitGuildSkinInfo.SetDefaultDataIndex();
		_owner.ChangeAgitMap(id);
	}

}
