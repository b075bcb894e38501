/*
 * Runs the time box screen: each enable resolves its parts once, reinitializes the right and left
 * panels, refreshes the time box count and registers the back button. Incoming time box packets
 * refresh the count and are forwarded to the panels. A reward packet first snapshots the equipped
 * time box state and replaces it in the inventory, then plays the slot's unequip animation and the
 * reward popup before the panels update.
 */
using UnityEngine;
using System.Collections;

public class GUItimebox : UIRootEx
{
	#region component
	struct Comp
	{
        public GUITimeBoxRight _guiTimeBoxRight;
        public GUITimeBoxLeft _guiTimeBoxLeft;
        public UILabel _lblCount;
	}

	#endregion
	#region private
	Comp _c = new Comp();
	bool _initialized = false;

    /// <summary>
    /// Item name shown in the reward popup; it is read when the popup opens, not set here.
    /// </summary>
    public string _savedRewardItemName;
    public KeyValueData _kv;

    /// <summary>
    /// Copy of the equipped time box state from just before a reward packet replaced it, passed to
    /// the slot's unequip animation.
    /// </summary>
    USER_EQUIP_TIMEBOX _prevUserEquipTimeBox;
	#endregion

	#region method
	private void InitComponent()
	{
        _kv = util.GetComponent<KeyValueData>(gameObject);

        _c._guiTimeBoxRight     = util.GetOrAddComponent<GUITimeBoxRight>(util.Find(gameObject, "Anchor/right"));
        _c._guiTimeBoxLeft      = util.GetOrAddComponent<GUITimeBoxLeft>(util.Find(gameObject, "Anchor/left"));

		_c._lblCount            = util.GetComponent<UILabel>(gameObject, "AnchorTopLeft/title/count/ico_gold/lblCount");

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title/btn_back")).onClick = OnButton_btn_back;
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        // Setup runs on every enable, so the panels and count are current each time the screen is
        // shown.
        StartCoroutine(CoInitialize());
    }

    IEnumerator CoInitialize()
    {
        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }

        _c._guiTimeBoxRight.Initialize(this);
        _c._guiTimeBoxLeft.Initialize();

        Refresh();
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f);

        yield return null;
    }

    public void AddTutorialItem(int itemInfoID)
    {
        _c._guiTimeBoxRight.AddTutorialItem(itemInfoID);
    }

    public void SetScrollEnable(bool flag)
    {
        _c._guiTimeBoxRight.SetScrollEnable(flag);
    }

	public void Refresh()
	{
        // Shows the player's count of time box items.
        int count = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX, -1);
        _c._lblCount.text = count.ToString();
	}

    public void OnReceive_GC_USER_TIMEBOX_INFO(P_GC_USER_TIMEBOX_INFO p)
    {
        Refresh();
        _c._guiTimeBoxLeft.OnReceive_GC_USER_TIMEBOX_INFO(p);
    }

    public void OnReceive_GC_USE_TIMEBOX(P_GC_USE_TIMEBOX p)
    {
		Refresh();
       
        _c._guiTimeBoxLeft.OnReceive_GC_USE_TIMEBOX(p);
        _c._guiTimeBoxRight.OnReceive_GC_USE_TIMEBOX(p);
    }

    public void OnReceive_GC_REWARD_TIMEBOX(P_GC_REWARD_TIMEBOX p)
    {
        // Copies the fields into a new object rather than keeping a reference, so the snapshot
        // keeps the old values after the inventory takes the packet's state.
        _prevUserEquipTimeBox = new USER_EQUIP_TIMEBOX();
        _prevUserEquipTimeBox.useGPCount = GameGlobal.Instance().Inventory._userEquipTimeBox.useGPCount;
        _prevUserEquipTimeBox.useGPLimitTime = GameGlobal.Instance().Inventory._userEquipTimeBox.useGPLimitTime;
        for (int i = 0; i < 3; ++i)
        {
            _prevUserEquipTimeBox.timeBoxOpenSlot[i] = new TIMEBOX_OPENSLOT_INFO();
            _prevUserEquipTimeBox.timeBoxOpenSlot[i].itemInfoID = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i].itemInfoID;
            _prevUserEquipTimeBox.timeBoxOpenSlot[i].grade = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i].grade;
            _prevUserEquipTimeBox.timeBoxOpenSlot[i].openTime = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i].openTime;            
        }

        GameGlobal.Instance().Inventory._userEquipTimeBox = p.userEquipTimeBox;

        // Starting by name lets StopCoroutine cancel a still-running reward sequence, so only one
        // runs at a time.
        StopCoroutine("CoDirectionRewardAndShow");
        StartCoroutine("CoDirectionRewardAndShow", p);
    }

    IEnumerator CoDirectionRewardAndShow(P_GC_REWARD_TIMEBOX p)
    {
        GameGlobal.Instance().SetActiveUICameraInput(false);
        ITEM_TimeBoxEquipSlot slot = _c._guiTimeBoxLeft.GetSlot(p.slotNo);
        // The slot returns how long its unequip animation takes; input stays off until the popup
        // is shown and the panels are updated.
        float waitSec = slot.OnUnequiped(_prevUserEquipTimeBox);
        yield return new WaitForSeconds(waitSec);

        // 팝업 Show
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.TIMEBOX_REWARD,
            arg = new POPUP_popup_timebox_reward.ARG() { _itemName = _savedRewardItemName, _p = p }
        });
        

        yield return new WaitForSeconds(0.1f);    // 보상을 보여주는중에 리프레시하지 않는다
        Refresh();
        _c._guiTimeBoxLeft.OnReceive_GC_REWARD_TIMEBOX(p);
        _c._guiTimeBoxRight.OnReceive_GC_REWARD_TIMEBOX(p);

        GameGlobal.Instance().SetActiveUICameraInput(true);
    }

    public void OnReceive_GC_USE_GIFTPOINT_TIMEBOX(P_GC_USE_GIFTPOINT_TIMEBOX p)
    {
        Refresh();
        _c._guiTimeBoxLeft.OnReceive_GC_USE_GIFTPOINT_TIMEBOX(p);
    }

    void OnButton_btn_back(GameObject btnobj)
    {
        // Back is ignored while a tutorial plays.
        if (base._sceneMsg.IsPlayingTutorial())
            return;

        GameGlobal.Instance().PrevScene();
    }
    #endregion
}
