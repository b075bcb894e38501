/*
 * Fills one guild row in the mercenary market with flag, names, rank, and grade icon. Accepting
 * asks for confirmation first, then passes this row's guild to the caller's action.
 */
using UnityEngine;

public class ITEM_mercenary_popup_market_guild_list : MonoBehaviour
{
	GuildInfo _guildInfo;
	System.Action<GuildInfo> _requestAction;

	public void Initialize(GuildInfo requestedGuildInfo, bool isSearchResult, System.Action<GuildInfo> requestAction)
	{
		_guildInfo = requestedGuildInfo;
		_requestAction = requestAction;

		// 국가 MCC
		UITexture mcc = util.GetComponent<UITexture>(gameObject, "national_flag/flag");
		util.SetNationalFlag(mcc, requestedGuildInfo.mcc, false);

		// 길드명
		UILabel guildname = util.GetComponent<UILabel>(gameObject, "name/label_guildname");
		guildname.text = requestedGuildInfo.guildname;

		// 길드장 이름
		UILabel nickname = util.GetComponent<UILabel>(gameObject, "name/label_name");
		nickname.text = requestedGuildInfo.nickname;

		// 등급
		UILabel rank = util.GetComponent<UILabel>(gameObject, "rank/label_num");
		string ordinalNumber = StringManager.GetOrdinalNumber(requestedGuildInfo.rank);
		// A rank of zero or less shows "-" instead of an ordinal.
		rank.text = requestedGuildInfo.rank > 0 ? StringManager.Instance().GetSpecialString("r_RankStringIndex2", ordinalNumber) : "-";

		// 등급 아이콘
		UITexture gradeIcon = util.GetComponent<UITexture>(gameObject, "grade/Texture");
		util.SetGuildRankIco(gradeIcon, requestedGuildInfo.GetRankRewardGuildInfo());

		// 용병 신청 승락 버튼
		GameObject backBtn = util.Find(gameObject, "btn_accept");
		backBtn.SetActive(false);

		// The accept button is shown only in MER_APPLY_MARKET state, but its click handler is
		// attached in every state.
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_APPLY_MARKET)  // 용병 가능 상태이면
		{
			backBtn.SetActive(true);  // 버튼 표시
		}

		UIEventListener.Get(backBtn).onClick = OnButton_btn_accept;


		GameObject list_select = util.Find(gameObject, "list_select");
		if (list_select != null)
		{
			list_select.SetActive(isSearchResult);
		}
	}

	void OnButton_btn_accept(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = string.Format(StringManager.Instance().GetString("DO_ACCEPT_MERCENARY_REQ"), _guildInfo.guildname),
			okAction = () =>
			{
				// Runs only after OK. A null action is skipped.
				if (_requestAction != null) _requestAction.Invoke(_guildInfo);
			}
		});
	}
}
