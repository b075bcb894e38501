/*
 * Lists every transcend ability an item can roll, in a scrolling list under a title that holds the
 * item's name. OnInitialized reads the Goods from the popup argument and sets the grid's row
 * prefab before Initialize. It then runs SetInfo, which loads the candidate ability IDs from
 * _goodsTranscendAbiltyProbMap and passes their count to the grid. OnGridItemActive is the
 * callback given to the grid and fills a row from the ability at that index, so the count given to
 * ResetPosition must match _lstAbilityId.
 */
using UnityEngine;

public class POPUP_goods_popup_transcend_option : POPUP_Base
{
    #region Component
    GameObject _goBtnClose;
    UILabel _lblTitle;
    UIGridReuse _gridReuse;

    void InitComponent()
    {
        _goBtnClose = util.Find(gameObject, "Anchor/btn_close");
        _lblTitle = util.GetComponent<UILabel>(gameObject, "Anchor/title_Bg/lb_title");
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "Anchor/Scroll View/Grid");

        UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok", 0);
        _cbClickBackBoard = OnButton_btn_close;

    }
    #endregion
    Goods _transcendGoods;
    System.Collections.Generic.List<int> _lstAbilityId = new System.Collections.Generic.List<int>();
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _transcendGoods = (Goods)_PopupInfo.arg;

        _gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Goods/GOODS_POPUP_TRANSCEND_OPTION_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, true);
        _gridReuse.ResetPosition();

        SetInfo();
    }
    void SetInfo()
    {
        // The map's list is assigned by reference, not copied, so the row callback reads the
        // table's own list.
        _lstAbilityId = DataManager.instance._goodsTranscendAbiltyProbMap[_transcendGoods._transcendAbilityProb];
        _lblTitle.text = StringManager.Instance().Format("s_goods_transcend_option_title", _transcendGoods._name);

        _gridReuse.ResetPosition(_lstAbilityId.Count);
    }
    void OnGridItemActive(int index, GameObject go)
    {
        transend_option_list item = util.GetOrAddComponent<transend_option_list>(go);
        GOODS_TRANSCEND_ABILITY ability = DataManager.instance._goodsTranscendAbilityMap[_lstAbilityId[index]];
        item.Initialize(ability);
    }
    #region ButtonEvent
    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    #endregion
    /// <summary>
    /// A reused row can be initialised many times, and the label look-ups run again on each call.
    /// </summary>
    class transend_option_list : MonoBehaviour
    {
        UILabel _lblTitle;
        UILabel _lblDesc;

        GOODS_TRANSCEND_ABILITY _ability;
        public void Initialize(GOODS_TRANSCEND_ABILITY ability)
        {
            Initcomponent();

            _ability = ability;

            _lblTitle.text = StringManager.Instance().GetString(_ability.ability_Name);
            _lblDesc.text = StringManager.Instance().GetGoodsTranscendAbilityDesc(_ability.ability_id);
        }

        void Initcomponent()
        {
            _lblTitle = util.GetComponent<UILabel>(gameObject, "lb_title");
            _lblDesc = util.GetComponent<UILabel>(gameObject, "lb_desc");
        }
    }
}
