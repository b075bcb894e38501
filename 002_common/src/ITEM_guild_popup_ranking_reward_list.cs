/*
 * Fills one ranking reward row with a member's nickname and a rank point string formatted by
 * StringManager from isOwnerGuild. Initialize runs InitComponent on every call, so callers need no
 * separate setup step.
 */
using UnityEngine;

public class ITEM_guild_popup_ranking_reward_list : MonoBehaviour
{
	UILabel _lblNick;
	UILabel _lblPoint;

	/// <summary>
	/// 초기화(1회)
	/// </summary>
	void InitComponent()
	{
		_lblNick = util.GetComponent<UILabel>(gameObject, "label_username");
		_lblNick.UseArial = true;
		_lblPoint = util.GetComponent<UILabel>(gameObject, "label_point");
	}

	/// <summary>
	/// 초기화
	/// </summary>
	/// <param name="info"></param>
	/// <param name="isOwnerGuild"></param>
	public void Initialize(GuildUserInfo info, bool isOwnerGuild)
	{
		InitComponent();

		_lblNick.text = info.nickname;
		_lblPoint.text = StringManager.Instance().GetGuildRankPointStr(info, isOwnerGuild);
	}
}
