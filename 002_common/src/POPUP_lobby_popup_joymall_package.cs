/*
 * Shows the contents and price of one joy mall package and routes a purchase back to the list item
 * that opened it. Initialize resolves the widgets and buttons. SetInfo must then be called with
 * the owning list item and the package data before the buy button is used, because the handlers
 * read both. Buying asks for confirmation. It first shows a warning when the joy mall popup
 * reports that spending the price would lower the channel grade. The final OK calls the owner's
 * request and closes this popup.
 */
using UnityEngine;

public class POPUP_lobby_popup_joymall_package : POPUP_Base
{
    private UILabel				_lblPackageName;
    private UILabel				_lblPrice;

    /// <summary>
    /// Holds one slot's widgets. It is added as a component onto the List1 to List3 objects in
    /// InitComponent.
    /// </summary>
    private class Item : MonoBehaviour
    {
        public UITexture		_TexImg;
        public UILabel			_LblName;
    }

    /// <summary>
    /// Three display slots. SetInfo indexes them by reward position, so a package may list at most
    /// three rewards.
    /// </summary>
    private Item[]							_items = new Item[3];
    private ITEM_lobby_popup_joymall_list	_owner;
    private JOY_MALL_INFO					_joymallInfo;

    protected override void Awake()
    {
        _BindComponent = false;
        base.Awake();
    }

    private void InitComponent()
    {
        _lblPackageName		= util.GetComponent<UILabel>( gameObject, "sub_title/Label" );
        _lblPrice			= util.GetComponent<UILabel>( gameObject, "Button/price/Label" );

        for ( int i = 0; i < _items.Length; ++i )
        {
            GameObject go = util.Find( gameObject, string.Format("List{0}", i + 1 ), false );
            _items[i] = go.AddComponent<Item>();

            _items[i]._LblName = util.GetComponent<UILabel>( _items[i].gameObject, "des" );
            _items[i]._TexImg = util.GetComponent<UITexture>( _items[i].gameObject, "img/list_box/img_item" );
        }

        UIEventListener.Get( util.Find(gameObject, "btn_close", false) ).onClick	= OnButton_btn_close;
        UIEventListener.Get( util.Find(gameObject, "Button", false) ).onClick		= OnButton_btn_buy;
    }

    public override void Initialize()
    {
        base.Initialize();
        InitComponent();
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    public void SetInfo( ITEM_lobby_popup_joymall_list owner, JOY_MALL_INFO joymallInfo )
    {
        _owner = owner;
        _joymallInfo = joymallInfo;
        for ( int i = 0; i < joymallInfo.rewardItemInfo.Length; ++i )
        {
            REWARD_ITEM_INFO reward = joymallInfo.rewardItemInfo[i];
            // Slots whose reward id is zero or negative are hidden.
            if ( reward.reward_iteminfoID <= 0 )
            {
                _items[i].gameObject.SetActive(false);
            }
            else
            {
                _items[i].gameObject.SetActive(true);
                _items[i]._LblName.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)reward.reward_ItemType, reward.reward_iteminfo_value, reward.reward_iteminfoID, false);
                string texName = StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)reward.reward_ItemType, reward.reward_iteminfoID );
                UtilForNGUI.SetTexture2( _items[i]._TexImg, texName );
            }
        }

        // The title is taken from the owner list item, and the confirmation message later reuses
        // this label's text.
        _lblPackageName.text	= _owner.GetItemName();
        _lblPrice.text			= StringManager.Instance().GetStringFromMoney( joymallInfo.sell_value, false );
    }

    void OnButton_btn_close( GameObject go )
    {
        PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
    }
    
    private void ShowBuyOkCancelPopup()
    {
        PopupManager.ShowPopupEx( new PopupInfo
                                {
                                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                                    message = string.Format("\"{0}\"\n{1}", _lblPackageName.text, StringManager.Instance().GetString("s_buy_popup")),
                                    okAction = () => {
                                        // The purchase request goes through the owner before this
                                        // popup closes.
                                        _owner.RequestBuyJoymallItem();
                                        PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
                                    }
                                });
    }

    void OnButton_btn_buy( GameObject go )
    {
        POPUP_lobby_popup_joymall popup = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        // Purchases are ignored unless the joy mall popup is open and the owner allows the
        // purchase.
        if ( popup == null )
            return;

        if ( !_owner.ProcessCanBuy( ) )
            return;

        // When a grade drop is predicted, the warning's OK leads into the usual confirmation, so
        // the player confirms twice.
        if ( popup.IsGradeDownIfBuyProduct( _joymallInfo.sell_value ))
        {
            PopupManager.ShowPopupEx( new PopupInfo
                                    {
                                        popupType = PopupManager.POPUPTYPE.OKCANCEL,
                                        okAction = () =>
                                        {
                                            ShowBuyOkCancelPopup();
                                        },
                                        message = StringManager.Instance().GetSpecialString("joymall_buy_alert", popup.GetCurChannelGradeString())
                                    });
        }
        else
        {
            ShowBuyOkCancelPopup();
        }
    }
}
