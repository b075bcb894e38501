/*
 * Popup for smelting one Goods, which arrives as the popup argument, offering a random smelt and a
 * fixed smelt. InitComponent resolves three icon slots (base item, kit and fixed result) and the
 * button objects; SetInfo then fills them, building display-only Goods from item table IDs. Kit
 * visibility and the fixed-smelt button depend on inventory lookups by fixedSmeltKitID. Each
 * button checks the tutorial flag and the item's lock, then sends CG_SMELT_GOODS with the item seq
 * and either a kit seq or -1, and closes without waiting for a reply.
 */
using UnityEngine;

public class POPUP_popup_goods_smelt : POPUP_Base
{
	private Goods _goods;

	// Components.
	private ITEM_GoodsIcon _itemBase;
	private ITEM_GoodsIcon _itemKit;
	private ITEM_GoodsIcon _itemFixed;
	private UILabel _lblPrice;
	private UITexture _texUnoccupied;

	private GameObject _goUnoccupied;
	private GameObject _goUnnecessaryKit;
	private GameObject _goKitLock;
	private GameObject _goElevateOnButton;
	private GameObject _goElevateOffButton;
	private UILabel _lblFixedSmeltString;



	// MARK: - 초기화

	public override void OnInitialized()
	{
		base.OnInitialized();

		_goods = _PopupInfo.arg as Goods;

		InitComponent();
		SetInfo();
	}

	private void InitComponent()
	{
		_itemBase = GetGoodsIcon("item_base/PI_ICON");
		_itemKit = GetGoodsIcon("item_elevate/PI_ICON");
		_itemFixed = GetGoodsIcon("elevate/PI_ICON");

		_lblPrice = util.GetComponent<UILabel>(gameObject, "random_elevate/btn_elevate/sell/Label");
		// The dimmable texture lives under the kit icon, so _itemKit must be resolved first.
		_texUnoccupied = util.GetComponent<UITexture>(_itemKit.gameObject, "item");

		_goUnoccupied = util.Find(gameObject, "item_elevate/unoccupied");
		_goUnnecessaryKit = util.Find(gameObject, "item_elevate/unnecessary");
		_goKitLock = util.Find(gameObject, "item_elevate/lock");
		_goElevateOnButton = util.Find(gameObject, "elevate/btn_elevate");
		_goElevateOffButton = util.Find(gameObject, "elevate/btn_elevate_off");
		_lblFixedSmeltString = util.GetComponent<UILabel>(gameObject, "elevate/btn_elevate/label");

		UIEventListener.Get(util.Find(gameObject, "random_elevate/btn_elevate")).onClick = OnButton_btn_random_smelt;
		UIEventListener.Get(util.Find(gameObject, "elevate/btn_elevate")).onClick = OnButton_btn_fixed_smelt;
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	/// <summary>
	/// Spawns the slot's prefab through PrefabInstance, attaches ITEM_GoodsIcon and destroys its
	/// BoxCollider so the icon takes no clicks.
	/// </summary>
	private ITEM_GoodsIcon GetGoodsIcon(string path)
	{
		PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, path);
		prefab.Initialize();
		ITEM_GoodsIcon ret = util.GetOrAddComponent<ITEM_GoodsIcon>(prefab.Instance);
		BoxCollider boxCol = ret.GetComponent<BoxCollider>();
		Destroy(boxCol);

		return ret;
	}



	// MARK: - 정보 설정

	private void SetInfo()
	{
		_itemBase.Initialize(_goods);
		_itemBase.SetActiveViewList(true);
		SetKit();
		SetSmelt();

		_lblPrice.text = _goods._smeltPrice.ToString("N0", ResourceManager.GetCultureInfo());
	}

	private void SetKit()
	{
		// A kit ID of 0 or below means fixed smelting needs no kit.
		bool useKit = (0 < _goods.fixedSmeltKitID);

		if (useKit)
		{
			// MakeDummyGoods returns null when the ID is missing from the item table.
			_itemKit.Initialize(MakeDummyGoods(_goods.fixedSmeltKitID));
			_itemKit.SetFrame(false);
			_itemKit.SetActiveViewList(true);
		}

		_goUnnecessaryKit.SetActive(!useKit);
		_itemKit.gameObject.SetActive(useKit == true);

		// A positive result from GetGoodsItemInfoID is taken as owning the kit; if none is owned
		// the kit texture is dimmed to grey.
		bool notEmpty = (0L < GameGlobal.Instance().Inventory.GetGoodsItemInfoID(_goods.fixedSmeltKitID));
		Color c = new Color(1f, 1f, 1f, 1f);
		if (!notEmpty)
			c = new Color(0.43137255f, 0.43137255f, 0.43137255f, 1f);
		_texUnoccupied.color = c;
		// The unoccupied marker appears only when a kit is needed but none is owned. The lock
		// appears when one is owned but GetUnlockGoodsItemInfoID finds no unlocked one.
		_goUnoccupied.SetActive(useKit && !notEmpty);
		_goKitLock.SetActive(notEmpty && !(0L < GameGlobal.Instance().Inventory.GetUnlockGoodsItemInfoID(_goods.fixedSmeltKitID)));
	}

