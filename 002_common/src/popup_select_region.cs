/*
 * Shows the region-select popup with a prompt chosen by the map's ability id, then brings back the
 * base UI.
 */
using LitJson;
using UnityEngine;

public class popup_select_region : popup_base
{
	public override void Show()
	{
		GameObject goPromptLabel = util.Find(base.gameObject, "popup/Label");
		if (goPromptLabel != null)
		{
			UILabel promptLabel = goPromptLabel.GetComponent<UILabel>();
			if (promptLabel != null)
			{
				// Summer sports and id 6 swap the prompt text, while ids 9 and 10 hide the whole
				// popup panel, but only when the label was found. Other ids keep the label as it
				// is.
				if (_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS)
				{
					promptLabel.text = StringManager.Instance().GetString("summer_map_region_select");
				}
				else if (_main.MapLogicInfo.mapAbilityID == 6)
				{
					promptLabel.text = StringManager.Instance().GetString("champion_map_ability_desc_2");
				}
				else if (_main.MapLogicInfo.mapAbilityID == 9)
				{
					GameObject promptPanel = util.Find(base.gameObject, "popup");
					if (promptPanel != null)
					{
						promptPanel.SetActive(false);
					}
				}
				else if (_main.MapLogicInfo.mapAbilityID == 10)
				{
					GameObject promptPanel = util.Find(base.gameObject, "popup");
					if (promptPanel != null)
					{
						promptPanel.SetActive(false);
					}
				}
			}
		}
		base.Show();
		_main.ActiveBaseUI(true);
	}
}
