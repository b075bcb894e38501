/*
 * Shows one mileage-mall product row. Initialize stores the product data, the mall entry and an
 * expiry time, caches child widgets and button handlers, and then calls Refresh to fill in the
 * name, icon, VIP badge, timer visibility, price and purchase-count state. The user's buy count on
 * the mall entry, clamped to 11, selects the price and LP requirement, and RefreshCount can be
 * called later to redraw the count, LP limit and price. Update runs a once-per-second countdown
 * until the expiry passes. Buying goes through a confirmation popup whose OK action rechecks
 * eligibility and then sends the purchase request.
 */
using UnityEngine;
using GodLib;


public class ITEM_mileage_oldmall : MonoBehaviour {
    // 몰 정보
    ALL_MALL_INFO _mileageMallInfo = null;
    MILEAGE_OLDMALL_INDEX _mileageOldmallIndex = 0;

    // Time out
    private bool _isTimeOver = false;

    // 몰을 등록한 패키지몰의 몰정보
    MALL_INFO _mallInfo = null;

    UILabel _lblItemName = null;           //아이템 명
    UITexture _texVip = null;              //VIP 텍스쳐
    GameObject _goEvent = null;            //이벤트 리본
    GameObject _goView = null;             //보기 버튼
    GameObject _goViewList = null;         //보기 버튼            
    GameObject _goTimer = null;            //타이머
    UILabel _lblTime = null;               //남은 시간
    UILabel _lblPrice = null;              //가격
    ITEM_alltype_icon _allTypeIcon = null; //Icon
    MojitoLocalize _mlLPLimit = null;          //LP 제한 텍스트
    GameObject _goLPLimit = null;          //LP 제한 오브젝트
    GameObject _goBuyCount = null;         //구매 가능여부/횟수 표시하는 오브젝트
    GameObject _goSoldOut = null;          //품절 표시 오브젝트
    UILabel _lblBuyCount = null;           //구매 횟수 오브젝트

    void Update()
    {
        // Nothing ticks unless a positive expiry was given and the countdown has not yet run out.
        if (_expiredTime <= 0L || _isTimeOver)
            return;

        OnMissionTimer();
    }

	/// <summary>
    /// info:패키지몰애 등록된 마일리지몰에 대한 정보.
    /// mallInfo:개별 마일리지몰 정보
	/// </summary>
    public void Initialize( ALL_MALL_INFO info, MALL_INFO mallInfo, long expiredTime) {
        // The fields are stored before InitComponent and Refresh run, because Refresh reads both
        // the product data and the mall entry. mallInfo must be non-null, since its mallIndex is
        // read here.
        _mileageMallInfo = info;
        _expiredTime = expiredTime;
        _mileageOldmallIndex = (MILEAGE_OLDMALL_INDEX)mallInfo.mallIndex;
        _mallInfo = mallInfo;
        
		InitComponent();
		Refresh();
	}

    private long _expiredTime = -1;

	private void InitComponent()
	{
		// This runs on every Initialize call. The onClick assignments replace any earlier handlers
		// rather than adding more.
		_lblItemName =	util.GetComponent<UILabel>(gameObject,"Pivot/ItemName/lblItemName");
		_texVip = util.GetComponent<UITexture>(gameObject,"Pivot/Item/vip");
		_goEvent = util.Find(gameObject,"Pivot/ItemName/ribon");
		_goView = util.Find(gameObject,"Pivot/btn_view");
		_goViewList = util.Find(gameObject,"Pivot/btn_view_list");
		_goTimer = util.Find(gameObject,"Pivot/Time");
		_lblTime = util.GetComponent<UILabel>(gameObject,"Pivot/Time/lblTime");
		_lblPrice = util.GetComponent<UILabel>(gameObject,"Pivot/btn_Price/label");

		UIEventListener.Get(_goView).onClick = OnButton_btnView;
		UIEventListener.Get(_goViewList).onClick = OnButton_btnView;
		UIEventListener.Get(util.Find(gameObject,"Pivot/btn_Price"))
				.onClick = OnButton_btnBuy;

		// icon
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject,"Pivot/Item/PI_ALLTYPE");
		// The icon lives in an instantiated prefab, so the prefab is initialized first and the
		// icon component is then taken from, or added to, its instance.
		pi.Initialize();
		_allTypeIcon = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
		
