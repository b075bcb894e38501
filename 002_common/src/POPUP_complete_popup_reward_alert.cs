/*
 * Shows the reward a completed action granted, with an OK step that runs the caller's okAction
 * once before closing. The argument is a List<object>: the first entry is the REWARD_ITEM_INFO,
 * and the third entry, when present, is a string key for the count text. A list longer than three
 * switches to the bonus title. OnInitialized sets up the icon, picks a display name by item type
 * and hands it to SetRewardCount, which chooses the label text.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_complete_popup_reward_alert : POPUP_Base
{
	/// <summary>
	/// Selects which guide label SelectGuildLabel controls; that method always sets the two labels
	/// to opposite visibility.
	/// </summary>
	public enum Guide
	{
		Compelete,
		EditionCard,
	}

	private ITEM_alltype_icon _allType;
	private UILabel _lblItemCount;
	private UILabel _lblMailGuildeComment;
	private UILabel _lblEditionCardGuideComment;

	private GameObject _goChracterBuffStat;
	private GameObject _goRewardTitle;
	private GameObject _goBonusRewardTitle;

	private void InitComponent()
	{
		_allType = util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE").Instance.AddComponent<ITEM_alltype_icon>();
		_goRewardTitle = util.Find(gameObject, "complete_reward");
		_goBonusRewardTitle = util.Find(gameObject, "complete_bonus");
		_lblMailGuildeComment = util.Find(gameObject, "Label").GetComponent<UILabel>();
		_lblEditionCardGuideComment = util.Find(gameObject, "Label_edition").GetComponent<UILabel>();
		// Runs after both guide labels are found because SelectGuildLabel reads them; the mail
		// guide starts visible and the edition card guide starts hidden.
		SelectGuildLabel(Guide.Compelete, true);
		_lblItemCount = util.GetComponent<UILabel>(gameObject, "Label_reward");
		_goChracterBuffStat = util.Find(gameObject, "pivot_character_stat_info");

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;

		// back button event 
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");

		// Clicking the back board takes the same path as the OK button.
		_cbClickBackBoard = OnButton_btn_ok;
	}

	private void OnButton_btn_ok(GameObject btn_obj)
	{
		// okAction is cleared after it runs, so if both the back key and the OK button fire, the
		// action still runs only once.
		if (_PopupInfo.okAction != null)
		{
			_PopupInfo.okAction();
			_PopupInfo.okAction = null;
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		List<object> item_type_data = _PopupInfo.arg as List<object>;
		REWARD_ITEM_INFO reward_item_info = item_type_data[0] as REWARD_ITEM_INFO;
		string count_string_index = string.Empty;
		// With two or fewer entries the key stays empty, and SetRewardCount falls back to its
		// default texts.
		if (item_type_data.Count > 2)
		{
			count_string_index = item_type_data[2] as string ?? string.Empty;
		}

		// 21.03.11 - 본품 리워드 타이틀 체크.
		_goRewardTitle.SetActive(true);

		// 21.03.11 - 보상 출력 타이틀 설정.
		if(item_type_data.Count > 3) // 보너스 보상 전달이 있는 경우.
        {
			// For example, a four-entry list hides the regular title and shows the bonus title;
			// with three entries the regular title stays and only the key from the third entry is
			// used.
			_goRewardTitle.SetActive(false);
			_goBonusRewardTitle.SetActive(true);
		}

		_goChracterBuffStat.SetActive(false);

		_allType.Initialize(reward_item_info);

		// A character ticket whose ticket entry names a character (itemCharacterID above zero) is
		// shown as that character: the name goes into the count text, buff stats are shown, and
		// the icon is reinitialized as a character with the ticket's grade. Without such an entry
		// it falls back to plain ticket text.
		if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
		{
			ITEM_CHARACTER_TICKET ticket = null;
			ITEM_CHARACTER character = null;

			if (DataManager.instance._itemCharacterTicketMap.ContainsKey(reward_item_info.reward_iteminfoID))
			{
				ticket = DataManager.instance._itemCharacterTicketMap[reward_item_info.reward_iteminfoID];
			}

			if (ticket != null && ticket.itemCharacterID > 0)
			{
				DataManager.instance.GetItemInfo(ticket.itemCharacterID, out character);
				string character_name = StringManager.Instance().GetString(character.nameIndex);
				SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, character_name, reward_item_info, count_string_index);
				util.ShowBuffStat(_goChracterBuffStat, reward_item_info.reward_iteminfoID, _allType.GetCharacterDepth(), true);
				_allType.Initialize((short)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, character.itemInfoID, ticket.itemCharacterGrade);
			}else
			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET, null, reward_item_info, count_string_index);
		}
		else if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
		{
			ITEM_SKILLCARD item;
			DataManager.instance.GetItemInfo(reward_item_info.reward_iteminfoID, out item);
			string skillcardName = StringManager.Instance().GetString(item.nameStrID);

			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillcardName, reward_item_info, count_string_index);
		}
		else if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
		{
			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, null, reward_item_info, count_string_index);
		}
		// 21.07.29 - 굿즈 및 굿즈 티켓 타입에 대한 스트링 딜레이 구문 추가.
		else if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
		{
			ITEM_GOODS item;
			DataManager.instance.GetItemInfo(reward_item_info.reward_iteminfoID, out item);
			string goodsName = StringManager.Instance().GetString(item.name);

			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_GOODS, goodsName, reward_item_info, count_string_index);
		}
		else if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET)
		{
			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET, null, reward_item_info, count_string_index);
		}
		else if (reward_item_info.reward_ItemType == (short)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET)
        {
			SetRewardCount(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET, null, reward_item_info, count_string_index);
		}
		else
		{
			// Other types pass their raw type through, so SetRewardCount's JOY and DICE_DUST cases
			// are reached only from here.
			SetRewardCount((Define.ITEM_TYPE)reward_item_info.reward_ItemType, null, reward_item_info, count_string_index);
		}
	}

	/// <summary>
	/// With a non-empty key, the key's string is formatted with the name for characters and skill
	/// cards, with money formatting for JOY, and with thousand separators for every other type.
	/// Without a key, dice dust uses a fixed string with the raw value, characters get empty text,
	/// and the rest use GetItemCountString.
	/// </summary>
	private void SetRewardCount(Define.ITEM_TYPE item_type, object arg, REWARD_ITEM_INFO reward_item_info, string count_string_index)
	{
		// Throws if count_string_index is null; OnInitialized passes an empty string when arg[2] is not a string.
		if (count_string_index.Length > 0)
		{
			if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER || item_type == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
			{
				this._lblItemCount.text = string.Format(StringManager.Instance().GetString(count_string_index), arg);
			}
			else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_JOY)
			{
				this._lblItemCount.text = string.Format(StringManager.Instance().GetString(count_string_index), StringManager.Instance().GetStringFromMoney(reward_item_info.reward_iteminfo_value, false));
			}
			else
			{
				this._lblItemCount.text = string.Format(StringManager.Instance().GetString(count_string_index), StringManager.Instance().GetStringThousandMarking(reward_item_info.reward_iteminfo_value));
			}
		}
		else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST)
		{
			this._lblItemCount.text = string.Format(StringManager.Instance().GetString("shop_0337"), reward_item_info.reward_iteminfo_value);
		}
		else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			this._lblItemCount.text = string.Empty;
		}
		else
		{
			this._lblItemCount.text = StringManager.Instance().GetItemCountString(reward_item_info, false);
		}
	}

	/// <summary>
	/// The flag chooses which label of the pair is visible: Compelete with true shows the mail
	/// guide and hides the edition label, EditionCard with true does the reverse, and false swaps
	/// each case.
	/// </summary>
	public void SelectGuildLabel(Guide state, bool flag)
	{
		switch (state)
		{
			case Guide.Compelete:
				_lblMailGuildeComment.gameObject.SetActive(flag);
				_lblEditionCardGuideComment.gameObject.SetActive(!flag);
				break;
			case Guide.EditionCard:
				_lblMailGuildeComment.gameObject.SetActive(!flag);
				_lblEditionCardGuideComment.gameObject.SetActive(flag);
				break;
		}
	}
}
