/*
 * Draws a character as its portrait texture ("Sprite" followed by the portrait name). It passes
 * the grade, whether the skill ID is positive, and the plus flag to an ITEM_Star inside the
 * PI_STAR prefab instance. These components are looked up only on the first Initialize.
 */
using UnityEngine;

public class ITEM_alltype_icon_character : MonoBehaviour
{
	private bool _initialized;

	private UITexture _texIcon;

	private ITEM_Star _itemStar;

	private void InitComponent()
	{
		_texIcon = util.GetComponent<UITexture>(base.gameObject, "item_texture");
		_itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(base.gameObject, "PI_STAR").Instance);
	}

	/// <summary>
	/// Returns the portrait texture's depth, which ITEM_alltype_icon.GetCharacterDepth exposes to
	/// callers.
	/// </summary>
	public int GetDepth()
	{
		return _texIcon.depth;
	}

	public void Initialize(Character character)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		string textureName = $"Sprite{character.charaterInfo.portraitName}";
		UtilForNGUI.SetTexture2(_texIcon, textureName);
		bool skill = character._skillID > 0;
		_itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)character.grade, skill, character._isPlus);
	}
}