		_mlLPLimit = util.GetComponent<MojitoLocalize>(gameObject, "Pivot/LP/lblLPLimit");
		_goLPLimit = util.Find(gameObject, "Pivot/LP");
		_goBuyCount = util.Find(gameObject, "Pivot/limit");
		_goSoldOut = util.Find(gameObject, "Pivot/limit/cover");
		_lblBuyCount = util.GetComponent<UILabel>(gameObject,"Pivot/limit/count/Label");
	}
	
	public long GetPrice()
        {
        int buyCount = GetCount();

        // The price depends on the user's past purchases: buyCount 2 reads sell_value[2], and any
        // count of 12 or more reads sell_value[11].
        return _mileageMallInfo.sell_value[buyCount];
    }
	
	public void RefreshPrice () {
		// The "N0" format gives group separators and no decimals, using the game's culture.
		_lblPrice.text = GetPrice().ToString("N0", ResourceManager.GetCultureInfo());
	}

	private void Refresh()
	{
		if (_mileageMallInfo == null)
		{
			MLog.LogWarning("NULL _mielageInfo");
			return;
		}
		
		// 이름
		_lblItemName.text = StringManager.GetDisplayString(_mileageMallInfo.nameIndex, _mileageMallInfo.rewardItemInfo);

		// 아이콘
		_allTypeIcon.Initialize(_mileageMallInfo.rewardItemInfo);
		
		// bg icon
		if (_texVip != null)
		{
			bool enableVip = (1 < util.GetVipDispLevel(_mileageMallInfo.vipGrade));
			_texVip.gameObject.SetActive(enableVip);
			if (enableVip)
				UtilForNGUI.SetTexture2( _texVip, StringManager.Instance().GetTextureNameVIP(_mileageMallInfo.vipGrade));
		}

		//남은 시간
		MALL_INFO mallInfo =  _mallInfo;
        long timeLeft = mallInfo.endDate - TimeManager.GetCurrntUTCTime();
        // The mall counts as permanent when endDate is negative or when the integer quotient of
        // timeLeft by 31,536,000 exceeds 10. For example, 400,000,000 gives 12 and counts as
        // permanent, while 300,000,000 gives 9 and does not.
        bool permanent_mall = 10 < (timeLeft/(60*60*24*365)) || (mallInfo.endDate < 0);
						
		//이벤트 미이지 숨김
		_goEvent.SetActive(!permanent_mall);

		SetUI_DetailView();

		// Hiding the timer object also stops countdown refreshes, because OnMissionTimer checks
		// activeSelf.
		_goTimer.SetActive(!permanent_mall);

		RefreshPrice();

		// 구매 횟수 세팅
		int buy_limit = mallInfo.buyLimit;
		// A positive limit shows the count as current over limit. When the limit has been reached,
		// the row is covered and the LP warning is hidden. A zero or negative limit hides the
		// counter and its label's parent.
		if( buy_limit > 0 ) {
			// 구매 횟수를 전부 채운 경우 검은색으로 덮음
			_goBuyCount.SetActive(true);
			int buy_count = mallInfo.userInfo.buyCount;
			_lblBuyCount.text = string.Format( StringManager.Instance().GetString("Craft_MinMax_Count"), buy_count, buy_limit);
			if( buy_count >= buy_limit ) {
				_goSoldOut.SetActive(true);
				_goLPLimit.SetActive(false);
			}
		}
		else {
			_goBuyCount.SetActive(false);
			_lblBuyCount.transform.parent.gameObject.SetActive(false);
		}
		
		// RefreshCount runs last, and its SetCount call decides the final visibility of the
		// counter, the sold-out cover and the price button, overriding what was set above. The
		// label parent hidden in the else branch stays hidden.
		RefreshCount();
	}

	private int GetCount()
	{
		int buyCount = this._mallInfo.userInfo.buyCount;
		// Clamping to 11 means the price and LP arrays are read at index 11 at most. GetPrice and
		// RefreshCount both use this same index.
		if( 12 <= buyCount )
		{
			buyCount = 12 - 1;
		}

		return buyCount;
	}

	private int GetRewardCount()
	{
		int reward_count = 0;
		// At most one reward is counted, so the result is always 0 or 1.
		if (_mileageMallInfo.rewardItemInfo.reward_ItemType > -1)
			reward_count++;

		return reward_count;
	}

	private void SetUI_DetailView()
	{
		int reward_count = GetRewardCount();
		// With exactly one reward, the package type picks the single-view button, the list button
		// or neither. With no reward, the list button is shown.
		if( reward_count == 1 )
		{
			switch( util.IsPackage(_mileageMallInfo.rewardItemInfo) )
			{
			case util.PACKAGE_TYPE.DETAIL:
				_goView.SetActive(false);
				_goViewList.SetActive(true);
				break;
			case util.PACKAGE_TYPE.INFO:
				_goView.SetActive(true);
				_goViewList.SetActive(false);
				break;
			case util.PACKAGE_TYPE.NONE:
				_goView.SetActive(false);
				_goViewList.SetActive(false);
				break;
			}
		}
		else
		{
			_goView.SetActive(false);
			_goViewList.SetActive(true);
		}
	}

    private float fTime = 0.0f;
    private void OnMissionTimer()
    {
        // Time accumulates even while the timer is hidden, so the first refresh after the timer
        // becomes visible can happen immediately.
        fTime += Time.deltaTime;

        if (false == _goTimer.activeSelf)
            return;

        // Resetting the accumulator on each refresh limits updates to about once per second.
        if( fTime < 1.0f )
		{
            return;
        }
        else
        {
            fTime = 0.0f;

            RefreshMission_Timer();
        }
    }

	/// <summary>
	/// 남은시간 갱신
	/// </summary>
    private void RefreshMission_Timer()
    {
        // Remaining time is measured to the expiry passed to Initialize, not to the mall entry's
        // endDate.
        long lTime = _expiredTime - TimeManager.GetCurrntUTCTime();

        string szTime = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", StringManager.Instance().TimeToStr(lTime));
        _lblTime.text = szTime;

        // At zero or below, the time-over string replaces the formatted time, and _isTimeOver
        // stops further Update ticks.
        if (lTime <= 0)
        {
            _lblTime.text = StringManager.Instance().GetString("TIME_OVER_ITEM");
			_isTimeOver = true;
            return;
        }
    }

	// btn_view
	private void OnButton_btnView(GameObject btnObj)
	{
		int reward_count = GetRewardCount();
		if( reward_count > 1 ) 
		{
			//마일리지 몰 유무에 따른 팝업 차별화
			if(_mileageOldmallIndex == MILEAGE_OLDMALL_INDEX.MILEAGE_OLDMALL_INDEX_GOODS)
			{
				var skillCardInfoCheck = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP_SKILL_INFO) as POPUP_skillcard_popup_luxury_info;
                
				if (skillCardInfoCheck == null)
				{
					PopupManager.ShowPopupEx(new PopupInfo {
                        popupType = PopupManager.POPUPTYPE.LUXURY_SHOP_SKILL_INFO, 
                        arg = _mileageMallInfo.productID
                    });
				}
			}
			else
			{			
				var checkPopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP_GOODS_INFO) as POPUP_goods_popup_luxury_info;
                
				if (checkPopup == null)
				{
					PopupManager.ShowPopupEx(new PopupInfo {
                        popupType = PopupManager.POPUPTYPE.LUXURY_SHOP_GOODS_INFO,
                        arg = _mileageMallInfo.productID
                    });
				}
			}
		}
		else
		{
			REWARD_ITEM_INFO reward_product_info = _mileageMallInfo.rewardItemInfo;
			// When the count is not above 1, the info view is shown for the reward item itself.
			util.OnPackageOrItemGetInfo(reward_product_info);
		}
	}

	private void OnButton_btnBuy(GameObject btnObj)
	{
		// Eligibility is checked here before the confirmation opens and checked again in
		// ProcessBuyMileageMall, so the request reflects the state at the moment OK is pressed.
		if( util.ProcessCanBuyAllMall(_mallInfo, _mileageMallInfo) == false )
		{
			return;
		}
		
		string itemName = _lblItemName.text;
		string szMessage = StringManager.Instance().GetSpecialString( "BuyMileageItem", itemName);

		// The confirmation receives the product's probOpenID with type 0 along with the message.
		// Only its OK action leads to a purchase.
		PopupManager.ShowPopupEx(new PopupInfo{
                    popupType = PopupManager.POPUPTYPE.OKCANCEL, 
                    message = szMessage, 
                    arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO {
                        _probOpenID = _mileageMallInfo.probOpenID,
                        _type = 0
                    }, 
                    okAction = ProcessBuyMileageMall
                });
	}

	/// <summary>
	/// Send
	/// </summary>
	private void ProcessBuyMileageMall()
	{
		if( util.ProcessCanBuyAllMall(_mallInfo, _mileageMallInfo) == false )
		{
			return;
		}
		
		// This sends the mall entry's seq and productID. Nothing here redraws the row, so updating
		// the count and price depends on a later RefreshCount call.
		NetworkProcess.Instance().Send_CG_BUY_MILEAGE_OLDMALL( _mallInfo.seq, _mallInfo.productID);
	}

	public void RefreshCount()
	{
		SetCount(GetLimitedProductBuyCount(), _mallInfo.buyLimit );
		
		// LP 부족시
		if( _mileageMallInfo.lp_limit[GetCount()] > 0 ) {
			_mlLPLimit.Set(_mileageMallInfo.lp_limit[GetCount()]);
			_goLPLimit.SetActive( GameGlobal.Instance().gameRecordInfo.ladder_point < _mileageMallInfo.lp_limit[GetCount()] );
		}
		else {
			_goLPLimit.SetActive(false);
		}
		
		RefreshPrice();
	}

	private int GetLimitedProductBuyCount()
	{
		// A missing mall entry is treated as zero purchases.
		return _mallInfo != null ? _mallInfo.userInfo.buyCount : 0;
	}

	public void SetCount(int current_count, int max_count)
	{
		
		// There are three cases. A limit of -1 means unlimited and hides the counter. A nonzero
		// limit that has been reached hides the price button and shows the sold-out cover.
		// Everything else, including a limit of 0, keeps the button and shows current over limit;
		// so 5 of 5 is sold out, while 3 of 0 falls to the last branch.
		if( max_count == -1 ) //무한대로 구매가능
		{
			util.Find(gameObject, "Pivot/btn_Price", false).SetActive(true);
			_goBuyCount.SetActive(false);
			_goSoldOut.SetActive(false);
		}
		else if( max_count != 0 && max_count <= current_count ) // 품절
		{
			util.Find(gameObject, "Pivot/btn_Price", false).SetActive(false);
			_goBuyCount.SetActive(true);
			_goSoldOut.SetActive(true);
			_lblBuyCount.text = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), current_count, max_count);
		}
		else
		{
			util.Find(gameObject, "Pivot/btn_Price").SetActive(true);
			_goBuyCount.SetActive(true);
			_goSoldOut.SetActive(false);
			_lblBuyCount.text = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), current_count, max_count);
		}
	}
}
