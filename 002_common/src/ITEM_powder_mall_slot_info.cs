/*
 * Shows one slot of a shop list. InitComponent must run first. It caches the child widgets and
 * picks the normal or VIP name label from vip_flag. It then hides the sold-out, lock and list
 * panels and shows the character, skill-card or item panel that fits the reward type, binding that
 * panel's view button. The caller then fills the slot through SetName, SetTexture and SetCount,
 * sets prices with SetSlotCost and SetItemCost, and switches its state with SetSlotOpen and
 * SetSoldOut. A character ticket whose table entry names a character is shown as that character in
 * the panel, name, texture and view popup.
 */
using GodLib;
using UnityEngine;

public class ITEM_powder_mall_slot_info : MonoBehaviour
{
    GameObject _go_normal;
    GameObject _go_vip;

    UILabel _ui_label_name;
    UITexture _ui_texture_img;
    UILabel _ui_label_count;

    GameObject _go_item_buy;
    UITexture _ui_texture_cost_type;
    UILabel _ui_label_cost;

    GameObject _go_sold_out;

    GameObject _go_lock;
    GameObject _go_slot_buy;
    UITexture _ui_texture_slot_cost_type;
    UILabel _ui_label_slot_cost;

    GameObject _go_character;
    GameObject _go_item;
    GameObject _go_skill_card;
    /// <summary>
    /// Holds one star marker per grade: index 0 is the 2star child and index 4 is the 6star child.
    /// </summary>
    GameObject[] _go_skill_card_grade = new GameObject[5];

    /// <summary>
    /// Stays null for reward types that have no view button. SetSlotOpen and SetSoldOut check for
    /// null before they use it.
    /// </summary>
    GameObject _go_btn_view;

    /// <summary>
    /// The reward this slot shows. The Set methods and both view handlers read from it.
    /// </summary>
    REWARD_ITEM_INFO _reward_item_info;

    public void InitComponent(REWARD_ITEM_INFO reward_item_info, int vip_flag)
    {
        _reward_item_info = reward_item_info;

        _go_normal = util.Find(this.gameObject, "box/normal");
        _go_vip = util.Find(this.gameObject, "box/vip");
        // A vip_flag of 1 selects the VIP box and its name label. Any other value selects the
        // normal box.
        if (vip_flag == 1)
        {
            _ui_label_name = util.GetComponent<UILabel>(this.gameObject, "box/vip/name");

            _go_normal.SetActive(false);
            _go_vip.SetActive(true);
        }
        else
        {
            _ui_label_name = util.GetComponent<UILabel>(this.gameObject, "box/normal/name");

            _go_normal.SetActive(true);
            _go_vip.SetActive(false);
        }

        _ui_label_count = util.GetComponent<UILabel>(this.gameObject, "box/num/Label");

        _go_sold_out = util.Find(this.gameObject, "sold_out");
        _go_sold_out.SetActive(false);

        _go_lock = util.Find(this.gameObject, "lock");
        _go_slot_buy = util.Find(_go_lock, "btn_buy");
        _ui_texture_slot_cost_type = util.GetComponent<UITexture>(_go_slot_buy, "background/Sprite");
        _ui_label_slot_cost = util.GetComponent<UILabel>(_go_slot_buy, "background/Cost");
        // The lock overlay starts hidden. Only SetSlotOpen(false) shows it again.
        _go_lock.SetActive(false);

        _go_character = util.Find(this.gameObject, "box/character_list");
        _go_character.SetActive(false);
        _go_item = util.Find(this.gameObject, "box/item_list");
        _go_item.SetActive(false);
        _go_skill_card = util.Find(this.gameObject, "box/skillcard_list");
        _go_skill_card.SetActive(false);
        // i runs from 2 to 6, so array index i - 2 runs from 0 to 4. All markers stay hidden until
        // a skill-card reward turns one on.
        for (int i = 2; i < 7; ++i)
        {
            _go_skill_card_grade[i - 2] = util.Find(this.gameObject, string.Format("box/skillcard_list/skillcard/{0}star", i));
            _go_skill_card_grade[i - 2].SetActive(false);
        }

        _go_item_buy = util.Find(this.gameObject, "btn_buy");
        _ui_texture_cost_type = util.GetComponent<UITexture>(this.gameObject, "btn_buy/background/Sprite");
        _ui_label_cost = util.GetComponent<UILabel>(this.gameObject, "btn_buy/background/Cost");

        // Cleared first, so reward types that never reach a view-button branch leave it null.
        _go_btn_view = null;

        // Each reward type shows one panel and reads its image texture from that panel. Only
        // characters, tickets that name a character, and skill cards get a view button with a
        // click handler.
        if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            _go_character.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/character_list");
            _go_btn_view = util.Find(this.gameObject, "box/character_list/btn_view");
            UIEventListener.Get(_go_btn_view).onClick = OnButton_btn_view_character;
        }
        else if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
        {
            // Ticket을 상점에서 보여줄 때 대부분 일러스트를 보여줘야 하지 때문에 일반 TICKeT_CHARACTER의 FULL_TEXTURE 값을 character 값을 우선으로 Get합니다.
            // 다른 곳의 FULL_TEXTURE
            // 추가 예외상황으로 들어왔을 때 캐릭터 티켓이라도 Item으로 넣어줘야 할 때가 있습니다 이 경우는 itemCharacterID로 체크합니다. 
            if (DataManager.instance._itemCharacterTicketMap.ContainsKey(reward_item_info.reward_iteminfoID) && 0 < DataManager.instance._itemCharacterTicketMap[reward_item_info.reward_iteminfoID].itemCharacterID)
            {
                // Applies when the ticket id is in the ticket map and its itemCharacterID is above
                // 0. The ticket then looks like that character. A ticket that is missing from the
                // map, or names no character, falls back to the item panel.
                _go_character.SetActive(true);
                _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/character_list");

                _go_btn_view = util.Find(this.gameObject, "box/character_list/btn_view");
                UIEventListener.Get(_go_btn_view).onClick = OnButton_btn_view_character;
            }
            else
            {
                _go_item.SetActive(true);
                _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/item_list");
            }
        }
        else if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            _go_skill_card.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/skillcard_list/skillcard/Texture_card");

