/*
 * Fills one guild stamp reward line with the reward icon, the amount, and a member-count
 * description, or clears all three when no info is given.
 */
using UnityEngine;

public class ITEM_guild_stamp_reward_list : MonoBehaviour
{
	UILabel _lblPrice;
	UITexture _texPriceIco;
	UILabel _lblDesc;

	void InitComponent()
	{
		_lblPrice = util.GetComponent<UILabel>(gameObject, "count");
		_texPriceIco = util.GetComponent<UITexture>(gameObject, "img/list_box/img_item");
		_lblDesc = util.GetComponent<UILabel>(gameObject, "des");
	}

	public void Initialize(GUILD_STAMP_INFO info)
	{
		// Runs on every call with no guard, so each Initialize searches for the children again.
		InitComponent();

		if (info == null)
		{
			SetNullInfo();
			return;
		}

		util.SetPriceIco(_texPriceIco, info.rewardItemInfo.reward_ItemType);
		// Formats with N0 and the game's culture. For example, 12345 becomes "x 12,345" in a
		// culture that uses comma grouping.
		_lblPrice.text = string.Format("x {0}", info.rewardItemInfo.reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo()));
		_lblDesc.text = StringManager.Instance().GetSpecialString("GUILD_STAMP_REWARD_ITEM", info.memberCount);
	}

	void SetNullInfo()
	{
		_lblPrice.text = string.Empty;
		_texPriceIco.mainTexture = null;
		_lblDesc.text = string.Empty;
	}
}
