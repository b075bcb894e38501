/*
 * Fills one row of the gift-point reward list with the reward's icon and its localized name, which
 * includes the amount.
 */
using UnityEngine;

public class GUIPopupGiftPointRewardViewItem : MonoBehaviour
{
	private UITexture _texIcon;

	private UILabel _lblName;

	private void InitComponent()
	{
		this._texIcon = util.GetComponent<UITexture>(base.gameObject, "textureItem", false);
		this._lblName = util.GetComponent<UILabel>(base.gameObject, "gift_label/lblRewardItem", false);
	}

	/// <summary>
	/// Called once right after AddComponent, and looks up its own widgets first.
	/// </summary>
	public void Initialize(GIFT_POINT_REWARD_INFO info)
	{
		this.InitComponent();
		string rewardAmount = string.Empty;
		// JOY amounts use the money format; other types use N0 in ResourceManager's culture, so
		// 12345 becomes 12,345 where that culture groups with commas.
		if (info.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
		{
			rewardAmount = StringManager.Instance().GetStringFromMoney(info.rewardItemInfo.reward_iteminfo_value, false);
		}
		else
		{
			rewardAmount = info.rewardItemInfo.reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo());
		}
		this._lblName.text = StringManager.Instance().GetSpecialString(info.nameIndex, rewardAmount, null, null, null);
		string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MONEY, info.displayResource);
		UtilForNGUI.SetTexture2(this._texIcon, fullTextureName);
	}
}
