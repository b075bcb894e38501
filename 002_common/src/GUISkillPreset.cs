/*
 * Shows a popup of three skill-deck presets for a GUIskill owner and lets the player equip, fill
 * or confirm a preset. Create loads and instantiates the card prefab and attaches this component.
 * Initialize must run before Show, since Show writes the owner's state and initialises each ITEM.
 * Show puts the owner into INVEN_PRESET, and Close plays the out animation before returning the
 * owner to INVEN. A preset click checks the lock and whether equipping is valid, then does one of
 * three things: it sends the equipped cards to fill an incomplete deck, sends an equip request for
 * another deck, or confirms the already active deck and closes.
 */
using UnityEngine;

public class GUISkillPreset : MonoBehaviour
{
    /// <summary>
    /// Fixed at three, because InitComponent and the OnClickItem handlers wire exactly indices 0 to
    /// 2. Changing it needs matching prefab buttons and handlers.
    /// </summary>
    const int PRESET_COUNT = 3;
    private GUIskill _owner;
    private GameObject _goAni;
    /// <summary>
    /// Set once the child lookups and click handlers are wired, so repeated Initialize calls only
    /// swap the owner.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Stops CoClose from starting twice while the out animation plays; Show resets it.
    /// </summary>
    private bool _onClosing = false;
    private ITEM[] _items = new ITEM[PRESET_COUNT];

    public static GUISkillPreset Create(Transform trParent)
    {
        GameObject prefabCard = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_CARD_PRESET") as GameObject;
        GameObject goCard = ResourceManager.Instantiate(prefabCard, trParent);
        return goCard.AddComponent<GUISkillPreset>();
    }

