// Another version's guild emblem charge popups, moved unchanged out of mercenary_popup_list.cs. Nothing
// opens them (no POPUPTYPE case names their prefabs) and they charge an emblem by (emblemID, preset),
// where this version's CG_CHARGE_GUILD_EMBLEM takes the guild-coin item (POPUP_guild_popup_emblem).
using GodLib;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Popup listing the charge presets of one guild emblem. It shows the selected preset's added
/// percent, its rewards, the charges left and the current charge bar, and it sends a charge request
/// after a confirmation popup. _PopupInfo.arg must be a GUIGuildEmblemInfo.
/// </summary>
public class POPUP_guild_popup_emblem_charge : POPUP_Base
{
	/// <summary>
	/// Limits InitComponent to one run per instance, so components are looked up and button
	/// listeners bound once even if OnInitialized runs again.
	/// </summary>
	bool _initialized = false;

	UILabel _lblChargePoint = null;
	UILabel _lblRewardItem = null;
	UILabel _lblRewardGuildPoint = null;

	UIGrid _grid = null;
	MojitoLocalize _mlremainCharge = null;

	List<ITEM_guild_popup_emblem_charge> _lstItemEmblemCharge = new List<ITEM_guild_popup_emblem_charge>();
	GUIGuildEmblemInfo info;

	GUILD_EMBLEM_CHARGE_INFO _chargeData = null;

	UIProgressBar _proEmblemCharge = null;
	/// <summary>
	/// Charges still allowed, computed in SetEmblemChargeInfo; OnButton_Charge stops when it is
	/// zero or less.
	/// </summary>
	private long _remainCount;

	/// <summary>
	/// Index of the selected preset in the emblem's full charge list; it starts at 0.
	/// </summary>
	int _CurrentPreset;

	void InitComponent()
	{
		_lblChargePoint = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/chargePoint"));
		_lblRewardItem = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/rewardLabel1"));
		_lblRewardGuildPoint = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/rewardLabel2"));
		_mlremainCharge = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "Anchor/set_nick/num"));
		_grid = util.GetComponent<UIGrid>(util.Find(gameObject, "Anchor/scrollView/grid"));

		_proEmblemCharge = util.GetComponent<UIProgressBar>(util.Find(gameObject, "Anchor/progress"));

		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_Charge;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		if (!_initialized)
		{
			InitComponent();

			_initialized = true;
		}
		MLog.Log("POPUP_guild_popup_emblem_charge popup OnInitialized: " + _PopupInfo.message);

		info = _PopupInfo.arg as GUIGuildEmblemInfo;

		SetEmblemChargeList();

		// On first open _CurrentPreset is 0, so element 0 of the preset list is shown; the item
		// list must already exist so every item receives the selection.
		SetEmblemChargeInfo(DataManager.instance._guildEmblemChargeMap[info.emblemID][_CurrentPreset], _CurrentPreset);

		_cbClickBackBoard = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void SetEmblemChargeList()
	{
		_lstItemEmblemCharge = new List<ITEM_guild_popup_emblem_charge>();

		// Builds one item per preset of the emblem, skipping entries whose addCharge is -1 or
		// lower.
		for (int i = 0; i < DataManager.instance._guildEmblemChargeMap[info.emblemID].Count; i++)
		{
			if (DataManager.instance._guildEmblemChargeMap[info.emblemID][i].addCharge <= -1)
			{
				continue;
			}

			GameObject goItem = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_EMBLEM_CHARGE") as GameObject;
			GameObject _go = ResourceManager.Instantiate(goItem, _grid.transform, _grid.gameObject.layer);

            ITEM_guild_popup_emblem_charge item = util.GetOrAddComponent<ITEM_guild_popup_emblem_charge>(_go);
            item.SetClickCb(SetEmblemChargeInfo);

            item._guildChargeInfo = DataManager.instance._guildEmblemChargeMap[info.emblemID][i];

            // The item keeps the preset's index in the full list, not its grid position, so after
            // a skipped entry the two differ; the selection and the send use this index.
            item._presetIndex = i;
            item.Initialize();
			_lstItemEmblemCharge.Add(item);
		}
	}

	public void SetEmblemChargeInfo(GUILD_EMBLEM_CHARGE_INFO chargeData, int presetIndex)
	{
		// Every item is given the chosen index through SetSelect.
		for (int i = 0; i < _lstItemEmblemCharge.Count; i++)
		{
			_lstItemEmblemCharge[i].SetSelect(presetIndex);
		}
		_chargeData = chargeData;
		_CurrentPreset = presetIndex;

		// Percent this preset adds, truncated: addCharge 25 against limitCharge 200 gives 25 / 200
		// * 100 = 12.5, shown as 12.
		double increaceValue = System.Math.Truncate((float)_chargeData.addCharge / (float)info.emblemLevelInfo.limitCharge * 100);
		_lblChargePoint.text = string.Format("충전 포인트 +{0}%", increaceValue);

		_lblRewardItem.text = string.Format("길드 상점 코인 x {0}", _chargeData.rewardInfo.reward_iteminfo_value);
		_lblRewardGuildPoint.text = string.Format("길드 활동 점수 x {0}", _chargeData.addDonatePoint);

		// The limitChargeCount of the emblem's current level (level 1 is index 0) minus the user's
		// chargeCount, e.g. 5 - 3 = 2 charges left.
		_remainCount = DataManager.instance._guildEmblemLevelMap[info.emblemID][info.level - 1].limitChargeCount - GuildManager.instance._guildUserDonateInfo.DicEmblemInfo[info.emblemID].chargeCount;
		_mlremainCharge.Set(_remainCount);

		float current = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[info.emblemID].charge;
		float max = DataManager.instance._guildEmblemLevelMap[info.emblemID][info.level - 1].limitCharge;
		// Bar fill is the guild emblem's current charge over the level's limitCharge, e.g. 150 /
		// 200 = 0.75.
		float barValue = current / max;
		_proEmblemCharge.value = barValue;
	}

	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// With no charges left it shows a toast; if CheckWallet fails it just returns; only after both
	/// checks pass is the OK/cancel confirmation shown, and OK sends the request.
	/// </summary>
	void OnButton_Charge(GameObject go)
	{
		if (_remainCount <= 0)
		{
			PopupManager.ShowToastID("non_emblem_energy_count");
			return;
		}

		if (!util.CheckWallet(_chargeData.chargeItemInfo.itemType, _chargeData.chargeItemInfo.itemValue))
		{
			return;
		}

		string strItem = StringManager.Instance().GetItemTypeString(_chargeData.chargeItemInfo.itemType) + _chargeData.chargeItemInfo.itemValue;
		string strQuestion = StringManager.Instance().Format("emblem_energy_charge_answer", strItem);
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			okAction = () =>
			{
				SendChargeEmblem();
			},
			message = strQuestion
		});
	}

	void SendChargeEmblem()
	{
		// Sends the preset as a 1-based number, so index 0 goes out as 1, and closes the popup
		// without waiting for a reply.
		NetworkProcess.Instance().Send_CG_CHARGE_GUILD_EMBLEM(info.emblemID, _CurrentPreset + 1);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}

