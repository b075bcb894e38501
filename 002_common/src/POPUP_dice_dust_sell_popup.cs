/*
 * Lets the player choose how many of one dice-dust item to resell, then sends the sale request.
 * OnInitialized reads the item info id from the popup argument. Refresh then loads the item data
 * and inventory record and fills the labels, slider and gain total. The chosen count, _sellCount,
 * is shared by slider dragging, the +/- buttons and their long-press repeat coroutines, and is
 * capped at the owned count, which is shown at most as 999. SetUI_Slider pushes the count into the
 * slider, and OnRefreshSlider reads it back from the slider position.
 */
using System.Collections;

public class POPUP_dice_dust_sell_popup : POPUP_Base
{
	#region VARIABLES
	private int						_itemInfoID_DiceDust;	// 주사위 먼지 아이템 인포 아이디
	private ITEM_DICE_DUST			_itemDiceDust;			// 인포
	private USER_ITEM_OTHER			_userItemOther_DiceDust;// 얘가 주사위 먼지. 갯수가 나옴.

	private UILabel					_lblDiceDustName;		// 주사위 먼지 이름
	private UITexture				_txtrDiceDust;			// 주사위 먼지 이미지
	private UITexture				_txtDiceDustSellIcon;	// 주사위 먼지 개당 판매시 얻는 재화 아이콘
	private UILabel					_lblDiceDustPrice;		// 주사위 먼지 개당 판매시 얻는 재화의 가격
	private UISlider				_sldrSell;				// 주사위 판매 슬라이더
	private UILabel					_lblCur;				// 현재 팔려는 주사위 갯수 Label
	private UILabel					_lblMax;				// 최대수
	private UILabel					_lblGainGold;			// 판매시 얻는 골드?
	/// <summary>
	/// Shown when the resale currency is not mystic powder; _goGainDust is shown in the other case.
	/// </summary>
	private UnityEngine.GameObject	_goGainGold;
	private UnityEngine.GameObject	_goGainDust;			// 주사위 먼지 구매에 쓰는 주사위 먼지

	// 로직상 숫자
	private int						_sellCount;				// 판매 갯수
	#endregion VARIABLES

	public POPUP_dice_dust_sell_popup()
	{

	}

	#region COMPONENT
	private void InitComponent()
	{
		_lblDiceDustName					= util.GetComponent<UILabel>(	gameObject, "DiceDustInfo/DiceDust/lblName",			false	);
		_txtrDiceDust						= util.GetComponent<UITexture>(	gameObject, "DiceDustInfo/DiceDust/txtrDiceDust",		false	);
		_txtDiceDustSellIcon				= util.GetComponent<UITexture>(	gameObject, "DiceDustInfo/Price/ico_gold",				false	);
		_lblDiceDustPrice					= util.GetComponent<UILabel>(	gameObject, "DiceDustInfo/Price/lblPrice",				false	);
		_sldrSell							= util.GetComponent<UISlider>(	gameObject, "DiceDustSell/count/Slider",				false	);
		// Any slider move calls OnRefreshSlider, which recomputes _sellCount from the slider
		// position.
		UtilForNGUI.SetSliderChangeEvent(this, _sldrSell, OnRefreshSlider);
		_lblCur								= util.GetComponent<UILabel>(	gameObject, "DiceDustSell/count/lblCur",				false	);
		_lblMax								= util.GetComponent<UILabel>(	gameObject, "DiceDustSell/count/lblMax",				false	);
		_lblGainGold						= util.GetComponent<UILabel>(	gameObject, "GainGold/lblValue",						false	);
		_goGainGold							= util.Find(					gameObject, "GainGold/lblNameGold",						false	);
		_goGainDust							= util.Find(					gameObject, "GainGold/lblNameDust",						false	);

		UnityEngine.GameObject btn_minus	= util.Find(gameObject, "DiceDustSell/btn_minus",			false);
		UIEventListener.Get(btn_minus).onPress								= OnPressMinusButton;
		UIEventListener.Get(btn_minus).onClick								= OnButton_btn_minus;
		UnityEngine.GameObject btn_plus		= util.Find(gameObject, "DiceDustSell/btn_plus",			false);
		UIEventListener.Get(btn_plus).onPress								= OnPressPlusButton;
		UIEventListener.Get(btn_plus).onClick								= OnButton_btn_plus;
		UIEventListener.Get(util.Find(gameObject, "btn_sell",			false))		.onClick				= OnButton_btn_sell;
		UIEventListener.Get(util.Find(gameObject, "btn_close",			false))		.onClick				= OnButton_btn_close;



		// The back key finds the handler by method name, so renaming OnButton_btn_close breaks
		// back-key closing.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		_cbClickBackBoard						= OnButton_btn_close;

	}
	#endregion COMPONENT
	#region OVERRIDE

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// 로직에 필요한 준비 -준비캡
		_itemInfoID_DiceDust				= (int)_PopupInfo.arg;

