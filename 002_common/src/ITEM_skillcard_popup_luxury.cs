/*
 * Shows one luxury gacha product row in the mileage shop. Initialize requires a probability table
 * for the product; it then stores that table together with the mall entry and expiry, caches the
 * widgets, and fills in the name, image, VIP badge and timer visibility. Both the price button and
 * the list button open the luxury gacha popup, passing this row along with the mall entry, the
 * product data and the probability table. Update drives a once-per-second countdown that ends when
 * the expiry passes.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class ITEM_skillcard_popup_luxury : MonoBehaviour {
    // 몰 정보
    private MALL_INFO _mallInfo = null;
    private MILEAGE_MALL_INFO _mileageMallInfo = null;
    /// <summary>
    /// Holds the probability entries for this product, taken from DataManager by productID and
    /// handed to the gacha popup.
    /// </summary>
    private Dictionary<int, MILEAGE_MALL_CLIENT_INFO> _mileageProbList;

    // Time out
    private bool _isTimeOver = false;
    public bool IsTimeOver { get { return _isTimeOver; } }
    
    private UILabel _lblItemName;           // 아이템 명
    private UITexture _texItem;             // 아이템 이미지
    private UITexture _texVip;              // VIP 텍스쳐
    private GameObject _goEvent;            // 이벤트 리본
    private GameObject _goView;             // 보기 버튼
    private GameObject _goTimer;            // 타이머
    private UILabel _lblTime;               // 남은 시간
    private UILabel _lblPrice;              // 가격
    private UITexture _texPriceIcon;        // 가격 텍스쳐

    /// <summary>
    /// This stays -1 when Initialize returns early, which keeps Update from ticking.
    /// </summary>
    private long _expiredTime = -1L;

    void Update()
    {
        if (_expiredTime <= 0L || _isTimeOver)
            return;

        OnMissionTimer();
    }

    public void Initialize(MILEAGE_MALL_INFO info, MALL_INFO mallInfo, long expiredTime) {
        _mileageMallInfo = info;
        
        // 상품별 확률표를 구성한다.
        if (!DataManager.instance._mileageMallProbList.ContainsKey(_mileageMallInfo.productID))
        {
            // Without a table, Initialize returns before storing the mall entry or caching
            // widgets, so the row stays unfilled and its buttons stay unbound.
            Debug.LogError("Mileage Prob Data is NULL!!");
            return;
        }
        
        _mileageProbList = DataManager.instance._mileageMallProbList[_mileageMallInfo.productID];
        _mallInfo = mallInfo;
        _expiredTime = expiredTime;

		InitComponent();
		Refresh();
	}
	
	private void InitComponent()
	{
		_lblItemName =	util.GetComponent<UILabel>(gameObject,"Pivot/ItemName/lblItemName");
        _texItem = util.GetComponent<UITexture>(gameObject, "Pivot/Item/item_texture");
		_texVip = util.GetComponent<UITexture>(gameObject,"Pivot/Item/vip");
		_goEvent = util.Find(gameObject,"Pivot/ItemName/ribon");
		_goView = util.Find(gameObject,"Pivot/btn_view");
		_goTimer = util.Find(gameObject,"Pivot/Time");
		_lblTime = util.GetComponent<UILabel>(gameObject,"Pivot/Time/lblTime");
		_lblPrice = util.GetComponent<UILabel>(gameObject,"Pivot/btn_Price/label");
        _texPriceIcon = util.GetComponent<UITexture>(gameObject, "Pivot/btn_Price/Texture");

		UIEventListener.Get(util.Find(gameObject,"Pivot/btn_Price"))
				.onClick = OnButton_btnBuy;
		// Both buttons route to OnButton_btnBuy, so the list button also opens the gacha popup.
		UIEventListener.Get(util.Find(gameObject, "Pivot/btn_view_list"))
				.onClick = OnButton_btnBuy;
	}

	private void Refresh()
	{
        //detail버튼 보이지않도록하기
		if( _goView != null ) {
			// Every Refresh hides the detail button and the price icon for this row.
			_goView.SetActive(false);
		}
		if( _texPriceIcon != null ) {
			_texPriceIcon.gameObject.SetActive(false);
		}
		
		if (_mileageMallInfo == null)
		{
			MLog.LogWarning("NULL _mielageInfo");
			return;
		}
		
		// 이름
		_lblItemName.text = StringManager.GetDisplayString(_mileageMallInfo.nameIndex, -1, -1, -1);

        // 아이템 이미지
        string src_str = "Sprite";
        // The image name is "Sprite" plus displayResource; for example, 12 gives "Sprite12".
        UtilForNGUI.SetTexture2(_texItem, src_str+_mileageMallInfo.displayResource);

		// bg icon
		if (_texVip != null)
		{
			bool enableVip = (1 < util.GetVipDispLevel(_mileageMallInfo.vipGrade));
			_texVip.gameObject.SetActive(enableVip);
			if (enableVip)
				UtilForNGUI.SetTexture2( _texVip, StringManager.Instance().GetTextureNameVIP(_mileageMallInfo.vipGrade));
		}

		//남은 시간
		MALL_INFO mallInfo =  GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_MILEAGE, 0, _mileageMallInfo.productID);
        // Permanence is judged from the mall entry looked up in AllMall by productID, not from the
        // entry passed to Initialize. The rule is a negative endDate, or a quotient above 10 when
        // dividing by 31,536,000.
        long timeLeft = mallInfo.endDate - TimeManager.GetCurrntUTCTime();
        bool permanent_mall = 10 < (timeLeft/(60*60*24*365)) || (mallInfo.endDate < 0);
						
		//이벤트 미이지 숨김
		_goEvent.SetActive(!permanent_mall);

		_goTimer.SetActive(!permanent_mall);

		RefreshPrice();
	}

	public long GetPrice()
	{
        // 구매 횟수
        int buyCount = this._mallInfo.userInfo.buyCount;

        // Clamping to 11 means mileagePrice is read at index 11 at most; for example, buyCount 14
        // reads mileagePrice[11].
        if( 12 <= buyCount )
        {
            buyCount = 12 - 1;
        }

		return _mileageMallInfo.mileagePrice[buyCount];
	}

    private float fTime = 0.0f;

    private void OnMissionTimer()
    {
        // Time accumulates whether or not the timer is visible, and the label refreshes about once
        // per second while the timer is shown.
        fTime += Time.deltaTime;

        if (false == _goTimer.activeSelf)
            return;

        if (fTime < 1.0f)
            return;
        else
        {
            fTime = 0.0f;

            RefreshMission_Timer();
        }
    }

	private void RefreshMission_Timer()
    {
        long lTime = _expiredTime - TimeManager.GetCurrntUTCTime();
        string szTime = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", StringManager.Instance().TimeToStr(lTime));
        _lblTime.text = szTime;

        // At zero or below, the time-over string replaces the countdown and Update stops ticking.
        if (lTime <= 0)
        {
            _lblTime.text = StringManager.Instance().GetString("TIME_OVER_ITEM");
            _isTimeOver = true;
            return;
        }
    }

	public void RefreshPrice () {
		// The price label shows a fixed localized string rather than GetPrice's value.
		string item_name = StringManager.Instance().GetString("b1259");	// 뽑기
		_lblPrice.text = item_name;
	}

	private void OnButton_btnBuy(GameObject btnObj)
	{
        // If elapsed time is over
        long current_time = TimeManager.GetCurrntUTCTime();
        // An endDate of zero or below counts as no expiry. A positive endDate that has already
        // passed blocks the popup and shows a toast instead.
        if (0 < _mallInfo.endDate &&
            _mallInfo.endDate < current_time) {
                // 구매 지연. 만료된 아이템입니다. 새로고침 해주세요
                PopupManager.ShowToastID("shop_0980");
                return;
        }

        POPUP_popup_luxury_gacha.ARG args = new POPUP_popup_luxury_gacha.ARG();
        // The popup receives this row itself along with the data it was initialized with.
        args._item = this;
        args._mallInfo = this._mallInfo;
        args._mileageMallInfo = this._mileageMallInfo;
        args._mileageProbList = this._mileageProbList;
        
        PopupManager.ShowPopupEx(new PopupInfo {
                popupType = PopupManager.POPUPTYPE.LUXURY_GACHA, 
                arg = args
            });
    }
	
	public void RefreshCount() {
	}
}
