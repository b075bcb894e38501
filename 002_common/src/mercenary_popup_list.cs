/*
 * Four NGUI components back guild and mercenary popups and a ranking reward row. The two search
 * popups trim the typed text and reject empty input with a toast. Otherwise they close themselves
 * and hand the text to callbacks that the opener passed in an ARG object through _PopupInfo.arg.
 * The donate popup runs in emblem mode when its arg is an ITEM_guild_emblem_list and in guild shop
 * mode otherwise, fills its labels from data tables and the inventory, and on confirmation sends a
 * network request and closes. The ranking row lays out rank labels, grade objects and a reward
 * effect from one RANK_REWARD_ASSET_INFO, where rank_id -1 marks a row with no rank.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;
using System;

public class POPUP_mercenary_popup_search_guild : POPUP_Base
{
	/// <summary>
	/// The opener supplies this object as _PopupInfo.arg; the search handler casts the arg to this
	/// type before invoking the callback.
	/// </summary>
	public class ARG
	{
		public Action<string> _actionSearch = null;
	}

	UIInput _uiInputSearchValue = null;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	void InitComponent()
	{
		_uiInputSearchValue = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/Input");
		// Caps typed input at 12 characters; trimming happens only when search is pressed.
		_uiInputSearchValue.characterLimit = 12;

		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_search")).onClick = OnButton_btn_search;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_close")).onClick = OnButton_btn_close;

		// The handler is passed by name as a string, so renaming OnButton_btn_close does not
		// update this registration.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnButton_btn_search(GameObject go)
	{
		string strSearch = _uiInputSearchValue.value.Trim();
		// Because the value was trimmed, whitespace-only input also lands here and the popup stays
		// open.
		if (0 >= strSearch.Length)
		{
			PopupManager.ShowToastID("r_account_error_1");
			return;
		}

		// The popup is closed before the callback runs, so the callback is free to open another
		// popup; the arg is still read from the _PopupInfo field afterwards.
		OnButton_btn_close(null);

		//액션
		if (((ARG)_PopupInfo.arg)._actionSearch != null)
			((ARG)_PopupInfo.arg)._actionSearch(strSearch);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}

public class POPUP_mercenary_popup_search_mercenary : POPUP_Base
{
	/// <summary>
	/// Holds one callback per search mode; the nickname toggle decides which one the search handler
	/// uses.
	/// </summary>
	public class ARG
	{
		public Action<string> _actionSearchNickName = null;
		public Action<long> _actionSearchUserKey = null;
	}

	UIToggle _uiToggleNickName = null;
	UIInput _uiInputSearchValue = null;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	void InitComponent()
	{
		_uiToggleNickName = util.GetComponent<UIToggle>(gameObject, "Anchor/moveObj/ToggleNickName");
		_uiInputSearchValue = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/Input");
		_uiInputSearchValue.characterLimit = 12;

		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_search")).onClick = OnButton_btn_search;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnButton_btn_search(GameObject go)
	{
		string strSearch = _uiInputSearchValue.value.Trim();
		if (0 >= strSearch.Length)
		{
			PopupManager.ShowToastID("r_account_error_1");
			return;
		}
		OnButton_btn_close(null);

		// Toggle on sends the raw trimmed text as a nickname. Toggle off parses it as a user key:
		// "12345" calls the key callback with 12345, while "abc" shows the error toast, after the
		// popup has already closed.
		if (_uiToggleNickName.value)
		{
			if (((ARG)_PopupInfo.arg)._actionSearchNickName != null)
				((ARG)_PopupInfo.arg)._actionSearchNickName(strSearch);
		}
		else
		{
			if (((ARG)_PopupInfo.arg)._actionSearchUserKey != null)
			{
				long searchKey;
				if (long.TryParse(strSearch, out searchKey))
					((ARG)_PopupInfo.arg)._actionSearchUserKey(searchKey);
				else
					PopupManager.ShowToastID("r_account_error_1");
			}
		}
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}

public class POPUP_guild_popup_donate : POPUP_Base
{
    /// <summary>
    /// Guards InitComponent so node lookups and close-button wiring happen once, while the rest of
    /// OnInitialized reruns on every call.
    /// </summary>
    bool _initialized = false;

	GameObject _goLabelShop = null;
	GameObject _goLabelEmblem = null;
	GameObject _goLabelShopDesc = null;
	GameObject _goLabelEmblemDesc = null;
	GameObject _goDonateButton = null;
	GameObject _goCloseButton = null;
	MojitoLocalize _mlDonatePoint = null;
    UILabel _lblGuildShopCoin = null;
    UILabel _lblFlameCount = null;
    UILabel _lblUseFlameCount = null;
    MojitoLocalize _mlDonateCount = null;

    ITEM_guild_emblem_list _emblemInfo = null;

	/// <summary>
	/// Chooses between emblem donation and guild shop donation for SetDonatePopUP and the donate
	/// button handler.
	/// </summary>
	bool isEmblem = false;

	public override void OnInitialized()
	{
		base.OnInitialized();

		if (!_initialized)
		{
			InitComponent();

			_initialized = true;
		}

		MLog.Log("POPUP_guild_popup_donate popup OnInitialized: " + _PopupInfo.message);

        // Reset before the cast so a previous emblem arg cannot carry over; `as` yields null for
        // any other arg type, which selects shop mode.
        isEmblem = false;
        _emblemInfo = _PopupInfo.arg as ITEM_guild_emblem_list;
        if (_emblemInfo != null)
        {
            isEmblem = true;
        }

		// Must run after isEmblem and _emblemInfo are set, since it reads both.
		SetDonatePopUP();

		// Clicking the back board closes the popup the same way as the close button.
		_cbClickBackBoard = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void InitComponent()
	{
		_goLabelShop = util.Find(gameObject, "Anchor/title_Bg/label_shop");
		_goLabelEmblem = util.Find(gameObject, "Anchor/title_Bg/label_emblem");

		_goLabelShopDesc = util.Find(gameObject, "Anchor/center/label_shop");
		_goLabelEmblemDesc = util.Find(gameObject, "Anchor/center/label_emblem");

		_goCloseButton = util.Find(gameObject, "btn_close");
		_goDonateButton = util.Find(gameObject, "Anchor/btn_donate");
		_mlDonatePoint = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "Anchor/center/label_guild_point"));
		_lblGuildShopCoin = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/center/label_guild_coin"));
		_lblFlameCount = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/set_nick/point/label"));
		_lblUseFlameCount = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/btn_donate/item_01/label"));
		_mlDonateCount = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "Anchor/set_nick/remain_num/label"));

		UIEventListener.Get(_goCloseButton).onClick = OnButton_btn_close;
	}

	/// <summary>
	/// Shows the title and description pair for the current mode, then fills donate point, reward,
	/// remaining count, owned item count and cost. The donate button's onClick is assigned, not
	/// added, so each call replaces the previous mode's handler.
	/// </summary>
	public void SetDonatePopUP()
	{
		_goLabelShop.SetActive(!isEmblem);
		_goLabelEmblem.SetActive(isEmblem);
		_goLabelShopDesc.SetActive(!isEmblem);
		_goLabelEmblemDesc.SetActive(isEmblem);

		if (isEmblem)
		{
			_mlDonatePoint.Set(_emblemInfo._emblemDonateInfo.addDonatePoint);
			_lblGuildShopCoin.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)_emblemInfo._emblemDonateInfo.rewardInfo.reward_ItemType, _emblemInfo._emblemDonateInfo.rewardInfo.reward_iteminfo_value, _emblemInfo._emblemDonateInfo.rewardInfo.reward_iteminfoID);
			// Remaining donations are the emblem level's limit minus this user's donate count for
			// that emblem; for example, limit 5 with 2 done shows 3.
			_mlDonateCount.Set(_emblemInfo._emblemLevelInfo.limitDonateCount - GuildManager.instance._guildUserDonateInfo.DicEmblemInfo[_emblemInfo._guildEmblemInfo.emblemID].donateCount);
			_lblFlameCount.text = GameGlobal.Instance().Inventory.GetOtherItemCount(_emblemInfo._emblemDonateInfo.donate_itemType, _emblemInfo._emblemDonateInfo.donate_itemInfoID).ToString();
			_lblUseFlameCount.text = string.Format("x{0}", _emblemInfo._emblemDonateInfo.donate_ItemValue);

			UIEventListener.Get(_goDonateButton).onClick = OnButton_donate_guild_emblem;
		}
		else
		{
            GUILD_SHOP_DONATE_INFO donateInfo = DataManager.instance._guildShopDonate;
			_mlDonatePoint.Set(donateInfo.addDonatePoint);
            _lblGuildShopCoin.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)donateInfo.rewardInfo.reward_ItemType, donateInfo.rewardInfo.reward_iteminfo_value, donateInfo.rewardInfo.reward_iteminfoID);
			// Shop level is 1-based while the level table is indexed from 0, so level 3 reads
			// entry 2; remaining is that entry's limit minus shopCount.
			_mlDonateCount.Set(DataManager.instance._guildShopLevel[(GuildManager.instance.GetGuildShopLevel()) - 1].limitDonateCount - GuildManager.instance._guildUserDonateInfo.shopCount);
            _lblFlameCount.text = GameGlobal.Instance().Inventory.GetOtherItemCount(donateInfo.donate_itemType, donateInfo.donate_itemInfoID).ToString();
            _lblUseFlameCount.text = string.Format("x{0}", donateInfo.donate_value);

			UIEventListener.Get(_goDonateButton).onClick = OnButton_donate_guild_shop;
		}
	}

	void OnButton_donate_guild_shop(GameObject go)
	{
        GUILD_SHOP_DONATE_INFO donateInfo = DataManager.instance._guildShopDonate;
        USER_ITEM_OTHER donateItem = GameGlobal.Instance().Inventory.GetOtherItem(donateInfo.donate_itemType, donateInfo.donate_itemInfoID);
		// A missing inventory entry or a count of zero both stop here with a toast before any
		// confirmation is shown.
		if (donateItem == null || donateItem.value == 0)
		{
			PopupManager.ShowToastID("non_donate_item");
			return;
		}
		// The shop check blocks only when shopCount equals the current level's limit.
		if (GuildManager.instance._guildUserDonateInfo.shopCount == (DataManager.instance._guildShopLevel[(GuildManager.instance.GetGuildShopLevel()) - 1].limitDonateCount))
		{
			PopupManager.ShowToastID("non_donate_count");
			return;
		}

        // The request is sent only from the OK action; cancelling leaves this donate popup open.
        string strQuestion = StringManager.Instance().Format("guildshop_donate_answer", StringManager.Instance().GetItemCountString(donateInfo.donate_itemType, donateInfo.donate_value, donateInfo.donate_itemInfoID));
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			okAction = () =>
			{
				// The inventory entry found above is captured by the lambda, and its seq
				// identifies the item in the request.
				SendDonateGuidShop(donateItem);
			},
			message = strQuestion
		});
	}

	void SendDonateGuidShop(USER_ITEM_OTHER donateItme)
	{
		// The request is sent and the popup closes at once; this class does not handle the
		// server's reply.
		NetworkProcess.Instance().Send_CG_DONATE_GUILD_SHOP(donateItme.seq);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_donate_guild_emblem(GameObject go)
	{
        USER_ITEM_OTHER donateItem = GameGlobal.Instance().Inventory.GetOtherItem(_emblemInfo._emblemDonateInfo.donate_itemType, _emblemInfo._emblemDonateInfo.donate_itemInfoID);
		if (donateItem == null || donateItem.value == 0)
        {
			PopupManager.ShowToastID("non_donate_item");
			return;
		}

		// Blocks once this emblem's donate count has reached or passed the level's limit.
		if (_emblemInfo._emblemLevelInfo.limitDonateCount <= GuildManager.instance._guildUserDonateInfo.DicEmblemInfo[_emblemInfo._guildEmblemInfo.emblemID].donateCount)
		{
			PopupManager.ShowToastID("non_donate_count");
			return;
		}

        string strQuestion = StringManager.Instance().Format("emblem_donate_answer", 
            StringManager.Instance().GetString(_emblemInfo._guildEmblemInfo.nameStringIndex),
            StringManager.Instance().GetItemCountString(_emblemInfo._emblemDonateInfo.donate_itemType, _emblemInfo._emblemDonateInfo.donate_ItemValue, _emblemInfo._emblemDonateInfo.donate_itemInfoID));
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			okAction = () =>
			{
				SendEmblemDonate(donateItem);
			},
			message = strQuestion
		});
	}

	void SendEmblemDonate(USER_ITEM_OTHER donateItem)
	{
		NetworkProcess.Instance().Send_CG_DONATE_GUILD_EMBLEM(_emblemInfo._guildEmblemInfo.emblemID, donateItem.seq);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}

/// <summary>
/// Fills one row of the ranking reward list; Initialize must be called with the row's data before
/// the row is shown.
/// </summary>
public class ITEM_lobby_popup_ranking_reward_asset_list : MonoBehaviour
{
    private RANK_REWARD_ASSET_INFO _rewardAssetInfo = null;
    private RewardItem _rewardItem = null;

    // 내꺼일 때
    private GameObject _goRankHigh = null;
    private GameObject _goRankCapital = null;
    private GameObject _goCurrentGrade = null;

    // 오른쪽
    private UILabel _lblRankDisp = null;
    private GameObject _goRankDispEmpty = null;

    // 상단 랭킹
    private GameObject _goRankGradeCapital = null;
    private UITexture _texRankCapital = null;
    private UILabel _lblRankCapitalGrand = null;
    private UILabel _lblRankCapitalFirst = null;

    // 그레이드
    private GameObject[] _goGrade = new GameObject[4];

    /// <summary>
    /// Runs on every Initialize call, so lookups repeat and a fresh RewardItem replaces the
    /// previous one.
    /// </summary>
    private void InitComponent()
    {
        _goRankGradeCapital = util.Find(gameObject, "Panel/grade_capital");
        _texRankCapital = util.GetComponent<UITexture>(_goRankGradeCapital, "ico_rank");
        _lblRankCapitalFirst = util.GetComponent<UILabel>(_goRankGradeCapital, "RankFirst");
        _lblRankCapitalGrand = util.GetComponent<UILabel>(_goRankGradeCapital, "Rank");

        _lblRankDisp = util.GetComponent<UILabel>(gameObject, "Panel/record_tit/lblRank");
        _goRankDispEmpty = util.Find(gameObject, "Panel/record_tit/lblRankEmpty");

        _goCurrentGrade = util.Find(gameObject, "Panel/now");

        _goRankHigh = util.Find(gameObject, "Panel/record_tit/rankHigh");
        _goRankCapital = util.Find(gameObject, "Panel/record_tit/rankCapital");

        _goGrade[0] = util.Find(gameObject, "Panel/grade/grand");
        _goGrade[1] = util.Find(gameObject, "Panel/grade/master");
        _goGrade[2] = util.Find(gameObject, "Panel/grade/pro");
        _goGrade[3] = util.Find(gameObject, "Panel/grade/rookie");

        _rewardItem = new RewardItem();
        _rewardItem._Go = util.Find(gameObject, "Panel/reward");
        _rewardItem._GoEffectA = util.Find(_rewardItem._Go, "effect_a");
        _rewardItem._GoEffectB = util.Find(_rewardItem._Go, "effect_b");
    }

    public void Initialize(RANK_REWARD_ASSET_INFO info, bool isMyInfo = false)
    {
        // Components must be looked up before the info is stored and the grade and reward setters
        // read it.
        InitComponent();

        _rewardAssetInfo = info;
        SetGradeInfo(isMyInfo);
        SetRewardInfo();
    }

    bool IsFirstRank()
    {
        return _rewardAssetInfo.rank_id == 1;
    }

    /// <summary>
    /// A rank counts as last when the reward map has no entry for the next id; with ids 1 to 10, id
    /// 10 is last.
    /// </summary>
    bool IsLastRank()
    {
        return !DataManager.instance._rankRewardAssetInfoMap.ContainsKey(_rewardAssetInfo.rank_id + 1);
    }

    void SetGradeInfo(bool isMyInfo)
    {
        UtilForNGUI.SetTexture2(_texRankCapital, StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.RANK_ICON, _rewardAssetInfo.displayResource));


        // A rank_id of -1 hides every rank and grade element, clears the rank text and shows the
        // empty label instead; SetRewardInfo stops early for the same value.
        if (_rewardAssetInfo.rank_id == -1)
        {
            _goCurrentGrade.SetActive(false);

            _goRankHigh.SetActive(false);
            _goRankCapital.SetActive(false);

            _goRankGradeCapital.SetActive(false);

            for (int i = 0; i < _goGrade.Length; i++)
            {
                _goGrade[i].SetActive(false);
            }

            _lblRankDisp.text = string.Empty;
            _goRankDispEmpty.SetActive(true);
            return;
        }

        _goRankDispEmpty.SetActive(false);

        // The current-grade marker appears only on the player's own row.
        _goCurrentGrade.SetActive(isMyInfo);

        bool IsLast = IsLastRank();
        _goRankHigh.SetActive(!IsLast);
        // Exactly one of the high and capital markers is shown, depending on whether this is the
        // last rank.
        _goRankCapital.SetActive(IsLast);

        // A positive rank_min gives a formatted range: 3..3 passes one number, 4..10 passes both.
        // Without a positive rank_min, only the last rank shows its plain string and other rows
        // stay blank.
        if (_rewardAssetInfo.rank_min > 0)
        {
            if (_rewardAssetInfo.rank_min == _rewardAssetInfo.rank_max)
            {
                _lblRankDisp.text = StringManager.Instance().GetSpecialString(_rewardAssetInfo.rankStringIndex, _rewardAssetInfo.rank_min);
            }
            else
            {
                _lblRankDisp.text = StringManager.Instance().GetSpecialString(_rewardAssetInfo.rankStringIndex, _rewardAssetInfo.rank_min, _rewardAssetInfo.rank_max);
            }
        }
        else
        {
            if (IsLastRank())
            {
                _lblRankDisp.text = StringManager.Instance().GetString(_rewardAssetInfo.rankStringIndex);
            }
            else
            {
                _lblRankDisp.text = string.Empty;
            }
        }

        int GradeIndex = _rewardAssetInfo.grade - 1;
        util.Unused(GradeIndex);
        for (int i = 0; i < _goGrade.Length; i++)
        {
            _goGrade[i].SetActive(false);
        }

        // The "first" label shows when the range starts at 1, for example min 1 and max 3 shows
        // "3"; both labels receive rank_max.
        _lblRankCapitalFirst.gameObject.SetActive(_rewardAssetInfo.rank_min == 1);
        _lblRankCapitalFirst.text = _rewardAssetInfo.rank_max.ToString();

        // Reads the activeSelf value just set, so exactly one of the two capital labels ends up
        // visible.
        _lblRankCapitalGrand.gameObject.SetActive(!_lblRankCapitalFirst.gameObject.activeSelf);
        _lblRankCapitalGrand.text = _rewardAssetInfo.rank_max.ToString();
    }

    void SetRewardInfo()
    {
        // Hidden first so every path starts from a hidden reward. view_effect 1 shows effect A, 2
        // shows effect B, and 0 or any other value leaves the reward hidden.
        _rewardItem._Go.SetActive(false);

        if (_rewardAssetInfo.rank_id == -1)
        {
            return;
        }

        if (_rewardAssetInfo.view_effect == 0)
        {
            _rewardItem._Go.gameObject.SetActive(false);
        }
        else if (_rewardAssetInfo.view_effect == 1)
        {
            _rewardItem._Go.SetActive(true);
            _rewardItem._GoEffectA.SetActive(true);
            _rewardItem._GoEffectB.SetActive(false);
        }
        else if (_rewardAssetInfo.view_effect == 2)
        {
            _rewardItem._Go.SetActive(true);
            _rewardItem._GoEffectA.SetActive(false);
            _rewardItem._GoEffectB.SetActive(true);
        }
    }

    /// <summary>
    /// Groups the reward root with its two effect children so SetRewardInfo can toggle them
    /// together.
    /// </summary>
    class RewardItem
    {
        public GameObject _Go;
        public GameObject _GoEffectA;
        public GameObject _GoEffectB;
    }
}
