/*
 * Simpler smelt popup for one Goods: it shows the item, the smelt price with its currency icon and
 * a description built from the star count. The smelt button sends CG_SMELT_GOODS with -1 as the
 * kit and closes. During a tutorial it only closes.
 */
using UnityEngine;

public class POPUP_popup_goods_smelt_origin : POPUP_Base
{
	private Goods _goods;

	// Components.
	private struct Comp
	{
		public ITEM_GoodsBasic _itemBasic;

		public UITexture _texIco;
		public UILabel _lblPrice;
		public UILabel _lblDesc;

		public void Initialize(GameObject go)
		{
			PrefabInstance prefab = util.GetComponent<PrefabInstance>(go, "item/PI_ITEM");
			prefab.Initialize();
			_itemBasic = util.GetOrAddComponent<ITEM_GoodsBasic>(prefab.Instance);

			_texIco = util.GetComponent<UITexture>(go, "btn_elevate/sell/Texture");
			_lblPrice = util.GetComponent<UILabel>(go, "btn_elevate/sell/Label");
			_lblDesc = util.GetComponent<UILabel>(go, "txt/Label");
		}
	}

	private Comp _c;



	// MARK: - 초기화

	private void InitComponent()
	{
		_c = new Comp();
		_c.Initialize(gameObject);

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "btn_elevate")).onClick = OnButton_btn_smelt;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		_goods = _PopupInfo.arg as Goods;

		InitComponent();

		_c._itemBasic.Initialize(_goods, false);
		SetInfo(_goods);
	}

	void SetInfo(Goods goods)
	{
		// Reads the _goods field rather than the parameter; OnInitialized passes that same object.
		_c._lblPrice.text = _goods._smeltPrice.ToString("N0", ResourceManager.GetCultureInfo());
		string strIco = StringManager.Instance().GetTextureNameFromItemType(Goods._smeltPriceType);
		UtilForNGUI.SetTexture2(_c._texIco, strIco);

		// The next star count goes into s2565, so a 3-star item passes 4.
		_c._lblDesc.text = StringManager.Instance().GetSpecialString("s2565", _goods._star + 1);
	}


	// MARK: - 버튼 이벤트

	private void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_close(GameObject go)
	{
		Close();
	}

	private void OnButton_btn_smelt(GameObject go)
	{
		if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() == true)
		{
			Close();
			return;
		}

		// The wallet check comes before the lock check, so a locked item with too little money
		// only fails the wallet check.
		if (!util.CheckWallet(Goods._smeltPriceType, _goods._smeltPrice, null, false))
			return;
		
		if (_goods._isLock)
		{
			PopupManager.ShowToastID("Item_Lock04");
			return;
		}
		
		NetworkProcess.Instance().Send_CG_SMELT_GOODS(_goods._seq, -1);
		Close();
	}
}
