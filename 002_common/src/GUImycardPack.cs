/*
 * Runs a card-pack menu that switches between a pack-selection view and a pack-creation view,
 * keeping exactly one of them active. Initialize looks up both child views once, opens the
 * selection view, saves the current new-pack ids to PlayerPrefs, wires the back button and reports
 * the menu visit to the mission manager. Picking a pack in the selection view calls
 * OnClick_Select, which opens the creation view for that pack id. Back from creation returns to
 * selection, back from selection leaves the scene, and the server's use-pack reply is passed on to
 * the creation view.
 */
using UnityEngine;

public class GUImycardPack : UIRootEx
{
    GUIMyCardPackCreate _guiCreate;
    GUIMyCardPackSelect _guiSelect;


    enum STATE
    {
        NONE,
        SELECT,
        CREATE
    }

    STATE _state = STATE.NONE;

    /// <summary>
    /// Guards InitComponent so repeated Initialize calls look up the child views only once.
    /// </summary>
    bool _initComponent = false;
    private void InitComponent()
    {
        _guiCreate = util.GetOrAddComponent<GUIMyCardPackCreate>(gameObject, "Anchor/create_pack");
        _guiSelect = util.GetOrAddComponent<GUIMyCardPackSelect>(gameObject, "Anchor/select_pack");
    }
    
    public override void Initialize()
    {
        base.Initialize();

		if (_initComponent == false)
        {
            InitComponent();
			_initComponent = true;
		}
       
        _state = STATE.NONE;
        SetState(STATE.SELECT);

        PlayerPrefs.SetInt(PlayerPrefsKey.MYCARD_PACK_NEW_SHOWN, 1);

        // Collects the skill card id of each entry in the new-pack list and saves them under one
        // key, passing "," as the separator.
        System.Collections.Generic.List <int> pack_id_list = new System.Collections.Generic.List<int>();
        foreach (var packinfo in DataManager.instance._mycardPackInfoNewList)
            pack_id_list.Add(packinfo.skillcardId);

        PlayerPrefsKey.SetListInt(PlayerPrefsKey.MYCARD_PACK_NEW_LIST, pack_id_list, ",");

        GameObject btnObj = util.Find(gameObject, "AnchorTopLeft/title/btn_back");
        UIEventListener.Get(btnObj).onClick = OnButton_btn_back;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0.0f);

        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_MOVE_MYCARDPACK_MENU);
    }

    void SetState(STATE state, object arg = null)
    {
        _state = state;

        _guiSelect.gameObject.SetActive(state == STATE.SELECT);
        _guiCreate.gameObject.SetActive(state == STATE.CREATE);
        if (_state == STATE.SELECT)
        {
            _guiSelect.Initialize(this);
        }
        else if (_state == STATE.CREATE)
        {
            // When the state is CREATE, arg must be a boxed int; a null or differently typed arg
            // makes this unboxing throw.
            int mycardPackID = (int)arg;
            _guiCreate.Initialize(this, mycardPackID);
        }
    }

    void OnButton_btn_back(GameObject goBtn)
    {
        if (_state == STATE.CREATE)
        {
            SetState(STATE.SELECT);
            // Updates the back-button controller's entry for this handler after returning to the
            // selection view, so the next back press is routed here again.
            BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back", 0.0f);
        }
        else
        {
            // Any state other than CREATE, including NONE, leaves the menu for the previous scene.
            GameGlobal.Instance().PrevScene();
        }
        
    }

    public void OnClick_Select(int mycardPackID)
    {
        SetState(STATE.CREATE, mycardPackID);
    }

    public void OnReceive_GC_USE_MY_CARD_PACK(P_GC_USE_MY_CARD_PACK p)
    {
        _guiCreate.OnReceive_GC_USE_MY_CARD_PACK(p);
    }
}
