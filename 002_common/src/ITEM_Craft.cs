/*
 * Shows one craft item in a list (name, owned count, icon and time left until its end time) and
 * hands the item to a click callback on tap. Initialize can be called again to reuse the tile for
 * another item; the child lookups run only the first time.
 */
using UnityEngine;
using System;

public class ITEM_Craft : MonoBehaviour
{
	/// <summary>
	/// Comp is a struct held in this field, so _c.Initialize fills the field in place. Working on a
	/// copy of _c would lose the lookups.
	/// </summary>
	Comp _c = new Comp();

	ITEM_CRAFT _itemCraft;
	Action<ITEM_CRAFT> _cbClick = null;

	bool _initialized = false;
	
	public void Initialize(ITEM_CRAFT itemCraft, Action<ITEM_CRAFT> cbClick = null)
	{
		if (_initialized == false)
		{
			_c.Initialize(this);
			_initialized = true;
		}
		_cbClick = cbClick;
		_itemCraft = itemCraft;
		Refresh();
		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}
	
	private void Refresh()
	{
		Inventory inventory = GameGlobal.Instance().Inventory;
		int itemCount = inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, _itemCraft.itemInfoID);
		_c._lblName.text = StringManager.Instance().GetString(_itemCraft.nameIndex);
		_c._lblCount.text = itemCount.ToString();
		string texName = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, _itemCraft.itemInfoID);
		UtilForNGUI.SetTexture2(_c._texIco, texName);

		// Remaining seconds are clamped at 0, and an expired item gets an empty time label.
		long curTime = TimeManager.GetCurrntUTCTime();
		long sec = _itemCraft.endTime-curTime;
		sec = Math.Max(0, sec);

		if(0 >= sec)
		{
			_c._lblRemainTime.text = string.Empty;
			return;
		}

		string time_str = null;
		// More than a day (for example, 90000 s) uses the day format; 86400 s and below use hours
		// and minutes.
		if(sec > 86400)
		{
			time_str = StringManager.Instance().TimeToStrDay(sec, string.Empty);
		}
		else
		{
			time_str = StringManager.Instance().TimeToStrHM(sec);
		}
		
		_c._lblRemainTime.text = string.Format(StringManager.Instance().GetString("Craft_Day_Time", null), time_str);
	}

	void OnClickItem(GameObject go)
	{
		if(null != _cbClick)
			_cbClick(_itemCraft);
	}

	private struct Comp
	{
		public UILabel _lblName;
		public UILabel _lblRemainTime;
		public UILabel _lblCount;
		public UITexture _texIco;

		public void Initialize(ITEM_Craft owner)
		{
			GameObject go = owner.gameObject;
			_lblName = util.GetComponent<UILabel>(go, "Title/label");
			_lblRemainTime = util.GetComponent<UILabel>(go, "date");
			_lblCount = util.GetComponent<UILabel>(go, "count/label");
			_texIco = util.GetComponent<UITexture> (go,"ico");
		}
	}
}
