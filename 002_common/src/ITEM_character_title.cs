/*
 * Shows one character title as a name, a background texture, a new marker and a tooltip that
 * toggles on click. The child references are held in a struct filled on the first Initialize call.
 * A null info shows a default "none" title that cannot open a tooltip.
 */
using UnityEngine;

public class ITEM_character_title : MonoBehaviour
{
    /// <summary>
    /// Holds every child reference the title needs in one place.
    /// </summary>
    struct Comp
    {
        public UILabel _lblName;
        public UITexture _texBg;
        public GameObject _goNew;
        public UILabel _lblTooltip;
        public GameObject _goTooltip;        
        public BoxCollider _collider;

        public void Initialize(GameObject go)
        {
            _lblName = util.GetComponent<UILabel>(go, "lblName");
            _texBg = util.GetComponent<UITexture>(go, "img_title/bg");
            _goNew = util.Find(go, "new");
            _goTooltip = util.Find(go, "tip_box");
            // The tooltip starts hidden each time the children are looked up.
            _goTooltip.SetActive(false);
            _lblTooltip = util.GetComponent<UILabel>(_goTooltip, "Label");
            _collider = util.GetComponent<BoxCollider>(go, "img_title/bg");
        }
    }

    private bool _initialized = false;
    private Comp _c;
    private CHARACTER_TITLE_DETAIL_INFO _info;

    private void InitComponent()
    {
        // _c is a field, so calling Initialize on it changes the stored struct rather than a copy.
        _c.Initialize(gameObject);       
        UIEventListener.Get(_c._collider.gameObject).onClick = OnButton_btn_click;
    }

    public void Initialize(CHARACTER_TITLE_DETAIL_INFO info, bool disable = false, bool isNew = false)
    {
        if (!_initialized)
        {
            _initialized = true;
            InitComponent();
        }

        _info = info;
        if (_info == null)
        {          
            // The s2791 string and the title_img_none texture stand in for the name and background
            // when no title is given.
            _c._lblName.text = StringManager.Instance().GetString("s2791");
            _c._lblTooltip.text = string.Empty;

            string bgFullPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.TITLE_BACKGROUND, "/icon_group/img_title/title_img_none");
            UtilForNGUI.SetTexture2(_c._texBg, bgFullPath);

            _c._goTooltip.SetActive(false);
        }
        else
        {
            _c._lblName.text = StringManager.Instance().GetString (_info.nameStrID);
            _c._lblTooltip.text = StringManager.Instance().GetCharacterTitleDesc(_info.index);

            string bgFullPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.TITLE_BACKGROUND,info.backgroundResource);
            UtilForNGUI.SetTexture2(_c._texBg, bgFullPath);
        }

        // A disabled title is tinted gray on both the name and the background, but clicks are not
        // blocked.
        if (!disable)
        {
            _c._lblName.color = Color.white;
            _c._texBg.color = Color.white;
        }
        else
        {
            _c._lblName.color = Color.gray;
            _c._texBg.color = Color.gray;
        }

        _c._goNew.SetActive(isNew);
    }

    public void ShowToolTipOnClick(bool flag)
    {
        // Turns the background's collider on or off, which is the only thing that receives the
        // tooltip click.
        _c._collider.enabled = flag;
    }

    private void OnButton_btn_click(GameObject go)
    {
        // A null title has no tooltip text, so clicks are ignored.
        if (_info == null)
        {
            return; 
        }

        bool isActiveTooltip = _c._goTooltip.activeSelf;
        _c._goTooltip.SetActive(!isActiveTooltip);
    }
}