		Refresh();
	}
	#endregion OVERRIDE
	public void Refresh()
	{
		// 주사위 먼지 정보 세팅
		DataManager.instance.GetItemInfo(_itemInfoID_DiceDust, out _itemDiceDust);							// 주사위먼지 인포

		_userItemOther_DiceDust	= GameGlobal.Instance().Inventory.GetOtherItem(	Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST,	_itemInfoID_DiceDust	);

		_lblDiceDustName.text				= StringManager.Instance().GetString(_itemDiceDust.nameIndex);

		string texFolderString3				= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, _itemDiceDust.prefabName);
		UtilForNGUI.SetTexture2(_txtrDiceDust, texFolderString3);

		texFolderString3					= StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_itemDiceDust.resell_ItemType);
		UtilForNGUI.SetTexture2(_txtDiceDustSellIcon, texFolderString3);

		_lblDiceDustPrice.text				= _itemDiceDust.resell_value.ToString();


		// A missing inventory record counts as zero, and the max label is capped at 999; for
		// example, 1500 owned shows 999.
		long count							= (_userItemOther_DiceDust == null) ? 0 : _userItemOther_DiceDust.value;
		count								= count > 999L ? 999L : count;
		_lblMax.text						= count.ToString();

		// The slider is set before the gain label so the total uses the clamped _sellCount.
		SetUI_Slider();
		SetUI_GainGold();
	}
	private void SetUI_Slider()
	{
		long ownCount						= 0L;
		if (_userItemOther_DiceDust == null)
		{
			UtilForNGUI.SetSliderValue(_sldrSell, 0, 0);
		}
		else
		{
			// 보유수는 999개까지만 출력한다.
			ownCount							= _userItemOther_DiceDust.value;
			ownCount							= ownCount > 999L ? 999L : ownCount;

			// Clamps a count left over from an earlier state, for example when the owned amount
			// has dropped below the current selection.
			if (_sellCount > ownCount)
				_sellCount						= (int)ownCount;

			UtilForNGUI.SetSliderValue(_sldrSell, _sellCount, ownCount);
		}

		// 슬라이더 Lock
		if (ownCount == 0)
		{
			// Disabling the thumb collider stops dragging when nothing is owned.
			_sldrSell.thumb.GetComponent<UnityEngine.Collider>().enabled	= false;
		}
		else
		{
			_sldrSell.thumb.GetComponent<UnityEngine.Collider>().enabled	= true;
		}

		_lblCur.text		= _sellCount.ToString();
	}
	private void OnRefreshSlider()
	{
		int ownCount						= 0;
		if (_userItemOther_DiceDust != null)
		{
			ownCount						= (int)_userItemOther_DiceDust.value;
		}

		// 판매 갯수는 999개 넘지 않게 계산해준다.
		ownCount							= ownCount > 999 ? 999 : ownCount;

		// The slider value (0..1) is scaled by the capped owned count and rounded. With 999 owned
		// and a value of 0.5, 499.5 rounds to 500.
		_sellCount							= (int)UnityEngine.Mathf.Round((float)ownCount * _sldrSell.value);

		_lblCur.text						= _sellCount.ToString();
		// Only the count label and gain total are updated here; SetUI_Slider isn't called, so the
		// dragged slider position is left as it is.
		SetUI_GainGold();
	}
	private void SetUI_GainGold()
	{
		// Total is count × per-unit resell value, computed as an int; for example, 12 × 50 shows
		// 600.
		_lblGainGold.text					= (_sellCount * _itemDiceDust.resell_value).ToString();
		// Exactly one of the two name labels is active, chosen by whether the resale type is
		// mystic powder.
		_goGainDust.SetActive(_itemDiceDust.resell_ItemType	== (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER	);
		_goGainGold.SetActive(!(_itemDiceDust.resell_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER)	);
	}

	#region EVENTS
	public void OnButton_btn_close(UnityEngine.GameObject btnobj)
	{
		if(_PopupInfo.okAction != null)
			_PopupInfo.okAction();

		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
	public void OnButton_btn_minus(UnityEngine.GameObject btnobj)
	{
		// The floor of 0 keeps long-press repeats from going negative.
		if (_sellCount > 0)
			_sellCount--;

		SetUI_Slider();
	}
	public void OnButton_btn_plus(UnityEngine.GameObject btnobj)
	{
		// This compares against the raw owned count, not the 999 cap; the following SetUI_Slider
		// call clamps anything above 999 back down.
		long havingCount						= 0L;
		if(_userItemOther_DiceDust != null)
			havingCount							= _userItemOther_DiceDust.value;

		// 판매 할 수 있는 개수를 보유 개수보다 더 많이 계산할 수는 없지.
		if (_sellCount < havingCount)
			_sellCount++;

		SetUI_Slider();
	}
	public void OnButton_btn_sell(UnityEngine.GameObject btnobj)
	{
		// Nothing is sent for a zero count, a missing record, or a count above the amount owned.
		if(_sellCount <= 0)
		{
			return;
		}
		else if(_userItemOther_DiceDust == null)
		{
			return;
		}
		else if(_sellCount > _userItemOther_DiceDust.value)
		{
			return;
		}

		// UtilForPacket에 해당 패킷이 없음.
		NetworkProcess.Instance().Send_CG_RESELL_DICE_DUST(_userItemOther_DiceDust.seq, _sellCount);
	}
	private void OnPressMinusButton(UnityEngine.GameObject go, bool isPress)
	{
		// Stopping by name first keeps at most one repeat coroutine running; on release (isPress
		// false) the repeat just stops.
		StopCoroutine("DoMinusButton");

		if(isPress)
			StartCoroutine("DoMinusButton");
	}
	private IEnumerator DoMinusButton()
	{
		// Waits one second of holding, then steps every 0.1 s; the loop never ends by itself and
		// is stopped only by StopCoroutine.
		yield return new UnityEngine.WaitForSeconds(1.0f);

		// 무한 반복
		while(true)
		{
			OnButton_btn_minus(null);
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
	}
	private void OnPressPlusButton(UnityEngine.GameObject go, bool isPress)
	{
		// Same single-repeat rule as the minus button.
		StopCoroutine("DoPlusButton");

		if(isPress)
			StartCoroutine("DoPlusButton");
	}
	private IEnumerator DoPlusButton()
	{
		yield return new UnityEngine.WaitForSeconds(1.0f);

		// 무한 반복
		while(true)
		{
			OnButton_btn_plus(null);
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
	}
	#endregion EVENTS
}
