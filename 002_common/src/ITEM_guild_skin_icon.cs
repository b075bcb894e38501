/*
 * Shows one grid icon for a group of guild skins. It marks the group as locked, equipped,
 * selected, or new, based on the guild's owned and equipped skins and on skin missions whose
 * rewards can still be claimed. Initialize sets the owner and data, then redraws. A click passes
 * the grid item's index to the owner.
 */
using UnityEngine;
using System;				// Predicate<T>, NonSerialized

public class ITEM_guild_skin_icon : MonoBehaviour
{
	class Comp
	{
		public GameObject _goLock;
		public UITexture _texIcon;
		public GameObject _goSelect;
		public GameObject _goEquip;
		public GameObject _goNew;
	}

	#region _property
	/// <summary>
	/// True when any skin in the group has the guild's equipped skin id.
	/// </summary>
	public bool _isEquip { get { return (-1 != _data._lst.FindIndex(x => { return x.id == GuildManager.instance._ownerGuildInfo.equip_skin_id; })); } }
	public bool _hasSkin
	{
		get
		{
			if (_data._lst.Count == 0)
				return false;

			// A first entry with id 0 counts as owned without checking the guild's skin list.
			if (ListEx.Get(_data._lst, 0).id == 0)
				return true;

			foreach (var item in _data._lst)
			{
				if (GuildManager.instance._ownerGuildInfo.skin_id_list.Contains(item.id))
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// The first entry supplies the icon, so the caller must pass a non-empty list.
	/// </summary>
	GUILD_SKIN_INFO _info { get { return ListEx.Get(_data._lst, 0); } }
	#endregion

	bool _initialized;
	Comp _c = new Comp();
	GUIAgitGuildSkinMenu.DATA _data;
	GUIAgitGuildSkinMenu _owner;

	void InitComponent()
	{
		_c._texIcon = util.GetComponent<UITexture>(gameObject, "skin_icon");
		_c._goSelect = util.Find(gameObject, "seleck_line");
		_c._goLock = util.Find(gameObject, "lock");
		_c._goEquip = util.Find(gameObject, "state_equip");
		_c._goNew = util.Find(gameObject, "new");
		UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
	}

	public void Initialize(GUIAgitGuildSkinMenu owner, GUIAgitGuildSkinMenu.DATA data)
	{
		if (_initialized == false) { InitComponent(); _initialized = true; }
		_owner = owner; _data = data;
		Refresh();
	}

	void Refresh()
	{
		UtilForNGUI.SetTexture2(_c._texIcon, _info.icon);
		_c._goLock.SetActive(!_hasSkin);
		_c._goEquip.SetActive(_isEquip);
		_c._goSelect.SetActive(_data.index == _owner._selectedIndex);

		var lstMission = GameGlobal.Instance()._missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_GUILD_SKIN);
		bool hasNew = false;
		// Skips skins with no mission and missions whose reward is already listed as received. It
		// stops at the first mission whose reward can be claimed.
		foreach (var item in _data._lst)
		{
			MissionInfo mi = lstMission.Find(y => y.reward_skin_seq == item.id);
			if (mi == null)
				continue;

			if (GuildManager.instance._lstGuildSkinMissionReward.Contains(mi.mission_seq))
				continue;

			hasNew = GameGlobal.Instance()._missionManager.IsRewardPossilbeMission(mi);
			if (hasNew == true)
				break;
		}
		_c._goNew.SetActive(hasNew);
	}

	void OnButton_btn_click(GameObject go)
	{
		// The index comes from the clicked object's UIGridReuseItem, not from _data.index.
		var item = util.GetComponent<UIGridReuseItem>(go);
		int index = item._Index;

		_owner.OnClickItem(index);
	}
}
