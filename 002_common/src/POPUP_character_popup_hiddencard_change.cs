/*
 * Three popups for character hidden cards and titles. The change popup compares the equipped
 * character's current card (its hidden card, or else its default skill card when usable) with the
 * card id passed in the popup arg and shows the price. After a wallet check and a confirmation, it
 * closes itself and the parent hidden card popup and sends the equip request. The unlock popup
 * shows a newly unlocked card and, on close, opens the title gain popup when new titles are
 * pending. The title gain popup steps through the passed title ids, one per OK press.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GodLib;
using System.Linq;

public class POPUP_character_popup_hiddencard_change : POPUP_Base
{
    private GameObject _goBtnChange;
    private GameObject _goOriginCard;
    private GameObject _goNoHiddenCard;


    /// <summary>
    /// Card id taken from the popup arg. It is sent to the server unless the change is a rollback.
    /// </summary>
    private int _changeHiddenCardID;
    /// <summary>
    /// True when the target card equals the character's default skill card. It selects the origin
    /// price and the rollback message, and makes the request send -1.
    /// </summary>
    private bool _isOriginRollBack;
    /// <summary>
    /// Currency and amount checked by CheckWallet before confirmation. SetInfo sets them from the
    /// chosen price.
    /// </summary>
    private Define.ITEM_TYPE _checkItemType;
    private long _checkItemValue;

    /// <summary>
    /// Order matters: SetChangeSkillCard stores the target id that SetInfo then compares against
    /// the default skill.
    /// </summary>
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        SetOriginSkillCard();

        SetChangeSkillCard();

        SetInfo();
    }

    #region

    private void InitComponent()
    {
        _goBtnChange = util.Find(gameObject, "Btn_sell");
        UIEventListener.Get(_goBtnChange).onClick = OnButton_btn_Change;

        _goOriginCard = util.Find(gameObject, "card_01");
        _goNoHiddenCard = util.Find(gameObject, "no card");

        UIEventListener.Get(util.Find(gameObject, "back/btn_close")).onClick = OnButton_btn_Close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
    }

    private void SetOriginSkillCard()
    {
        USER_ITEM_CHARACTER userItemCharacter = GameGlobal.Instance().Inventory._characterList[GameGlobal.Instance().EquipInfo.character.seq].userItemCharacter;
        // A positive hidden_card means a hidden card is equipped, and it is shown as is. Otherwise
        // the default skill card is shown if the character's id and grade allow skills, and the
        // no-card placeholder is shown if not.
        if (userItemCharacter.hidden_card > 0)
        {
            _goOriginCard.SetActive(true);
            _goNoHiddenCard.SetActive(false);

            SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL
            {
                iteminfo_skill_ID = userItemCharacter.hidden_card,
                seq = -1,
                limittime = -1,
            });

            // PrefabInstance needs Initialize before its Instance holds the spawned card view.
            PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(util.Find(gameObject, "card_01/PI_LargeList"));
            prefabInstance.Initialize();
            ITEM_skillcard_large_list skillcardLargeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(prefabInstance.Instance);
            skillcardLargeList.Initialize(skillCard, -1);
        }
        else if (Character.CanUseSkill(userItemCharacter.iteminfo_char_ID, userItemCharacter.grade))
        {
            _goOriginCard.SetActive(true);
            _goNoHiddenCard.SetActive(false);

            CHARACTER_SKILL_INFO charSkillInfo = DataManager.instance.GetCharacterSkillInfo(userItemCharacter.iteminfo_char_ID, userItemCharacter.grade);
            USER_ITEM_SKILL userItemSkill = new USER_ITEM_SKILL()
            {
                iteminfo_skill_ID = charSkillInfo.skillID,
                seq = -1,
                limittime = -1,
            };

            SkillCard skillCard = SkillCard.Create(userItemSkill);
            PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(util.Find(gameObject, "card_01/PI_LargeList"));
            prefabInstance.Initialize();
            ITEM_skillcard_large_list skillcardLargeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(prefabInstance.Instance);
            skillcardLargeList.Initialize(skillCard, -1);
        }
        else
        {
            _goOriginCard.SetActive(false);
            _goNoHiddenCard.SetActive(true);
        }
    }

    private void SetChangeSkillCard()
    {
        // The arg must be a boxed int. This direct cast throws for any other boxed type, such as a
        // boxed long.
        _changeHiddenCardID = (int)_PopupInfo.arg;

        USER_ITEM_SKILL userItemSkill = new USER_ITEM_SKILL()
        {
            iteminfo_skill_ID = _changeHiddenCardID,
            seq = -1,
            limittime = -1,
        };
        SkillCard skillCard = SkillCard.Create(userItemSkill);

        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(util.Find(gameObject, "card_02/PI_LargeList"));
        prefabInstance.Initialize();
        ITEM_skillcard_large_list skillcardLargeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(prefabInstance.Instance);
        skillcardLargeList.Initialize(skillCard, -1);
    }

    private void SetInfo()
    {
        CHARACTER_SKILL_INFO charSkillInfo = DataManager.instance.GetCharacterSkillInfo(GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID, GameGlobal.Instance().EquipInfo.character.grade);

        // 기본 하이든 카드와 같은 하이든 카드로 변경
        if (charSkillInfo != null && _changeHiddenCardID == charSkillInfo.skillID)
        {
            _isOriginRollBack = true;
        }

        UITexture texture = util.GetComponent<UITexture>(util.Find(gameObject, "Btn_sell/sell/Texture"));
        UILabel label = util.GetComponent<UILabel>(util.Find(gameObject, "Btn_sell/sell/Label"));

        CHAR_HIDDEN_CARD_CHANGE_PRICE charHiddenCardChangePrice = DataManager.instance._charHiddenCardChangePrice;

        // A rollback uses the origin price, shown as a plain number. A normal change uses the
        // price item, shown with thousand separators.
        if (charSkillInfo != null && _isOriginRollBack)
        {
            _checkItemType = (Define.ITEM_TYPE)charHiddenCardChangePrice.originItemType;
            _checkItemValue = charHiddenCardChangePrice.originItemValue;

            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)charHiddenCardChangePrice.originItemType);
            UtilForNGUI.SetTexture2(texture, textureName);

            label.text = charHiddenCardChangePrice.originItemValue.ToString();
        }
        else
        {
            _checkItemType = (Define.ITEM_TYPE)charHiddenCardChangePrice.priceItemType;
            _checkItemValue = charHiddenCardChangePrice.priceItemValue;

            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)charHiddenCardChangePrice.priceItemType);
            UtilForNGUI.SetTexture2(texture, textureName);

            label.text = StringManager.Instance().GetStringThousandMarking(charHiddenCardChangePrice.priceItemValue);
        }
    }
    #endregion

    #region Callback

    private void OnButton_btn_Close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_Change(GameObject go)
    {
        string confirmMessageID = "_s_hidden_card_change_check";

        if (_isOriginRollBack)
        {
            confirmMessageID = "_s_hidden_card_rollback";
        }

        // The check runs before the confirmation, so a short wallet ends the flow here without
        // opening the confirm popup.
        if (!util.CheckWallet(_checkItemType, _checkItemValue, null))
        {
            return;
        }

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            message = StringManager.Instance().GetString(confirmMessageID),
            okAction = OnChange,
        });
    }

    /// <summary>
    /// The parent popup is fetched before anything closes. Both popups close before the request is
    /// sent, and a rollback sends -1 instead of the default card id.
    /// </summary>
    private void OnChange()
    {
        POPUP_character_popup_hiddencard hiddenCardPopup = GUIManager.Instance.GetPopupRoot<POPUP_character_popup_hiddencard>();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        PopupManager.ClosePopupEx(hiddenCardPopup._PopupInfo, hiddenCardPopup.gameObject);

        if (_isOriginRollBack)
        {
            NetworkProcess.Instance().Send_CG_EQUIP_CHARACTER_HIDDEN_CARD(GameGlobal.Instance().EquipInfo.character.seq, -1);
        }
        else
        {
            NetworkProcess.Instance().Send_CG_EQUIP_CHARACTER_HIDDEN_CARD(GameGlobal.Instance().EquipInfo.character.seq, _changeHiddenCardID);
        }
    }

    #endregion
}

public class POPUP_character_popup_hiddencard_unlock : POPUP_Base
{
    private GameObject _goBtnOk;
    private GameObject _goHiddenCard;

    private ITEM_skillcard_large_list _largeList;

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Convert.ToInt32 accepts any boxed numeric arg, unlike the direct cast used in the change
        // popup.
        int hiddenCardID = Convert.ToInt32(_PopupInfo.arg);

        SetHiddenCard(hiddenCardID);
    }

    #region

    private void InitComponent()
    {
        _goBtnOk = util.Find(gameObject, "btn_ok");
        UIEventListener.Get(_goBtnOk).onClick = OnButton_btn_Close;

        // 캐릭터 하이든 카드
        _goHiddenCard = util.Find(gameObject, "hidden_card");

        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(_goHiddenCard);
        prefabInstance.Initialize();
        _largeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(prefabInstance.Instance);

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
    }

    #endregion

    #region Callback

    /// <summary>
    /// New titles are shown by opening the title gain popup before this one closes. The inventory's
    /// list is cleared only when that popup finishes.
    /// </summary>
    private void OnButton_btn_Close(GameObject go)
    {
        List<int> titleIDList = GameGlobal.Instance().Inventory.GetNewCharacterTitleList();
        if (titleIDList.Count > 0)
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.CHARACTER_TITLE_GAIN,
                arg = titleIDList,
            });
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    #endregion

    private void SetHiddenCard(int hiddenCardID)
    {
        USER_ITEM_SKILL userItemSkill = new USER_ITEM_SKILL()
        {
            iteminfo_skill_ID = hiddenCardID,
            seq = -1,
            limittime = -1,
        };

        SkillCard skillCard = SkillCard.Create(userItemSkill);
        _largeList.Initialize(skillCard, -1);
    }
}

public class POPUP_character_title_gain : POPUP_Base
{
    private int _curInfoIndex = 0;
    private List<int> _lstTitleID;
    /// <summary>
    /// Holds the title widgets. Because _c is a mutable struct field, Initialize writes into the
    /// stored value directly.
    /// </summary>
    private Comp _c = new Comp();

    struct Comp
    {
        public UILabel _lblActivity;
        public ITEM_character_title _itemCharacterTitle;

        public void Initialize(GameObject go)
        {
            _lblActivity = util.GetComponent<UILabel>(go, "Label_reward");

            PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(go, "ITEM_TITLE");
            prefabInstance.Initialize();
            _itemCharacterTitle = util.GetOrAddComponent<ITEM_character_title>(prefabInstance.Instance);
        }
    }

    private void InitComponent()
    {
        _c.Initialize(gameObject);

        // Tapping the back board advances the popup the same way OK does.
        _cbClickBackBoard = OnButton_btn_ok;

        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _lstTitleID = _PopupInfo.arg as List<int>;
        Refresh();
    }

    /// <summary>
    /// Shows the title at _curInfoIndex. An unknown id closes the popup.
    /// </summary>
    private void Refresh()
    {
        CHARACTER_TITLE_DETAIL_INFO titleInfo = DataManager.instance.GetCharacterTitleInfo(_lstTitleID[_curInfoIndex]);
        if (titleInfo == null)
        {
            Close();
            return;
        }

        _c._itemCharacterTitle.Initialize(titleInfo, false, false);
        _c._lblActivity.text = StringManager.Instance().GetCharacterTitleDesc(titleInfo.index);
    }

    private void Close()
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// With ids [a, b, c], a is shown on open. The first two presses replay the in-animation for b
    /// and then c. The third press closes the popup and clears the inventory's new-title list. A
    /// null list closes the popup without clearing.
    /// </summary>
    private void OnButton_btn_ok(GameObject btnobj)
    {
        if (_lstTitleID == null)
        {
            Close();
            return;
        }

        _curInfoIndex++;
        if (_curInfoIndex < _lstTitleID.Count)
        {
            Animation anim = GetComponent<Animation>();
            anim.Play("common_popup_in");

            Refresh();
        }
        else
        {
            Close();
            GameGlobal.Instance().Inventory.ClearNewCharacterTitle();
        }
    }
}
