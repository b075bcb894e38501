/*
 * On Awake, sets the sibling UISprite's sprite name to strName, an underscore and the language
 * code, then sizes it pixel-perfect.
 */
using UnityEngine;

public class SpriteLocalUI : MonoBehaviour
{
    public string strName;
    private UISprite _uiSprite;

    private void Awake()
    {
        _uiSprite = gameObject.GetComponent<UISprite>();

        string nation = ResourceManager.GetLanguage(ResourceManager.LangType, true);
        _uiSprite.spriteName = $"{strName}_{nation}";
        _uiSprite.MakePixelPerfect();
    }
}