    void InitComponent()
    {
        _goAni = util.Find(gameObject, "pivotAni");
        for (int i = 0; i < _items.Length; ++i)
        {
            // Button paths are one-based in the prefab, so item 0 binds to pivotAni/btn_preset1.
            _items[i] = util.GetOrAddComponent<ITEM>(util.Find(gameObject, string.Format("pivotAni/btn_preset{0}", (i + 1))));
        }
        UIEventListener.Get(_items[0].gameObject).onClick = OnClickItem1;
        UIEventListener.Get(_items[1].gameObject).onClick = OnClickItem2;
        UIEventListener.Get(_items[2].gameObject).onClick = OnClickItem3;

        // A click on any of the four frame colliders closes the popup.
        UIEventListener.Get(util.Find(gameObject, "Frame_preset/Collider/Collider1")).onClick = OnClick_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Frame_preset/Collider/Collider2")).onClick = OnClick_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Frame_preset/Collider/Collider3")).onClick = OnClick_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Frame_preset/Collider/Collider4")).onClick = OnClick_btn_close;
    }

    public void Initialize(GUIskill owner)
    {
        _owner = owner;
        if (_initialized == false)
        {
            InitComponent();
            // Clicking the lock background added behind the popup also closes it.
            GameObject goBack = util.AddLockBack(gameObject);
            UIEventListener.Get(goBack).onClick = OnClick_btn_close;
            _initialized = true;
        }
    }

    public void Show()
    {
        _onClosing = false;
        _owner._State = GUIskill.SKILL_STATE.INVEN_PRESET;
        gameObject.SetActive(true);
        for (int i = 0; i < _items.Length; ++i)
        {
            // Items re-read the current deck index and VIP grade on every Show, so their lock and
            // selection state follow the latest data.
            _items[i].Initialize(i);
        }
        _owner.SetHighlightOrBlind();
        // The close handler is passed by name as a string, so keep this string in step with the
        // method name.
        BackButtonController.instance.AddComponentEvent(this, "OnClick_btn_close");
    }

    System.Collections.IEnumerator CoClose()
    {
        // Deactivation and the owner's state reset wait until the popup-out animation finishes.
        yield return StartCoroutine(util.WaitAnimation(_goAni.GetComponent<Animation>(), "common_popup_out"));
        gameObject.SetActive(false);
        _owner._State = GUIskill.SKILL_STATE.INVEN;
        _owner.SetNormal();
    }

    public void Close()
    {
        if (_onClosing == true)
            return;
        _onClosing = true;
        StartCoroutine(CoClose());
    }

    void OnClick_btn_close(GameObject go)
    {
        Close();
    }

    void ProcessItemClick(int deckIndex)
    {
        if (_items[deckIndex].IsLock())
            return;

        if (_owner.IsValidEquipSkillCard() == false)
            return;

        // Scans the first nine slots of the clicked deck; any slot at zero or below means the
        // preset is not fully filled.
        for (int i = 0; i < 9; ++i)
        {
            if (GameGlobal.Instance().SkillDeckInfo.seq_list[deckIndex][i] <= 0)
            {
                // The deck is filled from the nine currently equipped skill cards, and the method
                // returns before the toggles are updated. For example, clicking preset 2 with an
                // empty slot sends deck index 1 with those nine seq values.
                long[] seq_list = new long[9];
                for (int j = 0; j < seq_list.Length; ++j)
                {
                    seq_list[j] = GameGlobal.Instance().EquipInfo.skillList.skillList[j].seq;
                }
                NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD_DECK(deckIndex, seq_list);
                return;
            }
         }

        // Clicking another deck sends a server equip request. Clicking the already active deck
        // only confirms it with a toast, refreshes the owner and closes.
        if (deckIndex != GameGlobal.Instance().SkillDeckInfo.index)
        {
            NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD(deckIndex);
        }
        else
        {
            string msg = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", deckIndex + 1);
            PopupManager.ShowToastID("SKILL_PRESET_EQUIP", msg);
            _owner.RefreshDeck();
            Close();
        }
        // Marks only the clicked preset as selected.
        for (int i = 0; i < _items.Length; ++i)
        {
            _items[i].SetSelect(i == deckIndex);
        }
    }

    void OnClickItem1(GameObject go)
    {
        ProcessItemClick(0);
    }

    void OnClickItem2(GameObject go)
    {
        ProcessItemClick(1);
    }

    void OnClickItem3(GameObject go)
    {
        ProcessItemClick(2);
    }

	/// <summary>
	/// One preset button, holding its index, its selection toggle and its VIP lock overlay.
	/// </summary>
	class ITEM : MonoBehaviour
    {
        int _index;
        UIToggle _tgSelect;
        GameObject _goLock;
        UILabel _lblLock;
        
        void InitComponent()
        {
            _tgSelect = util.GetComponent<UIToggle>(gameObject, "Toggle");
            _lblLock = util.GetComponent<UILabel>(gameObject, "lock/Label");
            _goLock = util.Find(gameObject, "lock");
        }

        public void Initialize(int index)
        {
            _index = index;
            InitComponent();
            SetLock();
            SetSelect(_index == GameGlobal.Instance().SkillDeckInfo.index);
        }

        public void SetSelect(bool flag)
        {
            _tgSelect.value = flag;
        }

        int GetDeckOpenVipGrade(int deckIndex)
        {
            // List.Find returns the first VIP entry that allows at least deckIndex + 1 decks, so
            // list order decides the grade. For example, deckIndex 2 needs a skillcardDeckCount of
            // 3 or more. With no match it returns -1.
            VIP_INFO info = DataManager.instance._vipInfoList.Find(x => x.skillcardDeckCount >= deckIndex + 1);
            return info == null ? -1 : info.grade;
        }

        public bool IsLock()
        {
            int vipGrade = GetDeckOpenVipGrade(_index);
            // A deck is unlocked when the user's VIP grade reaches the required grade. With -1
            // from no match, any grade of -1 or higher counts as unlocked.
            bool unlock = GameGlobal.Instance().curUserVipInfo.grade >= vipGrade;
            return unlock == false;
        }

        void SetLock()
        {
            int vipGrade = GetDeckOpenVipGrade(_index);
            // The label shows the display level converted from the required grade, not the raw
            // grade.
            int vipDispLevel = util.GetVipDispLevel(vipGrade);
            if (GameGlobal.Instance().curUserVipInfo.grade >= vipGrade)
            {
                _goLock.SetActive(false);
            }
            else
            {
                _goLock.SetActive(true);
                _lblLock.text = StringManager.Instance().GetSpecialString("SKILL_DECK_OPEN_VIP", vipDispLevel);
            }
        }
    }
}