/// <summary>
/// Confirmation toast for charging one emblem with the preset held in the GUIGuildEmblemInfo arg;
/// it fills the owner's charge-number display and hides it again whichever button closes it.
/// </summary>
public class POPUP_guild_toast_emblem_charge : POPUP_Base
{
    bool _initialized = false;

    UILabel _lblQuestion = null;
    UILabel _lblReward = null;

    GUIGuildEmblemInfo info;

    void InitComponent()
    {
        _lblQuestion = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/questionLabel");
        _lblReward = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/rewardLabel");

        UIEventListener.Get(util.Find(gameObject, "Anchor/PivotAni/btn_ok")).onClick = OnButton_Charge;
        UIEventListener.Get(util.Find(gameObject, "Anchor/PivotAni/btn_cancel")).onClick = OnButton_btn_close;

        // Sets the back board texture's alpha to 1/255, leaving it all but invisible.
        util.GetComponent<UITexture>(util.Find(gameObject, "back_board/Sprite")).alpha = (1f / 255f);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        if (!_initialized)
        {
            InitComponent();

            _initialized = true;
        }
        MLog.Log("POPUP_guild_popup_emblem_charge popup OnInitialized: " + _PopupInfo.message);

        info = _PopupInfo.arg as GUIGuildEmblemInfo;

        _cbClickBackBoard = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // Runs after info is read, since every value it shows comes from info.
        SetChargeInfo();
    }

    void SetChargeInfo()
    {
        string strItemCount = StringManager.Instance().GetItemCountString(info.emblemChargeInfo.chargeItemInfo.itemType, info.emblemChargeInfo.chargeItemInfo.itemValue, info.emblemChargeInfo.chargeItemInfo.itemInfoID);
        float current = info.emblemChargeInfo.addCharge;
        float max = info.emblemLevelInfo.limitCharge;
        float fPercent = current / max;
        // Added percent, truncated: addCharge 30 over limitCharge 200 is 0.15, shown as 15%.
        double dblPercent = System.Math.Truncate(fPercent * 100);
        
        string strItemReward = StringManager.Instance().GetItemCountString(info.emblemChargeInfo.rewardInfo);
        string strDonate = string.Format(StringManager.Instance().GetString("display_donate_point"), info.emblemChargeInfo.addDonatePoint);
        _lblQuestion.text = string.Format(StringManager.Instance().GetString("charge_percent_confirm"), strItemCount, dblPercent+"%");
        _lblReward.text = string.Format("{0} : {1}, {2}", StringManager.Instance().GetString("s3059"), strDonate, strItemReward);


        info.owner._goChargeNum.SetActive(true);
        util.GetComponent<UILabel>(info.owner._goChargeNum, "charge_num").text = "+" + dblPercent + "%";

        float fTemp = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[info.emblemID].charge;
        // fPercent now holds the guild emblem's current charge over the same limitCharge.
        fPercent = fTemp / max;
        util.GetComponent<UILabel>(info.owner._goChargeNum, "num").text = System.Math.Truncate(fPercent * 100) + "%";
        
        // Projected percent after this charge, capped at 100: a current 90% plus 15% gives 105,
        // shown as 100%.
        double nextTemp = System.Math.Truncate(fPercent * 100) + dblPercent;
        if(nextTemp > 100)
        {
            nextTemp = 100;
        }
        util.GetComponent<UILabel>(info.owner._goChargeNum, "next_num").text = nextTemp + "%";
    }

    void OnButton_Charge(GameObject obj)
    {
        // Sends info.chargePreset unchanged, then hides the owner's charge-number display before
        // closing.
        NetworkProcess.Instance().Send_CG_CHARGE_GUILD_EMBLEM(info.emblemID, info.chargePreset);
        info.owner._goChargeNum.SetActive(false);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        info.owner._goChargeNum.SetActive(false);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}

