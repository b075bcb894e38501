/*
 * Shows one goods entry as a large list item with a hexagon icon, a localized name, one star
 * marker and an info button. Initialize first runs the base setup for the GOOD_LARGE drag and drop
 * type, then stores the goods and turns the prefab's icon clone into an ITEM_GoodsHexa. After that
 * it runs InitComponent, SetInfo and SetStar; the last two need the stored goods and the cached
 * widgets. The info button opens a popup that receives this item's screen position and localized
 * description.
 */
using System.Collections.Generic;
using UnityEngine;

public class ITEM_goods_popup_luxury : ITEM_large_list
{
	UILabel _lblName;
	Animation _animation;
	GameObject _goClear;
	GameObject _goBlind;

	public Goods _goods;
	/// <summary>
	/// Star marker objects keyed by star value, filled in InitComponent.
	/// </summary>
	Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();
	private const int Min_Star = 2;
	private const int Max_Star = 6;
	
	public ITEM_goods_popup_luxury() { }
	
	public override Animation Animation { get { return _animation; } }
	
	public override void InitComponent()
	{
		base.InitComponent();

		// Cleared first because Dictionary.Add throws on a duplicate key if InitComponent runs
		// again.
		_dicGoStar.Clear();
		// i runs from 0 to 4, so the keys are 2 to 6, read from children "star/2" to "star/6".
		for(int i = 0; i < Max_Star - 1; ++i)
		{
			GameObject goStar = util.Find(this.gameObject, string.Format("star/{0}", i + Min_Star));
			_dicGoStar.Add(i + Min_Star, goStar);
		}
		
		_lblName = util.GetComponent<UILabel>(this.gameObject, "label");
		_animation = GetComponent<Animation>();
		_goClear = util.Find(this.gameObject, "clear");
		_goBlind = util.Find(this.gameObject, "black_cover");
		
		UIEventListener.Get(util.Find(this.gameObject, "info")).onClick = OnButton_info;
	}
	
	public void Initialize(Goods goods)
	{
		Initialize(GUIGodDragDropItem.Type.GOOD_LARGE);

		_goods = goods;

		GameObject goIcon = util.Find(this.gameObject, "goods_hexa_pivot/ITEM_GOODS_HEXA(Clone)");
		Destroy(goIcon.GetComponent<BoxCollider>());
		
		ITEM_GoodsHexa itemGoodsHexa = goIcon.AddComponent<ITEM_GoodsHexa>();
		itemGoodsHexa.Initialize(null);
		itemGoodsHexa.SetGoods(_goods);
		itemGoodsHexa.SetStar(-1);
		
		// Runs after the icon is set up and before SetInfo and SetStar, which read the fields it
		// fills.
		InitComponent();
		SetInfo();
		SetStar();
		{
		    GameObject goShadow = util.Find(goIcon, "bg_eff/shadow");
			goShadow.SetActive(false);
		}
	}
	
	public void SetBlind(bool flag)
	{
		_goBlind.SetActive(flag);
	}
	
	public override bool GetBlind()
    {
    	return _goBlind.activeSelf;
    }
	
	public override void SetClear(bool flag)
	{
		_goClear.SetActive(flag);
	}
	private void SetInfo()
	{
		_lblName.text = StringManager.Instance().GetString(_goods._name);
	}
	private void SetStar()
	{
		foreach(var pair in _dicGoStar)
		{
			// Only the marker whose key equals the goods' star value stays active; a value outside
			// 2 to 6 hides them all.
			pair.Value.SetActive(pair.Key == _goods._star);
		}
	}
	
	private void OnButton_info(GameObject btn)
	{
	    PopupManager.ShowPopupEx(new PopupInfo()
		                         {
									 popupType = PopupManager.POPUPTYPE.MILEAGE_GOODS_INFO,
									 isLock = false,
									 arg = new POPUP_item_goods_popup_luxury_info.ARG()
				                     {
										 delta = new Vector2(transform.position.x, transform.position.y),
										 description = StringManager.Instance().GetString(_goods._desc)
				                     }
	                             });
	}
	
	public override int GetInfoID ()
	{
		return _goods._id;
	}
	
	public override string GetName ()
	{
		return StringManager.Instance().GetString(_goods._name);
	}
}
