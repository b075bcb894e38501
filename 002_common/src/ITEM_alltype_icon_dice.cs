/*
 * Shows a dice by loading its prefab name, resolved under the shop texture path, into the
 * "Texture" child, which is looked up on the first Initialize only.
 */
using UnityEngine;

public class ITEM_alltype_icon_dice : MonoBehaviour
{
	private bool _initialized;

	private UITexture _texIcon;

	private void InitComponent()
	{
		_texIcon = util.GetComponent<UITexture>(base.gameObject, "Texture");
	}

	public void Initialize(ITEM_DICE itemDice)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, itemDice.prefabName);
		UtilForNGUI.SetTexture2(_texIcon, fullTextureName);
	}
}
