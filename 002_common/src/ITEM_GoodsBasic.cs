/*
 * Shows one goods as an icon plus optional title and description labels; Initialize does one-time
 * child lookups and then pushes the goods into the icon and labels, while SetFrame and
 * SetActiveViewList pass straight through to the icon.
 */
using UnityEngine;

public class ITEM_GoodsBasic : MonoBehaviour
{
	public Goods _Goods				{ get; private set; }

	public ITEM_GoodsIcon _itemIcon { get;  private set; }

	bool _initialized = false;

	/// <summary>
	/// Runs only on the first Initialize, so bg visibility follows the isGachaReward of that first
	/// call and later values are ignored.
	/// </summary>
	void InitComponent( bool isGachaReward )
	{
		PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "PI_ICON");
		prefab.Initialize();
		_itemIcon = util.GetOrAddComponent<ITEM_GoodsIcon>(prefab.Instance);

		util.Find(gameObject, "bg").SetActive( isGachaReward );

		_lblTitle = util.GetComponent<UILabel>( gameObject, "info/title_label", true);
		_lblDesc = util.GetComponent<UILabel>( gameObject, "info/txt", true);
	}

    public void Initialize( Goods goods, bool isGachaReward= false )
	{
		_Goods = goods;

		if (!_initialized)
		{
			InitComponent( isGachaReward );
			_initialized = true;
		}


        _itemIcon.Initialize(goods);

		
		// Either label may be missing, so each is written only when it was found.
		if ( _lblTitle)
			_lblTitle.text = goods._name;

		if ( _lblDesc)
			_lblDesc.text = goods._desc;
    }

	public void SetFrame( bool enable )
	{
		_itemIcon.SetFrame( enable );
	}

    public void SetActiveViewList(bool var)
    {
        _itemIcon.SetActiveViewList(var);
    }

	UILabel _lblDesc = null;
	UILabel _lblTitle = null;
}
