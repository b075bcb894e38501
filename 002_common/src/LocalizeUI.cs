/*
 * When resources are in use, swaps the UI assets on this GameObject for language-specific versions
 * loaded through ResourceManager, then removes this component. It handles up to three assets: the
 * UISprite atlas, the UITexture main texture and the UILabel bitmap font, each looked up by its
 * current asset name under a language folder. Korean maps to the "_local" folders, and every other
 * language uses the code from GetLanguage. A load that returns null leaves the existing asset in
 * place. An exception is logged and schedules this component's removal.
 */
using GodLib;
using UnityEngine;

/// <summary>
/// UI에 들어가는 폰트및 스프라이트 Local 파일 교체 
/// </summary>
public class LocalizeUI : MonoBehaviour
{
    private UISprite _uiSprite;
    private UITexture _uiTexture;
    private UILabel _uiLabel;

    void Awake()
    {
        // Without resources there is nothing to swap, so the component removes itself before
        // touching any UI component.
        if (!BuildSetting._useResources)
        {
            Destroy(this);
            return;
        }

        _uiSprite = gameObject.GetComponent<UISprite>();
        // Sprites without an atlas are skipped, because the atlas name is the key for the
        // localized lookup.
        if (_uiSprite != null && _uiSprite.atlas != null)
        {
            string atlasPath;

            if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
            {
                atlasPath = string.Format("Atlas_local/");
            }
            else
            {
                string nation = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                atlasPath = string.Format("Atlas_{0}/", nation);
            }

            try
            {
                // For example, an atlas named "Main" resolves to "Atlas_local/Main" for Korean, or
                // to "Atlas_xx/Main" when GetLanguage returns "xx".
                string loadFile = string.Format("{0}{1}", atlasPath, _uiSprite.atlas.name);

                UIAtlas uiAtlas = ResourceManager.Load(loadFile, typeof(UIAtlas)) as UIAtlas;
                // The `as` cast yields null when the loaded object is missing or is not a UIAtlas,
                // and the original atlas is then kept.
                if (uiAtlas != null)
                {
                    _uiSprite.atlas = uiAtlas;
                }
            }
            catch (System.Exception e)
            {
                MLog.LogError("[Error]  " + e);
                // Destroy on a component takes effect at the end of the frame, so Awake still goes
                // on to the texture and label steps after this.
                Destroy(this);
            }
        }

        // UITexture
        _uiTexture = gameObject.GetComponent<UITexture>();
        if (_uiTexture != null)
        {
            // Textures use one shared local sprite folder from StringManager rather than a
            // per-language folder, giving paths such as "<SpriteLocal>/<texture name>".
            string spritePath = StringManager.Instance().SpriteLocal;
            try
            {
                // The current texture's name is the lookup key, so a UITexture with no texture
                // assigned is left alone.
                if (_uiTexture.mainTexture != null)
                {
                    string loadFile = $"{spritePath}/{_uiTexture.mainTexture.name}";
                    Texture2D texture = ResourceManager.Load(loadFile, typeof(Texture2D)) as Texture2D;
                    if (texture != null)
                    {
                        _uiTexture.mainTexture = texture;
                    }
                }
            }
            catch (System.Exception e)
            {
                MLog.LogError("[Error]  " + e);
                Destroy(this);
            }
        }

        // UILabel
        _uiLabel = gameObject.GetComponent<UILabel>();
        // bitmapFont goes through Unity's object-to-bool check, so labels using dynamic fonts
        // without a bitmap font are skipped.
        if (_uiLabel != null && _uiLabel.bitmapFont)
        {
            string fontLoadPath;

            if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
            {
                // A Korean label whose font is named "F" loads "Font_local/F", and any other
                // language loads "Font_<code>/F".
                fontLoadPath = string.Format("Font_local/{0}", _uiLabel.bitmapFont.name);
            }
            else
            {
                string nation = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                fontLoadPath = string.Format("Font_{0}/{1}", nation, _uiLabel.bitmapFont.name);
            }

            try
            {
                UIFont uiFont = ResourceManager.Load<UIFont>(fontLoadPath);
                if (uiFont != null)
                {
                    _uiLabel.bitmapFont = uiFont;
                }
            }
            catch (System.Exception e)
            {
                MLog.LogError("[Error]  " + e);
                Destroy(this);
            }
        }

        // The swap happens only once per object, at Awake, so a language change made later does
        // not reach UI that already exists.
        Destroy(this);
    }
}