            ITEM_SKILLCARD itemInfo;
            DataManager.instance.GetItemInfo(reward_item_info.reward_iteminfoID, out itemInfo);
            // Levels of 6 or more are clamped to 6, and index grade - 2 picks the marker. Level 3
            // gives index 1, and level 8 becomes 6, which gives index 4.
            int grade = (itemInfo.level >= 6) ? 6 : itemInfo.level;
            _go_skill_card_grade[grade - 2].SetActive(true);

            _go_btn_view = util.Find(this.gameObject, "box/skillcard_list/btn_view");
            UIEventListener.Get(_go_btn_view).onClick = OnButton_btn_view_skillcard;
        }
        else if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET)
        {
            _go_item.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/item_list");
        }
        else if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
        {
            _go_item.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/item_list");
        }
        else if (reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
        {
            _go_item.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/item_list");
        }
        else
        {
            _go_item.SetActive(true);
            _ui_texture_img = util.GetComponent<UITexture>(this.gameObject, "box/item_list");
        }
    }
    public void SetName()
    {
        // Starts from the generic name for the type and id. A ticket that names a character, or a
        // skill card, then replaces it with the name string from its own table entry.
        string item_name = StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)_reward_item_info.reward_ItemType, _reward_item_info.reward_iteminfoID);
        // Ticket은 TicketName이 아닌 캐릭터 아이디를 체크한다.
        if (_reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
        {
            if (DataManager.instance._itemCharacterTicketMap.ContainsKey(_reward_item_info.reward_iteminfoID))
            {
                ITEM_CHARACTER_TICKET itemInfo = DataManager.instance._itemCharacterTicketMap[_reward_item_info.reward_iteminfoID];

                // A ticket with itemCharacterID 0 or less keeps the generic name.
                if (0 < itemInfo.itemCharacterID)
                {
                    ITEM_CHARACTER characterInfo;
                    DataManager.instance.GetItemInfo(itemInfo.itemCharacterID, out characterInfo);
                    item_name = StringManager.Instance().GetString(characterInfo.nameIndex);
                }
            }
        }
        else if (_reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            ITEM_SKILLCARD itemInfo;
            DataManager.instance.GetItemInfo(_reward_item_info.reward_iteminfoID, out itemInfo);
            item_name = StringManager.Instance().GetString(itemInfo.nameStrID);
        }

        _ui_label_name.text = item_name;
    }
    public void SetTexture()
    {
        // Starts from the generic texture for the type and id. The ticket and skill-card branches
        // below replace it.
        string texture_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_reward_item_info.reward_ItemType, _reward_item_info.reward_iteminfoID);

        // Ticket은 TicketType이 아닌 캐릭터 ID의 텍스쳐네임을 붙여줍니다. 
        if (_reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
        {
            if (DataManager.instance._itemCharacterTicketMap.ContainsKey(_reward_item_info.reward_iteminfoID) && 0 < DataManager.instance._itemCharacterTicketMap[_reward_item_info.reward_iteminfoID].itemCharacterID)
            {
                ITEM_CHARACTER_TICKET itemInfo = DataManager.instance._itemCharacterTicketMap[_reward_item_info.reward_iteminfoID];

                ITEM_CHARACTER characterInfo;
                DataManager.instance.GetItemInfo(itemInfo.itemCharacterID, out characterInfo);
                // The texture name is "Sprite" followed by the character's portraitName.
                texture_name = string.Format("Sprite{0}", characterInfo.portraitName);
            }
            else
            {
                ITEM_CHARACTER_TICKET itemInfo;
                DataManager.instance.GetItemInfo(_reward_item_info.reward_iteminfoID, out itemInfo);

                texture_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_reward_item_info.reward_ItemType, _reward_item_info.reward_iteminfoID);
            }
        }
        else if (_reward_item_info.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            ITEM_SKILLCARD itemInfo;
            DataManager.instance.GetItemInfo(_reward_item_info.reward_iteminfoID, out itemInfo);
            // Skill cards use the full texture built from the card's spriteName, not the generic
            // item texture.
            texture_name = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, itemInfo.spriteName);
        }

        UtilForNGUI.SetTexture2(_ui_texture_img, texture_name);
    }
    public void SetCount()
    {
        // Formats the reward amount as a count string for its item type.
        _ui_label_count.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)_reward_item_info.reward_ItemType, _reward_item_info.reward_iteminfo_value);
    }
    public void SetSlotCost(int item_type, long cost)
    {
        // The cost icon comes from the currency type with id 0, and the label formats the cost as
        // a count of that type. This price sits on the lock's buy button. SetItemCost does the
        // same for the main buy button.
        string texture_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)item_type, 0);
        UtilForNGUI.SetTexture2(_ui_texture_slot_cost_type, texture_name);

        _ui_label_slot_cost.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)item_type, cost);
    }
    public void SetItemCost(int item_type, long cost)
    {
        string texture_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)item_type, 0);
        UtilForNGUI.SetTexture2(_ui_texture_cost_type, texture_name);

        _ui_label_cost.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)item_type, cost);
    }
    public void SetSlotOpen(bool open)
    {
        // A closed slot shows the lock and its buy button and hides the item buy button and the
        // view button. An open slot does the opposite.
        _go_lock.SetActive(!open);
        _go_slot_buy.SetActive(!open);
        _go_item_buy.SetActive(open);

        if (_go_btn_view != null)
        {
            _go_btn_view.SetActive(open);
        }
    }
    public void SetSoldOut(bool sold_out)
    {
        _go_sold_out.SetActive(sold_out);
        // Sold out hides the lock and both buy buttons. Passing false hides the overlay and shows
        // the view button again, but leaves the buy buttons and lock as they were, so SetSlotOpen
        // decides them.
        if (sold_out == true)
        {
            _go_slot_buy.SetActive(false);
            _go_item_buy.SetActive(false);
            _go_lock.SetActive(false);
        }

        if (_go_btn_view != null)
        {
            _go_btn_view.SetActive(!sold_out);
        }
    }

    void OnButton_btn_view_character(GameObject btn_view)
    {
        ITEM_CHARACTER_TICKET itemInfo = null;

        // Acts only when the reward id is in the ticket map with a positive itemCharacterID. The
        // popup then shows that character at level 1 and at the ticket's grade.
        if (DataManager.instance._itemCharacterTicketMap.ContainsKey(_reward_item_info.reward_iteminfoID) && 0 < DataManager.instance._itemCharacterTicketMap[_reward_item_info.reward_iteminfoID].itemCharacterID)
        {
            PopupInfo popup_info = new PopupInfo();
            popup_info.popupType = PopupManager.POPUPTYPE.COMPLETE_CHARACTER_INFO;

            POPUP_complete_popup_character_alert_info.CharacterArgData arg = new POPUP_complete_popup_character_alert_info.CharacterArgData();

            itemInfo = DataManager.instance._itemCharacterTicketMap[_reward_item_info.reward_iteminfoID];
            arg._char_item_info_id = itemInfo.itemCharacterID;
            arg._level = 1;
            arg._grade = itemInfo.itemCharacterGrade;

            // Arg를 넘겨 준다.
            popup_info.arg = arg;

            PopupManager.ShowPopupEx(popup_info);
        }
    }
    void OnButton_btn_view_skillcard(GameObject btn_view)
    {
        // Opens the large skill popup first. It is filled only if the popup carries the skill
        // component.
        var popup = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SKILL_LARGE });

        var comp = popup.GetComponent<POPUP_common_popup_skill_large>();
        if (comp != null)
        {
            ITEM_SKILLCARD itemInfo = null;
            DataManager.instance.GetItemInfo(_reward_item_info.reward_iteminfoID, out itemInfo);
            if (itemInfo != null)
            {
                // Builds a display card from the reward id alone, with seq and limittime set to 0.
                SkillCard card = SkillCard.Create(new USER_ITEM_SKILL()
                {
                    seq = 0,
                    iteminfo_skill_ID = _reward_item_info.reward_iteminfoID,
                    limittime = 0
                });

                // Passes the powder mall popup's root object to the large skill popup together
                // with the card.
                var powder = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.POWDER_MALL) as POPUP_powder_mall;
                comp.Set(powder.gameObject, card, false);
                card = null;
            }
            else
            {
                // Logs the missing id and leaves the large popup open but empty.
                MLog.LogError("[ITEM_powder_mall_slot_info] error item id: " + _reward_item_info.reward_iteminfoID);
            }
        }
    }
}
