/*
 * Shows a scrollable guide popup whose content depends on the guide type passed in
 * `_PopupInfo.arg`. `OnInitialized` wires the close button and the back button to the same
 * handler, then calls `Show` once. `Show` adds one guide prefab as a child of the
 * `Anchor/ScrollView/Grid` node and, for some types, sets the title label. Closing hands the
 * popup's own info back to `PopupManager`.
 */
using GodLib;
using UnityEngine;

public class POPUP_map_popup_guide : POPUP_Base
{
	/// <summary>
	/// Popup argument; `_mapID` is read only when `_guideType` is `MAP`.
	/// </summary>
	public class ARG
	{
		public GUIDE_TYPE _guideType;

		public int _mapID;
	}

	public enum GUIDE_TYPE
	{
		MAP,
		LAB,
		MAIN_STORY,
		SUB_STORY,
		MERCENARY,
		TODAY_SKILL
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		UIEventListener.Get(util.Find(base.gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		Show();
	}

	private void Show()
	{
		// A direct cast, so an arg of another type throws here instead of yielding null.
		ARG arg = (ARG)_PopupInfo.arg;
		if (arg._guideType == GUIDE_TYPE.MAP)
		{
			int mapID = arg._mapID;
			// A map ID of zero or less adds no content and leaves the title untouched.
			if (mapID > 0)
			{
				MojitoLocalize component = util.GetComponent<MojitoLocalize>(base.gameObject, "Anchor/title_Bg/label");
				if (component != null)
				{
					// Title text comes from the localized name of the matching entry in
					// `_mapBaseInfoList`; if there is no match, only an error is logged and the
					// prefab below still loads.
					MAP_BASE_INFO mapInfo = DataManager.instance._mapBaseInfoList.Find((MAP_BASE_INFO x) => x.id == mapID);
					if (mapInfo != null)
					{
						component.Set(StringManager.Instance().GetString(mapInfo.name));
					}
					else
					{
						MLog.LogError("mainPhase info null");
					}
				}
				// The prefab path pads the ID to three digits, so `mapID` 7 loads
				// `Prefab/GUI/MapGuide/MAP_GUIDE_007`.
				NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load($"Prefab/GUI/MapGuide/MAP_GUIDE_{mapID:000}") as GameObject);
			}
		}
		else if (arg._guideType == GUIDE_TYPE.LAB)
		{
			NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load("Prefab/GUI/MapGuide/LAB_GUIDE") as GameObject);
			MojitoLocalize component2 = util.GetComponent<MojitoLocalize>(base.gameObject, "Anchor/title_Bg/label");
			// The localize component is turned off before the label text is set directly below.
			component2.enabled = false;
			util.GetComponent<UILabel>(base.gameObject, "Anchor/title_Bg/label").text = StringManager.Instance().GetString("LAB_GUIDE_TITLE");
		}
		else if (arg._guideType == GUIDE_TYPE.MAIN_STORY)
		{
			NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load("Prefab/GUI/MapGuide/STORY_MAIN_GUIDE") as GameObject);
		}
		else if (arg._guideType == GUIDE_TYPE.SUB_STORY)
		{
			NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load("Prefab/GUI/MapGuide/STORY_SUB_GUIDE") as GameObject);
		}
		else if (arg._guideType == GUIDE_TYPE.MERCENARY)
		{
			NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load("Prefab/GUI/MapGuide/MERCENARY_GUIDE") as GameObject);
			UILabel component3 = util.GetComponent<UILabel>(base.gameObject, "Anchor/title_Bg/label");
			// Unlike the LAB branch, this one tolerates a missing title label.
			if (component3 != null)
			{
				component3.text = StringManager.Instance().GetString("mercenary_guide_title");
			}
		}
		else if (arg._guideType == GUIDE_TYPE.TODAY_SKILL)
		{
			NGUITools.AddChild(util.Find(base.gameObject, "Anchor/ScrollView/Grid"), ResourceManager.Load("Prefab/GUI/MapGuide/MERCENARY_GUIDE") as GameObject);
			UILabel component4 = util.GetComponent<UILabel>(base.gameObject, "Anchor/title_Bg/label");
			if (component4 != null)
			{
				component4.text = StringManager.Instance().GetString("today_skillcard_guide_title");
			}
		}
	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
	}
}
