/*
 * Shows the reward items and price of a shop package, and sends a buy request after confirmation
 * and a wallet check. Initialize resolves up to six item slots and registers the back button.
 * SetPopupArg stores the package and fills the UI at once, so Initialize must have run first or
 * the widgets are still unset. SetUI looks the package's contents up in the item package table. It
 * stops with a logged error if the argument is missing, is not a package, or names an unknown
 * package.
 */
using UnityEngine;
using GodLib;

public class POPUP_shop_package_info : POPUP_Base
{
    private class Item
    {
        public GameObject   owner;
        public UILabel      lblItemName;
        public UITexture    txtrItem;
    }

    private const int MAX_ITEM_COUNT = 6;

    private UILabel             _lblPackageName;
    private UILabel             _lblPrice;

    private SHOP_PACKAGE_INFO   _shopPackageInfo;
    /// <summary>
    /// Six fixed slots under ScrollView/Grid, named List1 to List6. The package's reward array is
    /// indexed into them, so it may hold at most six entries.
    /// </summary>
    private Item[]              _arrItem = new Item[MAX_ITEM_COUNT];

    private void InitComponent()
    {
        _lblPackageName = util.GetComponent<UILabel>( gameObject, "sub_title/Label" );
        _lblPrice       = util.GetComponent<UILabel>( gameObject, "btn_purchase/price/Label" );

        for ( int i = 0; i < _arrItem.Length; ++i )
        {
            _arrItem[i] = new Item();
            _arrItem[i].owner   = util.Find( gameObject, string.Format("ScrollView/Grid/List{0}", (i+1)), false );
            _arrItem[i].lblItemName = util.GetComponent<UILabel>( gameObject, string.Format("ScrollView/Grid/List{0}/des", (i+1)) );
            _arrItem[i].txtrItem    = util.GetComponent<UITexture>( gameObject, string.Format("ScrollView/Grid/List{0}/img/list_box/img_item", (i+1)) );
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_close", 0.0f, null );
    }

    public override void SetPopupArg(object arg)
    {
        // The cast throws for an argument of another type.
        _shopPackageInfo = (SHOP_PACKAGE_INFO) arg;

        // 상품정보 셋팅
        SetUI();
    }

    private void SetUI()
    {
        if ( _shopPackageInfo == null )
        {
            MLog.LogError("_shopPackageInfo is NULL!!");
            return;
        }

        if ( _shopPackageInfo.rewardItemInfo.reward_ItemType != (int)Define.ITEM_TYPE.ITEM_TYPE_PACKAGE )
        {
            MLog.LogError("_shopPackageInfo.reward_ItemType is not package:" + _shopPackageInfo.rewardItemInfo.reward_ItemType);
            return;
        }

        int packageItemInfoID = _shopPackageInfo.rewardItemInfo.reward_iteminfoID;
        if ( false == DataManager.instance._itemPackageMap.ContainsKey(packageItemInfoID) )
        {
            MLog.LogError("Invalid itemPackage_itemInfoID:" + packageItemInfoID);
            return;
        }

        ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[packageItemInfoID];
        for ( int i = 0; i < itemPackage.rewardItemInfo.Length; ++i)
        {
            // Entries with an item type of zero or less hide their slot. Slots beyond the
            // package's reward count are left untouched.
            if ( itemPackage.rewardItemInfo[i].reward_ItemType > 0 )
            {
                REWARD_ITEM_INFO rewardItemInfo = itemPackage.rewardItemInfo[i];
                string texName = StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)rewardItemInfo.reward_ItemType, rewardItemInfo.reward_iteminfoID ); // 아이템 타입, NO
                UtilForNGUI.SetTexture2( _arrItem[i].txtrItem, texName );
                _arrItem[i].lblItemName.text = StringManager.Instance().GetItemCountString( (Define.ITEM_TYPE)rewardItemInfo.reward_ItemType, rewardItemInfo.reward_iteminfo_value, rewardItemInfo.reward_iteminfoID, false );
                _arrItem[i].owner.SetActive( true );
            }
            else
            {
                _arrItem[i].owner.SetActive( false );
            }
            
        }

        _lblPackageName.text= StringManager.Instance().GetString( _shopPackageInfo.nameIndex );
        // The price is shown as a plain number, while the name is looked up as a string key.
        _lblPrice.text      = _shopPackageInfo.sell_value.ToString();
    }

    public void OnButton_btn_close( GameObject go )
    {
        PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
    }

    public void OnButton_btn_purchase( GameObject go )
    {
        string productName = _shopPackageInfo.nameIndex;
        // Confirmation comes first; the wallet check and the network request happen only from the
        // OK action.
        PopupManager.ShowPopupEx( new PopupInfo
                                {
                                    popupType = PopupManager.POPUPTYPE.SHOP_BUY,
                                    message = StringManager.Instance().GetPopupMessage( "p_popup3", productName ),
                                    okAction = () => {
                                        this.CheckWallet( );
                                    }
                                });
    }

    private void CheckWallet( )
    {
        // Stops without sending when util.CheckWallet returns false for the sell currency and
        // price.
        if ( false == util.CheckWallet( (Define.ITEM_TYPE)_shopPackageInfo.sell_ItemType, _shopPackageInfo.sell_value, null ) )
            return;

        NetworkProcess.Instance().Send_CG_BUY_ITEM_PACKAGE( _shopPackageInfo.productID );
    }
}
