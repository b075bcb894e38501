/*
 * Drives one row of the recommended-shop list for a MALL_INFO entry. Initialize accepts only
 * recommend-type entries whose product exists in DataManager._recommendMallMap. It then caches
 * child references and the ALL_MALL_INFO record and fills in name, icon, price, VIP badge,
 * ladder-point limit and purchase count. Update redraws the remaining-time label every frame once
 * _mall_info is set. Buying runs a buy check, a confirm popup, a wallet check on OK and then a
 * network request; the view button shows reward info unless the offer has expired or sold out.
 */
using UnityEngine;
using GodLib;

public class ITEM_recommendshop_list : MonoBehaviour
{
	/// <summary>
	/// This is looked up from the recommend map in Initialize and stays null until then, which the
	/// view handler checks.
	/// </summary>
	ALL_MALL_INFO _recommendMallInfo;

	/// <summary>
	/// Set only after Initialize gets past the product lookup; Update does nothing while it is
	/// null.
	/// </summary>
	MALL_INFO _mall_info;

    UILabel _uiLabelItemName;
    ITEM_alltype_icon _item;
    GameObject _goSoldOut;
	UITexture _uiTextureVipLimit;
	UITexture _uiTexturePrice;
	UILabel _uiLabelPrice;

	UILabel _uiLabelCount;
	GameObject _goCount;

    GameObject _goRemainTime;
    UILabel _uiLabelRemainTime;

    GameObject _goLPLimit;
    MojitoLocalize _mlLPLimit;