	private void SetSmelt()
	{
		bool useSmelt = (0 < _goods.fixedSmeltResultID);
		_itemFixed.gameObject.SetActive(useSmelt);

		if (useSmelt)
		{
			bool kitRequired = (0 < _goods.fixedSmeltKitID);
			_itemFixed.Initialize(MakeDummyGoods(_goods.fixedSmeltResultID));
			_itemFixed.SetActiveViewList(true);

			bool enableFixedSmelt = (0L < GameGlobal.Instance().Inventory.GetGoodsItemInfoID(_goods.fixedSmeltKitID));
			// The off button shows when no kit is required or when none is owned; a kit ID of 0
			// therefore leaves it on.
			_goElevateOffButton.SetActive(!kitRequired || !enableFixedSmelt);

			bool stringExist = false;
			// The label text comes from the smelt text table, keyed by the result item's
			// levelIndex, and falls back to s2617 when either lookup misses.
			if (DataManager.instance._itemGoodsMap.ContainsKey(_goods.fixedSmeltResultID))
			{
				ITEM_GOODS show_goods = DataManager.instance._itemGoodsMap[_goods.fixedSmeltResultID];
				if (DataManager.instance._mapGoodsSmeltText.ContainsKey(show_goods.levelIndex))
				{
					string strKey = DataManager.instance._mapGoodsSmeltText[show_goods.levelIndex].smelt_string_index;
					_lblFixedSmeltString.text = StringManager.Instance().GetString(strKey);
					stringExist = true;
				}
			}
			if (!stringExist)
				_lblFixedSmeltString.text = StringManager.Instance().GetString("s2617");
		}
		else _goElevateOffButton.SetActive(true);

		// The on button is always the inverse of the off button, whichever branch ran.
		_goElevateOnButton.SetActive(!_goElevateOffButton.activeSelf);
	}



	// MARK: - 이벤트

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}

	private void OnButton_btn_random_smelt(GameObject go)
	{
		if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() == true)
		{
			return;
		}

		// Only the random smelt checks the wallet, using the shared static price type.
		if (!util.CheckWallet(Goods._smeltPriceType, _goods._smeltPrice, null, false))
			return;

		if (_goods._isLock)
		{
			PopupManager.ShowToastID("Item_Lock04");
			return;
		}

		// A kit seq of -1 asks for a random smelt.
		NetworkProcess.Instance().Send_CG_SMELT_GOODS(_goods._seq, -1);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_fixed_smelt(GameObject go)
	{
		if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() == true)
		{
			return;
		}

		if (_goods._isLock)
		{
			PopupManager.ShowToastID("Item_Lock04");
			return;
		}

		// With a kit required, the request needs an unlocked kit's seq. If none is found, a toast
		// appears only when a locked copy exists; otherwise the click does nothing.
		long kitSeq = -1;
		if (0 < _goods.fixedSmeltKitID)
		{
			kitSeq = GameGlobal.Instance().Inventory.GetUnlockGoodsItemInfoID(_goods.fixedSmeltKitID);

			if (0L >= kitSeq)
			{
				if (0L < GameGlobal.Instance().Inventory.GetGoodsItemInfoID(_goods.fixedSmeltKitID))
					PopupManager.ShowToastID("Item_Lock04");
				return;
			}
		}
		
		NetworkProcess.Instance().Send_CG_SMELT_GOODS(_goods._seq, kitSeq);

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// Builds a display-only Goods with seq 0, the table grade and zero exp and limittime.
	/// </summary>
	private Goods MakeDummyGoods(int itemInfoID)
	{
		if (!DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID))
			return null;

		ITEM_GOODS origin = DataManager.instance._itemGoodsMap[itemInfoID];
		USER_ITEM_GOODS userItemGoods = new USER_ITEM_GOODS();
		userItemGoods.seq = 0L;
		userItemGoods.iteminfo_ID = itemInfoID;
		userItemGoods.grade = origin.grade;
		userItemGoods.exp = 0L;
		userItemGoods.limittime = 0L;

		return Goods.Create(userItemGoods, false);
	}
}
