/*
 * Shows goods by loading their _icoPath into the "Texture" child, which is looked up on the first
 * Initialize only.
 */
using UnityEngine;

public class ITEM_alltype_icon_goods : MonoBehaviour
{
	private bool _initialized;

	private UITexture _texIcon;

	private void InitComponent()
	{
		_texIcon = util.GetComponent<UITexture>(base.gameObject, "Texture");
	}

	public void Initialize(Goods goods)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		UtilForNGUI.SetTexture2(_texIcon, goods._icoPath);
	}
}
