/*
 * Renders one stage entry in a story sub-list. It resolves the entry's map from DataManager by
 * mapID, and whether that lookup succeeds decides which parts are shown. A found map shows its
 * name, its icon texture and a guide button. A missing map shows only the lock part and makes row
 * clicks do nothing. The resolved _mapInfo is kept so the guide button can open the map guide
 * popup for that map.
 */
using System;
using UnityEngine;


public class ITEM_story_sub_list : MonoBehaviour
{
    private class Comp
    {
        public GameObject _goSelect;
        public GameObject _goClear;
        public GameObject _goLock;
        public GameObject _goNormal;
        public GameObject _goGuide;
        public UILabel _lblMapName_Normal;
        public UILabel _lblMapName_Select;
        public UITexture _textureMap;
    }

    private bool _initComponent;
    private Comp _c = new Comp();
    public Action<int> _cbClick;
    /// <summary>
    /// Result of the last lookup. Null means the map id had no entry, and OnClick_btn_click then
    /// drops the click.
    /// </summary>
    private MAP_BASE_INFO _mapInfo;

    private void InitComponent()
    {
        _c._goSelect = util.Find(gameObject, "select");
        _c._goClear = util.Find(gameObject, "clear");
        _c._goLock = util.Find(gameObject, "lock");
        _c._goNormal = util.Find(gameObject, "normal");
        _c._goGuide = util.Find(gameObject, "btn_guide");
        _c._lblMapName_Normal = util.GetComponent<UILabel>(gameObject, "normal/lb_name");
        _c._lblMapName_Select = util.GetComponent<UILabel>(gameObject, "select/lb_name");
        _c._textureMap = util.GetComponent<UITexture>(gameObject, "tx_map");

        UIEventListener.Get(gameObject).onClick = OnClick_btn_click;
        UIEventListener.Get(_c._goGuide).onClick = OnClick_btn_guild;
    }

    public void Initialize(STORYMODE_INFO info, bool selected)
    {
        if (!_initComponent)
        {
            InitComponent();
            _initComponent = true;
        }

        // List.Find returns the first entry whose id matches, or null when none does.
        _mapInfo = DataManager.instance._mapBaseInfoList.Find(x => { return x.id == info.mapID; });
        bool found = (_mapInfo != null);

        _c._goGuide.SetActive(found);
        _c._textureMap.gameObject.SetActive(found);
        _c._goLock.SetActive(!found);
        _c._goNormal.SetActive(found && !selected);
        _c._goSelect.SetActive(found && selected);
        // The clear part is hidden on every call, whatever the input.
        _c._goClear.SetActive(false);
        if (found)
        {
            _c._lblMapName_Normal.text = StringManager.Instance().GetStringMap(info.mapID);
            // Both labels get the same name, so switching between the normal and select parts
            // needs no new text.
            _c._lblMapName_Select.text = StringManager.Instance().GetStringMap(info.mapID);

            string path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MAP_ICON, _mapInfo.spritePath);
            UtilForNGUI.SetTexture2(_c._textureMap, path);
        }
    }

    private void OnClick_btn_click(GameObject go)
    {
        if (_cbClick != null && _mapInfo != null)
        {
            UIGridReuseItem item = util.GetComponent<UIGridReuseItem>(go);
            // Reports the grid slot index from UIGridReuseItem rather than the map id.
            _cbClick(item._Index);
        }
    }

    /// <summary>
    /// Initialize shows the guide button only when a map was found. This handler reads the id from
    /// that same lookup.
    /// </summary>
    private void OnClick_btn_guild(GameObject go)
    {
        POPUP_map_popup_guide.ARG arg = new POPUP_map_popup_guide.ARG();
        arg._guideType = POPUP_map_popup_guide.GUIDE_TYPE.MAP;
        arg._mapID = _mapInfo.id;
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.MAP_POPUP_GUIDE,
            arg = arg
        });
    }
}
