/*
 * Keeps a lock flag for each UI element listed in DataManager's urgent lock table, and outside the
 * game scene it places a click-blocking prefab over locked elements. Load builds a dictionary
 * keyed by each row's hierarchy path. OnReceive_GC_UI_LOCK_INFO, AllSet and Clear change the flags
 * and then call Refresh. Refresh finds each locked path under the pivot UI root or one of five
 * popup pivots and creates one overlay per key. It destroys the overlay of an unlocked key, and of
 * every key while a tutorial plays. Shop navigation buttons get their own overlays, rebuilt on
 * each refresh, and clicking any overlay shows an OK popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GodLib;

public class UrgentLockHelper
{
    /// <summary>
    /// Pairs one urgent lock table row with its current lock flag.
    /// </summary>
    class Data
    {
        public UrgentLockInfo _urgentLockInfo;
        public bool _isLocked;
    }

    /// <summary>
    /// Keyed by each row's path, so Load throws ArgumentException if two rows share a path, because
    /// Dictionary.Add rejects duplicate keys.
    /// </summary>
    Dictionary<string, Data> _dicData = new Dictionary<string, Data>();
    /// <summary>
    /// Holds the overlay instance for each locked key; a null value marks a destroyed overlay, and
    /// MakeLockUI replaces such an entry.
    /// </summary>
    Dictionary<string, GameObject> _dicMakedLockUI = new Dictionary<string, GameObject>();

    /// <summary>
    /// Overlays on shop navigation buttons; every RefreshShopNavigation call destroys and rebuilds
    /// them.
    /// </summary>
    List<GameObject> _lstMakedShopNavigationLockUI = new List<GameObject>();

    /// <summary>
    /// Assigned from outside; while it is null or has no ShopNavigation component, shop navigation
    /// overlays are left as they are.
    /// </summary>
    public GameObject _goShopNavigation = null;
    
    /// <summary>
    /// Loads the lock prefab on first use and caches it in goPrefab_; if the load yields null, the
    /// next access tries again.
    /// </summary>
    GameObject _goPrefab
    {
        get
        {
            if(goPrefab_ == null)
            {
                goPrefab_ = ResourceManager.Load("Prefab/GUI/LockUI") as GameObject;
            }

            return goPrefab_;
        }
    }

    GameObject goPrefab_ = null;

    /// <summary>
    /// Set by Load; OnReceive_GC_UI_LOCK_INFO and Refresh call Load first while it is still false.
    /// </summary>
    bool _loaded = false;

    /// <summary>
    /// Rebuilds the table from DataManager with every flag cleared, so earlier flags are lost,
    /// while the overlays already in _dicMakedLockUI are kept.
    /// </summary>
    public void Load()
    {
        _dicData.Clear();

        for (int i = 0; i < DataManager.instance._urgentLockInfoList.Count; ++i)
        {
            Data data = new Data();
            data._urgentLockInfo = DataManager.instance._urgentLockInfoList[i];
            data._isLocked = false;

            var path = data._urgentLockInfo.path;
            _dicData.Add(path, data);
        }
        
        _loaded = true;
    }

    /// <summary>
    /// Linear search that returns the first row whose type equals the given value, or null when no
    /// row matches.
    /// </summary>
    Data GetData(int type)
    {
        foreach (KeyValuePair<string, Data> pair in _dicData)
        {
            if (pair.Value._urgentLockInfo.type == type)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Index i of isLock is taken as lock type i, so the array order must follow the type
    /// numbering. Types without a row are skipped, and rows whose type lies past the array keep
    /// their flags. Example: isLock = {false, true} unlocks the row of type 0 and locks the row of
    /// type 1.
    /// </summary>
    public void OnReceive_GC_UI_LOCK_INFO(P_GC_UI_LOCK_INFO p)
    {
        if(!_loaded)
        {
            Load();
        }

        for(int i=0;i< p.isLock.Length; ++i)
        {
            Data data = GetData(i);

            if(data == null)
            {
                continue;
            }

            data._isLocked = p.isLock[i];
        }

        Refresh();
    }

    /// <summary>
    /// Returns the text after the count-th slash, or null when src has fewer slashes. Example:
    /// "a/b/c/d" with count 2 stops at the slash at index 3 and returns "c/d".
    /// </summary>
    string GetIndexOfSubStr(string src, int count)
    {
        int index = -1;
        int slashCount = 0;

        while(true)
        {
            // Searching from index + 1 moves past the previous slash; the first pass starts at 0.
            index = src.IndexOf('/', index + 1);

            if(index < 0)
            {
                return null;
            }

            slashCount++;

            if(slashCount == count)
            {
                return src.Substring(index + 1);
            }
        }
    }

    /// <summary>
    /// Cuts a GameObject's full path down to the part below PivotUIRoot (segment 2) or below Popup1
    /// to Popup5 (segment 3), and returns null otherwise. Example: "A/B/PivotUIRoot/Menu/Btn" gives
    /// "Menu/Btn". A path with fewer than three or four segments throws IndexOutOfRangeException.
    /// </summary>
    string GetPath(GameObject go)
    {
        string path = util.GetFullPath(go);
        
        string[] splited = path.Split('/');
        if(splited[2].Equals("PivotUIRoot"))
        {
            return GetIndexOfSubStr(path, 3);
        }
        else if(splited[3].Equals("Popup1"))
        {
            return GetIndexOfSubStr(path, 4);
        }
        else if (splited[3].Equals("Popup2"))
        {
            return GetIndexOfSubStr(path, 4);
        }
        else if (splited[3].Equals("Popup3"))
        {
            return GetIndexOfSubStr(path, 4);
        }
        else if (splited[3].Equals("Popup4"))
        {
            return GetIndexOfSubStr(path, 4);
        }
        else if (splited[3].Equals("Popup5"))
        {
            return GetIndexOfSubStr(path, 4);
        }
        
        return null;
    }

    /// <summary>
    /// Creates the overlay for key under parent unless a live one exists; a stale null entry is
    /// removed first. The parent needs a BoxCollider, whose size and center are copied to the
    /// overlay's TouchBlock collider so it covers the same area.
    /// </summary>
    void MakeLockUI(string key, Transform parent)
    {
        if(_dicMakedLockUI.ContainsKey(key))
        {
            if(_dicMakedLockUI[key] != null)
            {
                return;
            }
            _dicMakedLockUI.Remove(key);
        }
        
        BoxCollider parentCollider = parent.GetComponent<BoxCollider>();

        if(parentCollider == null)
        {
            MLog.LogError("GameObject must have boxcollider:" + parent.name, parent);
            return;
        }

        GameObject go = ResourceManager.Instantiate(_goPrefab, parent, parent.gameObject.layer, false);
        BoxCollider coll = util.GetComponent<BoxCollider>(go, "TouchBlock", false);
        
        // A nonzero customX or customY moves the overlay, and the collider center is shifted back
        // by the same offset so it still lines up with the parent. Example: parent center (10,0,0)
        // with custom (4,2) gives a collider center of (6,-2,0).
        if (_dicData[key]._urgentLockInfo.customX != 0 || _dicData[key]._urgentLockInfo.customY != 0)
        {
            Vector3 customPos = new Vector3(_dicData[key]._urgentLockInfo.customX, _dicData[key]._urgentLockInfo.customY, 0.0f);
            go.transform.localPosition = customPos;
            coll.center = parentCollider.center - customPos;
        }
        else
        {
            coll.center = parentCollider.center;
        }
        coll.size = parentCollider.size;
        GameObject target = util.Find(go, "TouchBlock", false);
        UIEventListener.Get(target).onClick = OnClick;
        
        // No entry for key remains at this point, so Add cannot hit a duplicate.
        _dicMakedLockUI.Add(key, go);
    }

    /// <summary>
    /// If Load has not run yet, the dictionary is empty, so nothing is locked here and the Load
    /// inside Refresh starts every flag as false.
    /// </summary>
    public void AllSet()
    {
        foreach (KeyValuePair<string, Data> pair in _dicData)
        {
            pair.Value._isLocked = true;
        }

        Refresh();
    }

    /// <summary>
    /// Unlocks every loaded row, so the following Refresh removes all per-path overlays and shop
    /// overlays.
    /// </summary>
    public void Clear()
    {
        foreach (KeyValuePair<string, Data> pair in _dicData)
        {
            pair.Value._isLocked = false;
        }

        Refresh();
    }

    /// <summary>
    /// Does nothing in the game scene; exceptions from loading or building overlays are logged, not
    /// thrown.
    /// </summary>
    public void Refresh()
    {
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            return;
        }

        try
        {
            if (!_loaded)
            {
                Load();
            }

            RefreshShopNavigation();

            foreach (KeyValuePair<string, Data> pair in _dicData)
            {
                // Without a current scene message, no overlay is created or destroyed for any key.
                if (GameGlobal.Instance().currentSceneMsg == null)
                {
                    continue;
                }
                
                // A playing tutorial or a cleared flag removes the key's overlay.
                if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() || !pair.Value._isLocked)
                {
                    if(_dicMakedLockUI.ContainsKey(pair.Key))
                    {
                        GameObject.Destroy(_dicMakedLockUI[pair.Key]);
                        _dicMakedLockUI[pair.Key] = null;
                        _dicMakedLockUI.Remove(pair.Key);
                    }
                    continue;
                }
                
                // The path is looked up under the pivot UI root first, then under popup pivots 1
                // to 5. The first match gets the overlay, and a path found nowhere gets none on
                // this pass.
                Transform t = GUIManager.Instance._pivotUIRoot.Find(pair.Value._urgentLockInfo.path);

                if (t != null)
                {
                    MakeLockUI(pair.Key, t);
                }
                else
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        t = GUIManager.Instance.GetPopupPivot(i + 1).Find(pair.Value._urgentLockInfo.path);

                        if (t != null)
                        {
                            MakeLockUI(pair.Key, t);
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            MLog.LogError(e);
        }
    }

    /// <summary>
    /// Unlike MakeLockUI, it applies no custom offset and tracks overlays in a list instead of by
    /// key.
    /// </summary>
    void MakeShopNavigationLockUI(Transform parent)
    {
        GameObject go = ResourceManager.Instantiate(_goPrefab, parent, parent.gameObject.layer, false);

        BoxCollider coll = util.GetComponent<BoxCollider>(go, "TouchBlock", false);
        BoxCollider parentCollider = parent.GetComponent<BoxCollider>();

        if (parentCollider == null)
        {
            return;
        }
        
        coll.size = parentCollider.size;
        coll.center = parentCollider.center;

        GameObject target = util.Find(go, "TouchBlock", false);
        UIEventListener.Get(target).onClick = OnClick;

        _lstMakedShopNavigationLockUI.Add(go);
    }

    public void RefreshShopNavigation()
    {
        if(_goShopNavigation == null)
        {
            return;
        }

        ShopNavigation chShopNaviGation = _goShopNavigation.GetComponent<ShopNavigation>();

        if(chShopNaviGation == null)
        {
            return;
        }
        
        // All previous shop overlays are destroyed before rebuilding, so each call reflects only
        // the current flags.
        for(int i = 0; i < _lstMakedShopNavigationLockUI.Count; ++i)
        {
            if(_lstMakedShopNavigationLockUI[i] != null)
            {
                GameObject.Destroy(_lstMakedShopNavigationLockUI[i]);
            }
            _lstMakedShopNavigationLockUI[i] = null;
        }
        _lstMakedShopNavigationLockUI.Clear();
        
        // The general shop lock covers both the cash and topaz buttons, while the diamond and
        // topaz types each lock only their own button.
        bool shopLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_SHOP) || IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_SHOP_DIAMOND);
        bool shopTopazLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_SHOP) || IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_SHOP_TOPAZ);

        bool joyMallLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_JOY_MALL);
        bool gachaMallCharLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_GACHA_MALL_CHARACTER);
        bool gachaMallSkillLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_GACHA_MALL_SKILL);
        bool gachaMallDiceDustLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_GACHA_MALL_DICE_DUST);
        bool gachaMallGoodsLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_GACHA_MALL_GOODS);
        bool powderMallLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_POWDER_MALL);
        bool luxuryMallLock = IsLocked(Define.UI_LOCK_INFO_TYPE.UI_LOCK_INFO_TYPE_LUXURY_MALL);
        

        if (shopLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.SHOP_CASH].transform);
        }

        if(shopTopazLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.SHOP_TOPAZ].transform);
        }

        if (joyMallLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.JOYMALL].transform);
        }

        if (gachaMallCharLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.CHARACTER].transform);
        }

        if (gachaMallSkillLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.SKILL].transform);
        }

        if (gachaMallDiceDustLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.DICE_DUST].transform);
        }

        if (powderMallLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.POWDER_MALL].transform);
        }

        if (luxuryMallLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.LUXURY].transform);
        }

        if (gachaMallGoodsLock)
        {
            MakeShopNavigationLockUI(chShopNaviGation._dicBtn[GUIManager.SHOP_NAVI_STATE.GOODS].transform);
        }
    }

    /// <summary>
    /// Returns the flag of the first row with this type, or false when no row has it, including
    /// before Load.
    /// </summary>
    public bool IsLocked(Define.UI_LOCK_INFO_TYPE type)
    {
        foreach (KeyValuePair<string, Data> pair in _dicData)
        {
            if (pair.Value._urgentLockInfo.type == (int)type)
            {
                return pair.Value._isLocked;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows an OK popup with the "Scene_End" string; the clicked object is not used.
    /// </summary>
    void OnClick(GameObject go)
    {
        PopupManager.Instance.ShowPopup(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OK,
            message = StringManager.Instance().GetString("Scene_End")
        });
    }
}