    /// <summary>
    /// Resolves child objects by path under this row and wires both buttons; it is called from
    /// Initialize only after the product lookup succeeds.
    /// </summary>
    void InitComponent()
    {
        _uiLabelItemName = util.GetComponent<UILabel>(gameObject, "Anchor/ItemInfo/ItemName/lblItemName");
        
        _goSoldOut = util.Find(gameObject, "Anchor/complete");       

        // The sold-out marker starts hidden and is shown again only when the buy limit is reached.
        _goSoldOut.SetActive(false);

		_uiTextureVipLimit = util.GetComponent< UITexture >( gameObject, "Anchor/vip_limit/icon" );
        _uiLabelPrice = util.GetComponent<UILabel>(gameObject, "Anchor/btn_purchase/lblPrice");
        _uiTexturePrice = util.GetComponent<UITexture>(gameObject, "Anchor/btn_purchase/icon_diamond");

        _uiLabelCount = util.GetComponent<UILabel>(gameObject, "Anchor/count/Label");
        _goCount = util.Find(gameObject, "Anchor/count");


        _goRemainTime = util.Find(gameObject, "Anchor/day");
        _uiLabelRemainTime = util.GetComponent<UILabel>(gameObject, "Anchor/day/Label");

        _goLPLimit = util.Find(gameObject, "Anchor/LP");
        _mlLPLimit = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/LP/lblLPLimit");
        
        var pi = util.GetComponent<PrefabInstance>(gameObject, "Anchor/ItemInfo/PI_ALLTYPE");
        // The prefab instance is initialized before its Instance is read to fetch or add the icon
        // component.
        pi.Initialize();
        _item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
        
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_view")).onClick = OnButton_btn_view;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_purchase")).onClick = OnButton_btn_purchase;
    }


    public void Initialize(MALL_INFO mall_info)
    {
        if (mall_info.mallType == (int)Define.MALL_TYPE.MALL_TYPE_RECOMMEND)
        {
            // An entry whose product is missing from the map returns before InitComponent, leaving
            // every field null.
            if(DataManager.instance._recommendMallMap[mall_info.mallIndex].ContainsKey(mall_info.productID) == false)
            {
                return;
            }

            InitComponent();

            _mall_info = mall_info;
            _recommendMallInfo = DataManager.instance._recommendMallMap[mall_info.mallIndex][mall_info.productID];

            var reward_item = _recommendMallInfo.rewardItemInfo;

            _uiLabelItemName.text = StringManager.GetDisplayString(_recommendMallInfo.nameIndex, reward_item);
            _item.Initialize(reward_item);


            // The tiered arrays are indexed by the user's buy count, capped at 11: buyCount 3 uses
            // index 3, and buyCount 15 uses index 11.
            int sellValueIndex = mall_info.userInfo.buyCount;
            if(sellValueIndex >= 12)
            {
                sellValueIndex = 11;
            }

            
            {
                var lp_limit_index = sellValueIndex;
                // A limit of 0 or less leaves the LP object untouched; otherwise it shows only
                // while the player's ladder_point is below the limit, for example 900 against
                // 1000.
                if(_recommendMallInfo.lp_limit[lp_limit_index] > 0)
                {
                    _mlLPLimit.Set(_recommendMallInfo.lp_limit[lp_limit_index]);
                    _goLPLimit.SetActive(GameGlobal.Instance().gameRecordInfo.ladder_point < _recommendMallInfo.lp_limit[lp_limit_index]);
                }
            }


			//Price
			long sellValue = _recommendMallInfo.sell_value[ sellValueIndex ];
			// N0 adds thousands separators and drops decimals in the culture from ResourceManager,
			// so 12500 shows as 12,500 in an English culture.
			_uiLabelPrice.text = sellValue.ToString( "N0", ResourceManager.GetCultureInfo() );

			string iconName = StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)_recommendMallInfo.sell_ItemType );
            UtilForNGUI.SetTexture2( _uiTexturePrice, iconName );


            // The VIP badge shows only when the displayed VIP level is above NORMAL_USER.
            bool visible = ( (int) Define.VIP_GRADE.NORMAL_USER < util.GetVipDispLevel( _recommendMallInfo.vipGrade ) );
            _uiTextureVipLimit.gameObject.SetActive( visible );
            if ( visible )
            {
                UtilForNGUI.SetTexture2( _uiTextureVipLimit, StringManager.Instance().GetTextureNameVIP( _recommendMallInfo.vipGrade ) );
            }


			//Count
			int buyLimit = mall_info.buyLimit;
			// A buyLimit of zero or less hides the counter.
			_goCount.SetActive( 0 < buyLimit );
			if ( 0 < buyLimit )
			{
				int buyCount = mall_info.userInfo.buyCount;
				_uiLabelCount.text = string.Format( StringManager.Instance().GetString("Craft_MinMax_Count"), buyCount, buyLimit );

				// Reaching the limit marks the row sold out and hides the LP warning.
				if ( buyLimit <= buyCount )
				{
					_goSoldOut.SetActive(true);
                    _goLPLimit.SetActive(false);
                }
			}
        }
    }

    void Update()
    {
        if(_mall_info == null)
        {
            return;
        }

        // 상품 남은 시간
        long nEndDate = _mall_info.endDate;
        // A negative endDate hides the timer and skips the time calculation.
        if( nEndDate < 0 )
        {
            _goRemainTime.SetActive( false );
            return;
        }

        _goRemainTime.SetActive( true );
        long nCurrentTime = TimeManager.GetCurrntUTCTime();
        long nDeltaTime = nEndDate - nCurrentTime;
        if ( nDeltaTime <= 0L ) // 만료
        {
            // Clamped so an expired offer shows zero instead of a negative time.
            nDeltaTime = 0L;
        }

        // The H:M:S text is built first and replaced by the day format only above 86400, so 90000
        // uses days while exactly 86400 keeps H:M:S.
        string sStr = StringManager.Instance().TimeToStrHMS( nDeltaTime );
        if ( nDeltaTime > 86400L ) // 1일 이상 남은 경우
        {
            sStr = StringManager.Instance().TimeToStrDay( nDeltaTime );
        }

        _uiLabelRemainTime.text = sStr;
    }

	/// <summary>
	/// 구매
	/// </summary>
	/// <param name="go"></param>
	public void OnButton_btn_purchase( GameObject go )
	{
		// 버튼 비활성화 -> 구매 가능 갯수 초과 시 여기 들어옴
		if ( false == util.ProcessCanBuyAllMall( _mall_info, _recommendMallInfo ) )
		{
			return;
		}

		// The confirm popup carries the product's probOpenID as egg gacha info; only OK continues
		// to CheckWallet.
		PopupManager.ShowPopupEx( new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL, message = StringManager.Instance().GetPopupMessage( "p_popup3_package", _uiLabelItemName.text ), arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = _recommendMallInfo.probOpenID,
					_type = (int)Define.GACHA_TYPE.EGG
				}, okAction = () =>
				{
					CheckWallet();
				}
			} );
	}

	/// <summary>
	/// 지갑검사
	/// </summary>
	void CheckWallet()
	{
		// The price index is recomputed with the same cap of 11 as Initialize, so the wallet is
		// checked against the price that was shown.
		int sellValueIndex = _mall_info.userInfo.buyCount;
		if ( sellValueIndex >= 12 )
		{
			sellValueIndex = 11;
		}

		long sellValue = _recommendMallInfo.sell_value[ sellValueIndex ];
		// If the wallet check fails for the sell item type, the method stops without sending the
		// purchase.
		if ( false == util.CheckWallet( (Define.ITEM_TYPE)_recommendMallInfo.sell_ItemType, sellValue ) )
		{
			return;
		}

		//구매
		NetworkProcess.Instance().Send_CG_BUY_RECOMMEND_MALL( _mall_info.seq, _recommendMallInfo.productID );
	}


	public void OnButton_btn_view(GameObject btnobj)
	{
        // The handler does nothing until Initialize has found the product.
        if(_recommendMallInfo != null)
        {
            // 상점에서 구매 체크
            if (_mall_info.endDate > 0 && _mall_info.endDate <= TimeManager.GetCurrntUTCTime())
            {
				// Only a positive endDate that has already passed counts as expired here; zero or
				// negative is never expired.
				PopupManager.ShowToastID( "shop_0980" );
                return;
            }

            // This sold-out test matches Initialize: a positive limit that is reached or exceeded
            // blocks the info view.
            int buyLimit = _mall_info.buyLimit;
            int buyedCount = _mall_info.userInfo.buyCount;

            if (buyLimit > 0 && buyLimit <= buyedCount)
            {
				PopupManager.ShowToastID( "TIME_OVER_SELLING_ITEM" );
                return;
            }

			// Reward info opens only for a positive reward item type.
			if ( 0 < _recommendMallInfo.rewardItemInfo.reward_ItemType )
			{
				var rewardItem = _recommendMallInfo.rewardItemInfo;
                util.OnPackageOrItemGetInfo(rewardItem);
			}
        }        
    }

    /// <summary>
    /// Returns null for a row whose Initialize returned early.
    /// </summary>
    public MALL_INFO GetMallInfo()
    {
        return _mall_info;
    }
}
