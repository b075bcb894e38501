/*
 * Sets up and refreshes one skill enchant material entry in an NGUI list. InitComponent must run
 * first: it finds the labels, textures and toggle under the object, stores the user item and click
 * Action, and fills in the title, icons and remaining time. After that, LateUpdate recomputes the
 * remaining time every frame from the item's limittime and the current UTC time. Clicks reach the
 * stored Action through UIEventListener.
 */
using UnityEngine;
using System;
using GodLib;

public class EnchantMaterialInfo: MonoBehaviour
{		
	public USER_ITEM_OTHER Item_Info { set; get; }
	private Action _on_click;
	private UITexture _icon;
	private UITexture _sub_icon;
	private UILabel _limit_time;
	private UILabel _title;
	private UIToggle _toggle;
	private UIToggledObjects _toggleObjects;
	/// <summary>
	/// Set only by UpdateLimitTime, so RemainTime stays 0 until the first LateUpdate after
	/// InitComponent.
	/// </summary>
	private long _remain_time;

	public long RemainTime
	{
		get { return _remain_time; }
	}

	public void InitComponent(Action onClick, USER_ITEM_OTHER user_item)
	{
		Item_Info = user_item;
		_limit_time = util.Find(this.gameObject, "img/Label_limit_time").GetComponent<UILabel>();
		_icon = util.Find(this.gameObject, "img/img_item").GetComponent<UITexture>();
		_sub_icon = util.Find(this.gameObject, "img/img_ecraft").GetComponent<UITexture>();
		_toggle = gameObject.GetComponent<UIToggle>();
		_toggleObjects = gameObject.GetComponent<UIToggledObjects>();
		_title = util.Find(this.gameObject, "img/title").GetComponent<UILabel>();

		ITEM_SKILL_ENCHANT_MATERIAL mat_item = DataManager.instance.GetSkillEnchantMaterial(Item_Info.iteminfo_ID);

		// When no material data exists, the title label keeps whatever text it already had.
		if(mat_item != null)
			_title.text = StringManager.Instance().GetString(mat_item.nameStringIndex);

		// Remaining time is limittime minus now. For example, a limittime of 1000 and a current
		// time of 400 gives 600, which is then formatted.
		long remain_time = Item_Info.limittime - TimeManager.GetCurrntUTCTime();
		_limit_time.text = StringManager.Instance().TimeToStrDayOrHourMin(remain_time);

		string iconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)Item_Info.itemtype, Item_Info.iteminfo_ID);
		UtilForNGUI.SetTexture2(_icon, iconName);

		ITEM_SKILL_ENCHANT_MATERIAL item_info = DataManager.instance.GetSkillEnchantMaterial(Item_Info.iteminfo_ID);
		// The sub icon is hidden when either the material entry or its group entry is missing.
		if(item_info != null)
		{
			SKILL_ENCHANT_MATERIAL_GROUP group_info = DataManager.instance.GetEnchantMaterialGroup(item_info.group);
			if(group_info != null)
			{
				// A displayResource of 3 gives the texture name "Sprite3".
				string group_image = string.Format("Sprite{0}", group_info.displayResource);
				UtilForNGUI.SetTexture2(_sub_icon, group_image);
			}
			else
				_sub_icon.gameObject.SetActive(false);
		}
		else
			_sub_icon.gameObject.SetActive(false);


		_on_click = onClick;
		UIEventListener.Get(this.gameObject).onClick = OnButton_Select;
	}

	public void SetUseToggle(bool enabled)
	{
		_toggle.enabled = enabled;
		// Each object in the activate list is shown or hidden along with the toggle's enabled
		// state.
		for(int i=0; i<_toggleObjects.activate.Count; ++i)
		{
			_toggleObjects.activate[i].SetActive(enabled);
		}
	}

	public void SetToggle(bool select)
	{
		_toggle.Set(select, true);
	}

	public void OnButton_Select(GameObject btn)
	{
		if(_on_click != null)
		{
			_on_click();
		}
	}

	public void UpdateLimitTime()
	{
		// Guards against a LateUpdate that runs before InitComponent has set the item and label.
		if (Item_Info != null && _limit_time != null)
		{
			_remain_time = Item_Info.limittime - TimeManager.GetCurrntUTCTime();
			_limit_time.text = StringManager.Instance().TimeToStrDayOrHourMin(_remain_time);
		}
	}

	void LateUpdate()
	{
		UpdateLimitTime();
	}
}
