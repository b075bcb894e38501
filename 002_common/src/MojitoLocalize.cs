/*
 * Fills a sibling UILabel with localized text for key. Awake runs Initialize, which caches the
 * label and localizes it once, and OnEnable repeats that without forcing. In the editor,
 * OnValidate forces it when BuildSetting._useResources is set. Once Set or SetText has written
 * text, _setted makes every unforced OnLocalize do nothing, so later enables keep that text.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
[AddComponentMenu("Mojito/MojitoLocalize")]
public class MojitoLocalize : MonoBehaviour
{
    public string key;
    public string keyValue;
    private bool _initialized;
    private bool _setted;
    private UILabel _lbl;

    public UILabel label
    {
        get
        {
            return this._lbl;
        }
    }

    public bool IsSetted
    {
        get
        {
            return this._setted;
        }
    }

    private void OnEnable()
    {
        if (this._initialized)
        {
            this.OnLocalize(false);
        }
    }

    private void Awake()
    {
        if (!this._initialized)
        {
            this.Initialize();
        }
    }

    private void OnValidate()
    {
        if (!this._initialized)
        {
            return;
        }
        if (!BuildSetting._useResources)
        {
            return;
        }
        this.OnLocalize(true);
    }

    private void Initialize()
    {
        this._initialized = true;
        this._lbl = util.GetComponent<UILabel>(base.gameObject);
        this._initialized = true;
        this.OnLocalize(false);
    }

    /// <summary>
    /// Shows the raw key itself with the default font, bypassing StringManager and leaving _setted
    /// untouched.
    /// </summary>
    public void OnKey()
    {
        if (string.IsNullOrEmpty(this.key))
        {
            return;
        }
        UILabel component = base.GetComponent<UILabel>();
        if (component == null)
        {
            return;
        }
        component.trueTypeFont = ResourceManager.GetFont(false);
        component.text = this.key;
    }

    public void OnLocalize(bool force)
    {
        // force bypasses the _setted guard, replacing any text written by Set or SetText.
        if (!force && this._setted)
        {
            return;
        }
        if (!string.IsNullOrEmpty(this.key) && this._lbl != null)
        {
            // Uses Arial Unicode when the label asks for it; otherwise uses GetFont(false),
            // falling back to GetFont(true) when that returns null.
            if (this._lbl.UseArial)
            {
                this._lbl.trueTypeFont = ResourceManager.GetFontArialUnicodeMS();
            }
            else
            {
                this._lbl.trueTypeFont = ResourceManager.GetFont(false);
                if (this._lbl.trueTypeFont == null)
                {
                    this._lbl.trueTypeFont = ResourceManager.GetFont(true);
                }
            }
            StringManager.Instance().FillUILabel(this._lbl, this.key);
        }
    }

    public void Set(params object[] args)
    {
        this._setted = true;
        // Set can run before Awake, so it initializes here to make _lbl available. _setted is
        // raised first, so Initialize's own localization is skipped.
        if (!this._initialized)
        {
            this.Initialize();
        }
        this._lbl.text = StringManager.Instance().GetSpecialString2(this.key, args);
    }

    public void SetText(string text)
    {
        this._setted = true;
        if (!this._initialized)
        {
            this.Initialize();
        }
        this._lbl.text = text;
    }
}
