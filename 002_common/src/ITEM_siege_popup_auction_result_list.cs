/*
 * Fills one guild entry of the auction result list: national flag, guild name, master nickname and
 * total bid, with the icon of the bid currency. Initialize clears the cached widgets with
 * util.SetEmpty. It then draws at once if SiegeManager already caches the guild, or requests the
 * guild and draws in the callback. Refresh reads the result again by index, so both paths draw
 * from the same data.
 */
using UnityEngine;

public class ITEM_siege_popup_auction_result_list : MonoBehaviour
{ 
	// CacheComponent
	private class Comp
	{
		public UITexture _texFlag;
		public UILabel _lblGuildName;
		public UILabel _lblGuildMasterName;
		public UITexture _texBidPoint;
		public UILabel _lblBidPoint;
	}
	private Comp _c = new Comp();

	/// <summary>
	/// There is no once-only guard, so the lookups repeat on every Initialize.
	/// </summary>
	void InitComponent()
	{
		_c._texFlag = util.GetComponent<UITexture>(gameObject, "my/Sprite/national_flag/flag");
		_c._lblGuildName = util.GetComponent<UILabel>(gameObject, "my/Sprite/name/label_guildname");
		_c._lblGuildMasterName = util.GetComponent<UILabel>(gameObject, "my/Sprite/name/label_name");
		_c._texBidPoint = util.GetComponent<UITexture>(gameObject, "my/gold/ico");
		_c._lblBidPoint = util.GetComponent<UILabel>(gameObject, "my/gold/label");
	}

	public void Initialize(SiegeManager.DATA data, int auctionIndex)
	{
		InitComponent();
		util.SetEmpty(_c);

		common.dto.siege_auction_result result = data._lstAuctionResult.Get(auctionIndex);
		// A missing entry, or a guild_seq of zero or less, leaves the entry blank after SetEmpty.
		if (result == null || result.guild_seq <= 0)
		{
			return;
		}

		if (SiegeManager.instance._dicGuildInfo.ContainsKey(result.guild_seq) == false)
		{
			// The callback only triggers a redraw. Refresh reads the guild from _dicGuildInfo
			// rather than from the callback argument, so if the guild is not in the dictionary at
			// that point, the entry stays blank.
			SiegeManager.instance.SendGuildInfo(delegate(GuildInfo guildinfo)
			{
				if (guildinfo != null)
				{
					Refresh(data, auctionIndex);
				}
			}, result.guild_seq);
		}
		else
		{
			Refresh(data, auctionIndex);
		}
	}

	void Refresh(SiegeManager.DATA data, int auctionIndex)
	{
		common.dto.siege_auction_result result = data._lstAuctionResult.Get(auctionIndex);
		if (result == null)
		{
			return;
		}

		GuildInfo guildInfo = SiegeManager.instance._dicGuildInfo.Get(result.guild_seq);
		if (guildInfo == null)
		{
			return;
		}

		_c._lblGuildName.text = guildInfo.guildname;
		_c._lblGuildMasterName.text = guildInfo.nickname;
		util.SetNationalFlag(_c._texFlag, guildInfo.mcc);

		// The bid currency is one global setting. JOY amounts are formatted as money, and every
		// other type is formatted with thousands separators.
		Define.ITEM_TYPE bidType = (Define.ITEM_TYPE)DataManager.instance._siegeBidInfo.bid_item_type;

		string strIconPath = StringManager.Instance().GetTextureNameFromItemType(bidType);
		UtilForNGUI.SetTexture2(_c._texBidPoint, strIconPath);

		if (bidType == Define.ITEM_TYPE.ITEM_TYPE_JOY)
		{
			_c._lblBidPoint.text = StringManager.Instance().GetStringFromMoney(result.total_bid_point, false);
		}
		else
		{
			_c._lblBidPoint.text = StringManager.Instance().GetStringThousandMarking(result.total_bid_point);
		}
	}
}
