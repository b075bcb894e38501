/*
 * Shows one character title from the list in GUICharacterTitle.Data, with the characters it
 * requires, whether the user meets each requirement, and buttons to equip or unequip it.
 * Initialize stores the owner and the shared data object. On the first call it also looks up
 * components and creates ten pooled slots. MakeCharacterList then fills the slots for
 * _data._curIndex, and Refresh derives the button, label and arrow states from the slots it built.
 * The left and right arrows move _curIndex on that shared data object and rebuild. The equip
 * handlers only send a request.
 */
using GodLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ITEM_character_title_list : MonoBehaviour
{
    /// <summary>
    /// Guards the one-time component lookup and slot pool creation, so later Initialize calls reuse
    /// them and only rebuild the list.
    /// </summary>
    bool _initialized;

    /// <summary>
    /// Holds references found by hierarchy path; Initialize must run before any field is read.
    /// </summary>
    struct Comp
    {
        public GameObject _goBtnEquip;
        public GameObject _goBtnEquipDisable;
        public GameObject _goBtnUnequip;

        public UILabel _lblActivity;

        public UIGrid _grid;
        public UIPanel _gridPanel;
        public UIScrollView _scrollView;

        public ITEM_character_title _itemCharacterTitle;

        public GameObject _goBtnLeft;
        public GameObject _goBtnRight;
        public GameObject _goBtnRightEffect;

        public void Initialize(GameObject go)
        {
            _goBtnEquip = util.Find(go, "right/btns/btn_equip");
            _goBtnEquipDisable = util.Find(go, "right/btns/btn_equip_disable");
            _goBtnUnequip = util.Find(go, "right/btns/btn_unequip");
            _lblActivity = util.GetComponent<UILabel>(go, "right/activity/lblActivity");

            var piTitle = util.GetComponent<PrefabInstance>(go, "right/ITEM_TITLE");
            // The PrefabInstance is initialized before its Instance is read to attach the title
            // item.
            piTitle.Initialize();
            _itemCharacterTitle = util.GetOrAddComponent<ITEM_character_title>(piTitle.Instance);

            _gridPanel = util.GetComponent<UIPanel>(go, "left/ScrollView");
            _grid = util.GetComponent<UIGrid>(go, "left/ScrollView/grid");
            _scrollView = util.GetComponent<UIScrollView>(go, "left/ScrollView");

            _goBtnLeft = util.Find(go, "btn_L");
            _goBtnRight = util.Find(go, "btn_R");
            _goBtnRightEffect = util.Find(go, "btn_R/effectPivot");
        }
    }

    /// <summary>
    /// Pairs a shown slot with whether its requirement is met; CanEquip reads only _has.
    /// </summary>
    class HasInfo
    {
        public ITEM_character_small_list _smallList;
        public bool _has;
    }

    List<HasInfo> _lstHasInfo = new List<HasInfo>();
    Comp _c = new Comp();
    /// <summary>
    /// Captured once so Refresh can restore the original color after graying the text for an
    /// unequippable title.
    /// </summary>
    Color _colorActivityOrigin;

    GUICharacterTitle _owner;
    GUICharacterTitle.Data _data;

    /// <summary>
    /// Both properties index _data._lst by _data._curIndex, so that index must stay within the
    /// list's range.
    /// </summary>
    bool _isNew { get { return _owner.IsNew(_data._lst[_data._curIndex].index); } }
    CHARACTER_TITLE_DETAIL_INFO _info { get { return _data._lst[_data._curIndex]; } }

    void InitComponent()
    {
        _c.Initialize(gameObject);
        _colorActivityOrigin = _c._lblActivity.color;

        // The buttons are looked up again by path, the same paths Comp.Initialize uses.
        UIEventListener.Get(util.Find(gameObject, "right/btns/btn_equip")).onClick = OnButton_btn_equip;
        UIEventListener.Get(util.Find(gameObject, "right/btns/btn_unequip")).onClick = OnButton_btn_unequip;
        UIEventListener.Get(util.Find(gameObject, "right/btns/btn_equip_disable")).onClick = OnButton_btn_equip_disable;

        UIEventListener.Get(_c._goBtnLeft).onClick = OnButton_btn_left;
        UIEventListener.Get(_c._goBtnRight).onClick = OnButton_btn_right;
    }

    public void Initialize(GUICharacterTitle owner, GUICharacterTitle.Data data)
    {
        _owner = owner;
        _data = data;

        if (_initialized == false)
        {
            _initialized = true;

            InitComponent();

            var p = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
            // Ten pooled slots is the upper bound on required characters per title;
            // MakeCharacterList reads a child per shown character, so a title with more
            // entries would run past the pool.
            for (int i = 0; i < 10; i++)
            {
                var go = ResourceManager.Instantiate(p, _c._grid.transform, _c._grid.gameObject.layer);
                // Each slot's UIDragScrollView is replaced with UIDragScrollViewEx.
                GameObjectEx.RemoveComponent(go, typeof(UIDragScrollView));
                go.AddComponent<UIDragScrollViewEx>();
            }
        }

        // Runs on every Initialize, not only the first, so new data always rebuilds the slots.
        MakeCharacterList(_info);

        _c._gridPanel.Refresh();
        _c._grid.Reposition();
        _c._scrollView.ResetPosition();

        // The effect is hidden first; Refresh then sets it from CanEquipNextGrade.
        _c._goBtnRightEffect.SetActive(false);

        Refresh();
    }

    void MakeCharacterList(CHARACTER_TITLE_DETAIL_INFO info)
    {
        _lstHasInfo.Clear();

        for (int i = 0; i < info.characterInfo.Length; i++)
        {
            var itemInfo = info.characterInfo[i];
            // Entries with an id of zero or less are empty slots and are skipped; the slot
            // child is chosen by the count of shown characters, so filled slots stay contiguous.
            if (itemInfo.itemInfoID <= 0)
                continue;

            var userChar = new USER_ITEM_CHARACTER();
            userChar.iteminfo_char_ID = itemInfo.itemInfoID;
            userChar.grade = itemInfo.grade;
            // Exp comes from LevelToExpMin for the required grade and level, so the built
            // Character shows the requirement, not a user's own character.
            userChar.exp = Character.LevelToExpMin(itemInfo.itemInfoID, (Define.CHARACTER_GRADE_TYPE)userChar.grade, itemInfo.level);

            var ch = Character.Create(userChar, false);

            // The slot index is the count shown so far; for ids [5, 0, 7], id 5 fills child 0 and
            // id 7 fills child 1.
            var tr = _c._grid.transform.GetChild(_lstHasInfo.Count);
            var c = util.GetOrAddComponent<ITEM_character_small_list>(tr.gameObject);
            c.gameObject.SetActive(true);
            c._ShowEffect = false;
            c.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, ch, _lstHasInfo.Count);
            c.SetState(ITEM_character_small_list.State.NORMAL);
            c.enabled = false;

            bool hasCharacter = HasUserCharacter(itemInfo.itemInfoID, itemInfo.grade, itemInfo.level);
            // Once the title is already in the inventory's _titleList, every required character
            // counts as met, whatever the user owns.
            if (hasCharacter == false && GameGlobal.Instance().Inventory._titleList.Find(x => x.titleID == info.index) != null)
                hasCharacter = true;

            var hasInfo = new HasInfo();
            hasInfo._smallList = c;
            hasInfo._has = hasCharacter;

            c.SetNoHave(!hasInfo._has);

            _lstHasInfo.Add(hasInfo);
        }

        // Hides the unused pooled slots; with 3 shown, children 3 to 9 are hidden.
        for (int i = _lstHasInfo.Count; i < 10; i++)
        {
            var tr = _c._grid.transform.GetChild(i);
            tr.gameObject.SetActive(false);
        }

        _c._grid.Reposition();
        _c._scrollView.ResetPosition();
    }

    void Refresh()
    {
        // Reads _lstHasInfo, so MakeCharacterList must run for the current index before Refresh.
        bool canEquip = CanEquip();

        bool isEquiped = (GameGlobal.Instance().EquipInfo.titleID == _info.index);

        // Equip shows when the title is not equipped and can be; unequip when it is equipped and
        // can be; disabled when neither holds. An equipped title that fails the requirement shows
        // none of the three.
        _c._goBtnEquip.SetActive(isEquiped == false && canEquip == true);
        _c._goBtnUnequip.SetActive(isEquiped == true && canEquip == true);
        _c._goBtnEquipDisable.SetActive(isEquiped == false && canEquip == false);

        _c._itemCharacterTitle.Initialize(_info, !canEquip, _isNew);
        _c._itemCharacterTitle.ShowToolTipOnClick(false);

        _c._lblActivity.text = StringManager.Instance().GetCharacterTitleDesc(_info.index);
        if (canEquip == true)
            _c._lblActivity.color = _colorActivityOrigin;
        else
            _c._lblActivity.color = Color.gray;

        // The right arrow hides on the last entry and the left arrow on the first;
        // OnButton_btn_right and OnButton_btn_left rely on this to keep _curIndex in range.
        _c._goBtnRight.SetActive(_data._curIndex != _data._lst.Count - 1 && _data._lst.Count > 1);
        _c._goBtnLeft.SetActive(_data._curIndex > 0);
        _c._goBtnRightEffect.SetActive(CanEquipNextGrade());
    }

    /// <summary>
    /// Returns true only when a next entry exists and the equipped title's type matches _lst[0].
    /// Each valid required character of the next entry must also be owned, unless the next title is
    /// already in _titleList. A next entry with no valid characters counts as equippable.
    /// </summary>
    bool CanEquipNextGrade()
    {
        if (_data._curIndex == _data._lst.Count - 1)
            return false;

        var equipInfo = DataManager.instance.GetCharacterTitleInfo(GameGlobal.Instance().EquipInfo.titleID);
        if (equipInfo == null)
            return false;

        if (equipInfo.type != _data._lst[0].type) // type 이 다르면..해당
            return false;

        var nextInfo = _data._lst[_data._curIndex + 1];
        for (int i = 0; i < nextInfo.characterInfo.Length; i++)
        {
            var itemInfo = nextInfo.characterInfo[i];
            if (itemInfo.itemInfoID <= 0)
                continue;

            var hasInfo = HasUserCharacter(itemInfo.itemInfoID, itemInfo.grade, itemInfo.level);
            if (hasInfo == false)
            {
                if (hasInfo == false && GameGlobal.Instance().Inventory._titleList.Find(x => x.titleID == nextInfo.index) == null)
                    return false;
            }
        }

        return true;
    }

    bool CanEquip()
    {
        for (int i = 0; i < _lstHasInfo.Count; i++)
        {
            if (_lstHasInfo[i]._has == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Scans inventory characters with a matching id. A higher grade meets the requirement at any
    /// level; an equal grade needs level &gt;= levelMore; a lower grade never does. For grade 2 and
    /// level 10, grade 3 at level 1 passes, and grade 2 at level 9 does not.
    /// </summary>
    bool HasUserCharacter(int itemInfoID, int gradeMore, int levelMore)
    {
        var iter = GameGlobal.Instance().Inventory._characterList.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.iteminfo_char_ID != itemInfoID)
                continue;

            if ((int)iter.Current.Value.grade > gradeMore)
                return true;

            if ((int)iter.Current.Value.grade < gradeMore)
                continue;

            if (iter.Current.Value._level < levelMore)
                continue;

            return true;
        }

        return false;
    }

    void OnButton_btn_equip(GameObject go)
    {
        NetworkProcess.Instance().Send_CG_EQUIP_CHARACTER_TITLE(_info.index);
    }

    void OnButton_btn_unequip(GameObject go)
    {
        // Sending title id 0 requests unequipping the current title.
        NetworkProcess.Instance().Send_CG_EQUIP_CHARACTER_TITLE(0);
    }
    void OnButton_btn_equip_disable(GameObject go)
    {
    }

    void OnButton_btn_left(GameObject go)
    {
        // Index 0 cannot be decremented, because Refresh hides the left arrow there.
        _data._curIndex--;

        MakeCharacterList(_info);
        Refresh();
    }
    void OnButton_btn_right(GameObject go)
    {
        _data._curIndex++;

        MakeCharacterList(_info);
        Refresh();
    }
}
