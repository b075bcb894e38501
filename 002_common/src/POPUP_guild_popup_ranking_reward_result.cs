/*
 * Shows the reward received for the guild's weekly rank, built from a P_GC_USE_RANK_REWARD_GUILD
 * packet passed as the popup's arg. The header shows the own guild's rank, points and grade icon.
 * Four fixed slots under Grid hold the rank rewards in order, with the MVP reward in the last
 * slot, and slots whose mail seq is not positive are hidden.
 */
using UnityEngine;

public class POPUP_guild_popup_ranking_reward_result : POPUP_Base
{
	UIGrid _grid;
	UITexture _texGuildRankGradeIco;
	UILabel _lblGuildRank;
	UILabel _lblGuildRankPoint;

	/// <summary>
	/// Slots reward_guild1 to reward_guild4. The last one is reserved for the MVP mail.
	/// </summary>
	const int _itemCount = 4;
	POPUP_guild_popup_ranking_reward_result.Item[] _item = new POPUP_guild_popup_ranking_reward_result.Item[_itemCount];

	void InitComponent()
	{
		_grid = util.GetComponent<UIGrid>(gameObject, "Grid");
		_texGuildRankGradeIco = util.GetComponent<UITexture>(gameObject, "rank/bg/Texture");
		_lblGuildRank = util.GetComponent<UILabel>(gameObject, "rank/num");
		_lblGuildRankPoint = util.GetComponent<UILabel>(gameObject, "point/label");

		for (int i = 0; i < _itemCount; ++i)
		{
			_item[i] = util.Find(gameObject, "Grid/reward_guild" + (i + 1)).AddComponent<POPUP_guild_popup_ranking_reward_result.Item>();
		}

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		_cbClickBackBoard = OnButton_btn_ok;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");

		// The arg must be this packet type, otherwise the cast throws.
		P_GC_USE_RANK_REWARD_GUILD p = (P_GC_USE_RANK_REWARD_GUILD)_PopupInfo.arg;
		GuildInfo guild = GuildManager.instance._ownerGuildInfo;

		string strOrdinalNum = StringManager.GetOrdinalNumber(guild.rank);
		_lblGuildRank.text = strOrdinalNum;
		_lblGuildRankPoint.text = StringManager.Instance().GetStringFromMoney(guild.week_rankpoint);
		util.SetGuildRankIco(_texGuildRankGradeIco, guild.GetRankRewardGuildInfo());

		// Rank mails fill the slots in order, starting from the first.
		for (int i = 0; i < p.userMailInfo_rank.Length; ++i)
		{
			_item[i].Init(p.userMailInfo_rank[i]);
		}

		_item[_itemCount - 1].Init(p.userMailInfo_mvp);

		// Repositioned after the slots are shown or hidden.
		_grid.Reposition();
	}

	void OnButton_btn_ok(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	class Item : MonoBehaviour
	{
		UITexture _texIco;
		UILabel _lblCount;

		/// <summary>
		/// A seq of 0 or less marks an empty mail and hides the slot. Otherwise the icon texture
		/// and count label are derived from the item type, ID and value.
		/// </summary>
		public void Init(USER_MAIL_INFO info)
		{
			if (info.seq <= 0)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);
			_texIco = util.GetComponent<UITexture>(gameObject, "ico");
			_lblCount = util.GetComponent<UILabel>(gameObject, "item_count/label");

			string strTexName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.itemType, info.iteminfo_ID);
			UtilForNGUI.SetTexture2(_texIco, strTexName);
			_lblCount.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)info.itemType, info.itemValue, info.iteminfo_ID, false);
		}
	}
}
