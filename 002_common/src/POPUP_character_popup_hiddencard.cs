/*
 * Shows the skill card currently used by the equipped character and lists the hidden cards in the
 * inventory in a reusable grid. SetUI and each row's Initialize decide the current card the same
 * way: the character's hidden_card if it is positive, otherwise its default skill card. When
 * hidden_card is not positive, SetUI shows that default card only if the character can use its
 * skill. Each row is marked as equipped or offers a change button, and that button opens the
 * change popup with the row's card ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_character_popup_hiddencard : POPUP_Base
{
    private UIGridReuse _grid;
    private GameObject _goNoHidden;
    private GameObject _goHiddenCard;
    private GameObject _goDetail;
    private List<USER_HIDDEN_CARD> _charList = new List<USER_HIDDEN_CARD>();

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        // Holds a reference to the inventory's list rather than a copy, so grid rows read its
        // current entries.
        _charList = GameGlobal.Instance().Inventory._hiddenCardList;
        SetUI();
        SetCharacterSkillList();
    }

    void InitComponent()
    {
        _grid = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "hidden_list/ScrollView/Grid"));

        //back 
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
        UIEventListener.Get(util.Find(this.gameObject, "back/btn_close")).onClick = OnButton_btn_close;

        //상세설명 
        _goNoHidden = util.Find(this.gameObject, "no card");
        _goHiddenCard = util.Find(this.gameObject, "card_equip");
        _goDetail = util.Find(this.gameObject, "btn_info/detail");
        UIEventListener.Get(util.Find(this.gameObject, "btn_info")).onClick = OnButton_btn_Detail;
        UIEventListener.Get(util.Find(this.gameObject, "btn_info/detail/TouchClose/BC")).onClick = OnButton_btn_Detail;
    }

    void OnButton_btn_close(GameObject go)
    {
        // Closes with a fresh PopupInfo that carries only the popup type instead of passing
        // _PopupInfo.
        PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.CHARACTER_HIDDEN_CARD } , this.gameObject);
    }

    void OnButton_btn_Detail(GameObject go)
    {
        // The info button and the touch-close area both call this, so the detail panel toggles on
        // each press.
        bool isDetail = _goDetail.activeSelf;
        _goDetail.SetActive(!isDetail);
    }

    private void SetUI()
    {
        // The equipped character is looked up by its seq in the inventory's character collection.
        USER_ITEM_CHARACTER userItemCharacter = GameGlobal.Instance().Inventory._characterList[GameGlobal.Instance().EquipInfo.character.seq].userItemCharacter;
        // A positive hidden_card takes priority. Otherwise the default skill card is shown when
        // CanUseSkill allows it, and the "no card" panel is shown when it does not.
        if (userItemCharacter.hidden_card > 0)
        {
            _goNoHidden.SetActive(false);
            _goHiddenCard.SetActive(true);
            PrefabInstance pi = util.GetComponent<PrefabInstance>(_goHiddenCard);
            pi.Initialize();

            USER_ITEM_SKILL skillData = new USER_ITEM_SKILL();
            skillData.iteminfo_skill_ID = userItemCharacter.hidden_card;
            // A seq and limittime of -1 build a display-only card that does not refer to an owned
            // item.
            skillData.seq = (long)-1;
            skillData.limittime = (long)-1;
            SkillCard fullInfoSkill = SkillCard.Create(skillData);

            ITEM_skillcard_large_list itemSkillCard = util.GetOrAddComponent<ITEM_skillcard_large_list>(pi.Instance);
            itemSkillCard.Initialize(fullInfoSkill);
        }
        else
        {
            if (Character.CanUseSkill(userItemCharacter.iteminfo_char_ID, userItemCharacter.grade) == true)
            {
                _goNoHidden.SetActive(false);
                _goHiddenCard.SetActive(true);
                PrefabInstance pi = util.GetComponent<PrefabInstance>(_goHiddenCard);
                pi.Initialize();

                USER_ITEM_SKILL skillData = new USER_ITEM_SKILL();
                skillData.iteminfo_skill_ID = Character.GetCharacterSkillID(userItemCharacter.iteminfo_char_ID, userItemCharacter.grade);
                skillData.seq = (long)-1;
                skillData.limittime = (long)-1;
                SkillCard fullInfoSkill = SkillCard.Create(skillData);

                ITEM_skillcard_large_list itemSkillCard = util.GetOrAddComponent<ITEM_skillcard_large_list>(pi.Instance);
                itemSkillCard.Initialize(fullInfoSkill);
            }
            else
            {
                _goNoHidden.SetActive(true);
                _goHiddenCard.SetActive(false);
            }
        }
    }

	void SetCharacterSkillList()
	{
		// With no hidden cards the grid gets no prefab and is never initialized.
		if (_charList.Count == 0)
		{
			return;
		}

		// The prefab has to be set before Initialize and ResetPosition so that rows can be created
		// from it.
		_grid._Prefab = ResourceManager.Load("Prefab/SKILLCARD_HIDDEN_LIST") as GameObject;
		_grid.Initialize(OnGridItemActive);
		_grid.ResetPosition(_charList.Count);
	}

	void OnGridItemActive(int index, GameObject go)
	{
		// The component is added once per row object; a row the grid reuses is filled again.
		CharacterSkillCard charSkillCard = util.GetOrAddComponent<CharacterSkillCard>(go);

		charSkillCard.Initialize(_charList[index].hiddenCardID);
	}

	/// <summary>
	/// One grid row: it compares its card with the character's current card and shows either the
	/// equip marker or the change button.
	/// </summary>
	class CharacterSkillCard : MonoBehaviour
    {
        private bool isEquip;

        private GameObject _goBtnChange;
        private GameObject _goBtnEquip;

        private int _skillCardID;

        /// <summary>
        /// isEquip, the buttons and the card are set again on every call, so a reused row shows its
        /// new card.
        /// </summary>
        public void Initialize(int skillCardID)
        {
            USER_ITEM_CHARACTER userItemCharacter = GameGlobal.Instance().Inventory._characterList[GameGlobal.Instance().EquipInfo.character.seq].userItemCharacter;
            _skillCardID = skillCardID;
            // Uses the same rule as SetUI, so the row marked as equipped matches the card shown at
            // the top.
            if (userItemCharacter.hidden_card > 0)
            {
                this.isEquip = this._skillCardID == userItemCharacter.hidden_card;
            }
            else
            {
                this.isEquip = this._skillCardID == Character.GetCharacterSkillID(userItemCharacter.iteminfo_char_ID, userItemCharacter.grade);
            }

            InitComponent();
        }

        private void InitComponent()
        {
            _goBtnChange = util.Find(this.gameObject, "btn_change");
            _goBtnChange.SetActive(!isEquip);
            // Assigning onClick replaces any earlier handler, so rebinding a reused row does not
            // stack clicks.
            UIEventListener.Get(_goBtnChange).onClick = OnButton_btn_Change;

            _goBtnEquip = util.Find(this.gameObject, "btn_equip");
            _goBtnEquip.SetActive(isEquip);

            USER_ITEM_SKILL skillData = new USER_ITEM_SKILL();
            skillData.iteminfo_skill_ID = this._skillCardID;
            skillData.seq = (long)-1;
            skillData.limittime = (long)-1;
            SkillCard fullInfoSkill = SkillCard.Create(skillData);

            PrefabInstance pi = util.GetComponent<PrefabInstance>(util.Find(this.gameObject, "PI_largeList"));
            pi.Initialize();

            ITEM_skillcard_large_list itemSkillCard = util.GetOrAddComponent<ITEM_skillcard_large_list>(pi.Instance);
            itemSkillCard.Initialize(fullInfoSkill);
        }

        private void OnButton_btn_Change(GameObject go)
        {
            // The change popup receives the row's card ID as its argument.
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.CHARACTER_HIDDEN_CARD_CHANGE
                , arg = this._skillCardID
            });
        }
    }
}
