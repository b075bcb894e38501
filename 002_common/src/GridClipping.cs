/*
 * Keeps a UIGrid inside a scrolling UIPanel bound to a long list while only a window of pooled
 * item objects exists. Initialize reads cell size and clip region, sizes the window and fills a
 * hidden pool. SetGridList or Refresh then binds index 0, the last index and every index from
 * _TopIndex to _BottomIndex, calling the Set_Info callback for each. After that, the StartClipping
 * coroutine compares the scroll view position with a stored base position each frame. For each
 * whole cell scrolled past a centre threshold, it returns items at one end of the window to the
 * pool and binds the next index at the other end.
 */
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;
using Welmeza;
using UnityEngine;

public class GridClipping : MonoBehaviour
{
    /// <summary>
    /// Called whenever a pooled view is bound to a list position; isOut is left false.
    /// </summary>
    public delegate void Set_Info(GameObject itmobj, int indexer, bool isOut = false);
    
    public string _str_itm_name;
    /// <summary>
    /// Inclusive range of list indices bound as a scrolling window; index 0 and _ListMaxIndex are
    /// bound on top of it.
    /// </summary>
    public int _TopIndex;
    public int _BottomIndex;
    public int _ListMaxIndex;
    /// <summary>
    /// Count of pooled objects InitObjPool creates; each bind takes one, so it caps how many
    /// indices can be bound at once.
    /// </summary>
    public int _EmptyIndex;
    public int _ForceScreenCount;
    public int _ForceObjectPoolCount;
    public Vector3 _itm_scale;
    public Vector2 _Cell_Size;
    /// <summary>
    /// Items per grid line, or Int32.MaxValue when the grid's maxPerLine is 0, which makes index /
    /// _max_per_line 0 and index % _max_per_line the index itself, so SetItemPosition lays every
    /// item along one line.
    /// </summary>
    public int _max_per_line;
    /// <summary>
    /// Number of items a full window spans; windows are built as _TopIndex + _Screen_Count - 1,
    /// capped at _ListMaxIndex.
    /// </summary>
    public int _Screen_Count;
    public Vector2 _Screen_Size;
    /// <summary>
    /// Co_SetGridList spins until Initialize sets this true after the pool exists.
    /// </summary>
    public bool _Pool_Load_Check;
    public UIGrid.Arrangement _arrangement;
    
    /// <summary>
    /// Panel baseClipRegion as read in Initialize; ResetGrid and DeletePoolMemory restore it after
    /// Delete_Item may have shifted it.
    /// </summary>
    private Vector4 Clipping_Position;
    /// <summary>
    /// Scroll view local position at Initialize; Co_SetGridList places the list relative to it and
    /// ProcessClipping derives its centre threshold from it.
    /// </summary>
    private Vector3 _originScrollViewPos;
    private Vector2 _clipOffset;
    /// <summary>
    /// Scroll view position on the movement axis at which the current window was last aligned;
    /// ProcessClipping moves it by whole cells, and Refresh and Delete_Item adjust it when they
    /// shift the window.
    /// </summary>
    public float _base_grid_y;
    public float _base_grid_x;

    /// <summary>
    /// When paging is on, SetGridList binds at most PageCount items and each callback gets
    /// CurrentPage * PageCount + index; with the default PageCount of 0 that offset is 0.
    /// </summary>
    private bool _PageUse;
    private int PageCount;
    private int CurrentPage;
    private Set_Info Set_CallBack;
    
    public UIScrollView _scrollView;
    public UIPanel _panel;
    private UIGrid _grid;
    private GameObject _goObjPool;

    public int _OffSet_Line = 7;
    private Transform _trObjPoolParent;
    private Vector3 _objPoolPos;
    
    /// <summary>
    /// Bound items keyed by list index; SetItemPosition refuses a key already present.
    /// </summary>
    public Dictionary<int, GameObject> _Dic_Itm_List = new Dictionary<int, GameObject>();

    public float _CompareScrollViewY;
    
    /// <summary>
    /// Creates the pool pivot and fills it with _EmptyIndex copies of the prefab, so Initialize
    /// sets _EmptyIndex before calling it.
    /// </summary>
    void InitObjPool(string itemName)
    {
        _str_itm_name = itemName;
        if (_str_itm_name.Contains("Prefab/"))
            _str_itm_name = _str_itm_name.Replace("Prefab/", string.Empty);
        
        _goObjPool = new GameObject("objPoolPivot");
        
        // With no parent from SetOjbPoolParent the pivot stays under this object and inactive,
        // hiding pooled copies; with one it sits at _objPoolPos and stays active.
        if (_trObjPoolParent == null)
        {
            _goObjPool.transform.parent = this.transform;
            _goObjPool.transform.localPosition = Vector3.zero;
            _goObjPool.transform.localScale = Vector3.one;
            _goObjPool.SetActive(false);
        }
        else
        {
            _goObjPool.transform.parent = _trObjPoolParent;
			_goObjPool.transform.localPosition = _objPoolPos;
			_goObjPool.transform.localScale = Vector3.one;
        }

        // Loads with the name as passed, "Prefab/" included; the prefab's local scale is kept
        // because reparenting through transform.parent keeps world scale, so SetItemPosition
        // reapplies it.
        var instanceItem = ResourceManager.Load(itemName) as GameObject;
        
        _itm_scale = instanceItem.transform.localScale;
        
        GameObject addObject = null;
        for (var i = 0; i < _EmptyIndex; i++)
        {
            addObject = instanceItem.AddChild(_goObjPool, true);
            if (_trObjPoolParent == null)
            {
				addObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies the layer to every bound item and its descendants; items sitting in the pool keep
    /// theirs.
    /// </summary>
    public void SetLayer(int layer)
    {
        foreach (var child in _Dic_Itm_List)
        {
            GameObject _item = child.Value;

            _item.transform.DoRecursively(x => {
                if (x != null)
                {
                    x.gameObject.layer = layer;
                }
            });
        }
    }
    
    /// <summary>
    /// Only InitObjPool reads these, so call this before Initialize or it has no effect on the
    /// pool.
    /// </summary>
    public void SetOjbPoolParent(Transform tr, Vector3 objPoolPos)
    {
        _trObjPoolParent = tr;
        _objPoolPos = objPoolPos;
    }

    public void Initialize(Set_Info callback, string itmname, bool page = false, int pagecount = 0)
    {
        _str_itm_name = itmname;
        
        _PageUse = page;
        PageCount = pagecount;
        
        Set_CallBack = callback;
        
        _grid = GetComponent<UIGrid>();
        _max_per_line = _grid.maxPerLine;
        
        _Cell_Size.x = _grid.cellWidth;
        _Cell_Size.y = _grid.cellHeight;
        _arrangement = _grid.arrangement;
        
        _panel = transform.parent.GetComponent<UIPanel>();
        _originScrollViewPos = transform.parent.localPosition;
        Clipping_Position = _panel.baseClipRegion;
        _clipOffset = _panel.clipOffset;
        _Screen_Size.x = Clipping_Position.z;
        _Screen_Size.y = Clipping_Position.w;

        var lineItemCount = _grid.maxPerLine;
        // maxPerLine 0 means one unlimited line: lineItemCount 1 keeps the counts below per item.
        if (_grid.maxPerLine == 0)
        {
            _max_per_line = Int32.MaxValue;
            lineItemCount = 1;
        }

        if (_ForceScreenCount != 0)
        {
            _Screen_Count = _ForceScreenCount;
        }
        else
        {
            // Example: vertical, clip height 600, cell height 100, maxPerLine 3 gives Ceil(6) * 3
            // + 3 * 7 = 39 items; with maxPerLine 0 it is 6 + 7 = 13.
            _Screen_Count = _arrangement == UIGrid.Arrangement.Vertical ? (int)Mathf.Ceil(_Screen_Size.y / _Cell_Size.y) * lineItemCount + (lineItemCount * _OffSet_Line) : (int)Mathf.Ceil(_Screen_Size.x / _Cell_Size.x) * lineItemCount + (lineItemCount * _OffSet_Line);
        }

        _TopIndex = 0;
        _BottomIndex = _Screen_Count - 1;

        if (_ForceObjectPoolCount == 0)
        {
            // Default pool is the window plus three lines, leaving spare objects for index 0 and
            // the last index bound outside it; the 39-item window above gives 39 + 9 = 48.
            _EmptyIndex = _Screen_Count + lineItemCount * 3;
        }
        else
        {
            _EmptyIndex = _ForceObjectPoolCount;
        }
        
        _Pool_Load_Check = false;
        
        InitObjPool(itmname);
        
        _scrollView = transform.parent.GetComponent<UIScrollView>();

        _Pool_Load_Check = true;
    }

    /// <summary>
    /// Rebinds in place after the list length changes, used by SetGridList with position set: every
    /// bound item goes back to the pool and the current window is reused, clamped to the new
    /// length.
    /// </summary>
    void Delete_Item(int listcount)
    {
        _Dic_Itm_List.Each(x =>
        {
            _Dic_Itm_List[x.Key].gameObject.name = _str_itm_name;
            _Dic_Itm_List[x.Key].transform.parent = _goObjPool.transform;
        });

        _Dic_Itm_List.Clear();
        
        _ListMaxIndex = listcount - 1;

        // A list that fits in one window binds from _TopIndex up to, but not including,
        // _BottomIndex, below listcount, and stops both coroutines so no clipping runs.
        if (listcount <= _Screen_Count)
        {
            StopCoroutine("Co_SetGridList");
            StopCoroutine("StartClipping");
            for (var i = _TopIndex; i < _BottomIndex; i++)
            {
                if (i >= listcount)
                    break;
                
                SetItemPosition(i);
            }
        }
        else
        {
            if (_TopIndex == 0)
            {
                SetItemPosition(0);
                
                for (var i = _TopIndex + 1; i < _BottomIndex; i++)
                {
                    if (i >= listcount)
                        break;
                    
                    SetItemPosition(i);
                }
                
                SetItemPosition(_ListMaxIndex);
            }
            else if (_BottomIndex >= _ListMaxIndex)
            {
                // Window ran past the new end, so it is pinned there and the view moved back.
                // Example: _BottomIndex 20, listcount 15, _max_per_line 1 gives restRatio 6,
                // _BottomIndex 14 and a 6-cell shift; restRatio / _max_per_line is integer
                // division, so partial lines drop out.
                var restRatio = _BottomIndex - _ListMaxIndex;
                
                _BottomIndex = _ListMaxIndex;
                _TopIndex = _ListMaxIndex - _Screen_Count;
                
                SetItemPosition(0);
                
                for (var i = _TopIndex; i <= _BottomIndex; i++)
                {
                    if (i >= listcount)
                        break;
                    
                    SetItemPosition(i);
                }

                // Clip region, scroll view position and base position move by the same amount, so
                // ProcessClipping sees no scroll from this shift.
                var _t_panel = transform.parent.GetComponent<UIPanel>();
                var compareRegion = _t_panel.baseClipRegion;
                if (_arrangement == UIGrid.Arrangement.Vertical)
                {
                    compareRegion.y += restRatio / _max_per_line * _Cell_Size.y;
                }
                else
                {
                    compareRegion.x += restRatio / _max_per_line * (-_Cell_Size.x);
                }
                _t_panel.baseClipRegion = compareRegion;

                var compareScrollViewPos = transform.parent.localPosition;
                if (_arrangement == UIGrid.Arrangement.Vertical)
                {
                    compareScrollViewPos.y -= restRatio / _max_per_line * _Cell_Size.y;
                }
                else
                {
                    compareScrollViewPos.x -= restRatio / _max_per_line * (-_Cell_Size.x);
                }
                transform.parent.localPosition = compareScrollViewPos;
                
                if (_arrangement == UIGrid.Arrangement.Vertical)
                {
                    _base_grid_y -= restRatio / _max_per_line * _Cell_Size.y;
                }
                else
                {
                    _base_grid_x -= restRatio / _max_per_line * (-_Cell_Size.x);
                }
            }
            else
            {
                SetItemPosition(0);

                for (var i = _TopIndex; i < _BottomIndex; i++)
                {
                    if (i >= listcount)
                        break;
                    
                    SetItemPosition(i);
                }
                
                SetItemPosition(_ListMaxIndex);
            }
        }
    }

    /// <summary>
    /// Rebinds after the list length changes while keeping the view near where it was, whereas
    /// SetGridList restarts at the top.
    /// </summary>
    public void Refresh(int listCount)
    {
        RemoveAll();
        var oldBottomLine = _BottomIndex / _max_per_line;
        
        // clamping
        var old = _ListMaxIndex;
        _ListMaxIndex = listCount - 1;
        var delta = _ListMaxIndex - old;
        // _ListMaxIndex already holds the new value here, so this asks whether the new last item
        // lies in view; non-vertical scroll views always answer false.
        if (IsLastItemInClippingRange())
        {
            // 마지막 클리핑 범위에 있었다면 늘어난 목록까지 표시합니다.
            _BottomIndex = _ListMaxIndex;
        }
        else if (delta >= 0)
        {
            if (_BottomIndex - _TopIndex < _Screen_Count - 1)
            {
                _BottomIndex = _TopIndex + _Screen_Count - 1;
                _BottomIndex = Mathf.Min(_BottomIndex, _ListMaxIndex);
            }
            else
            {
                if (_TopIndex % _max_per_line != 0)
                {
                    // 목록을 증가시켰을 때 정렬이 안맞으므로 화면 맨 아래까지 표시합니다.
                    _BottomIndex = _ListMaxIndex;
                }
            }
        }
        else
        {
            _BottomIndex = Mathf.Min(_BottomIndex, _ListMaxIndex);
        }
        // Top is derived from the bottom. Example: shrinking from 23 to 18 items with window
        // 10..22, _Screen_Count 13 and the last item out of view gives _BottomIndex 17 and
        // _TopIndex 5.
        _TopIndex = _BottomIndex - _Screen_Count + 1;
        _TopIndex = Mathf.Max(0, _TopIndex);

        // 가운데 줄에 위치한 셀 표시 유지
        var newBottomLine = _BottomIndex / _max_per_line;
        var diffLine = oldBottomLine - newBottomLine;
        // The bottom moved up by diffLine lines; shifting the base by as many cells keeps
        // ProcessClipping from taking the jump for a scroll. In the example above that is 22 - 17
        // = 5 cells with _max_per_line 1.
        if (diffLine > 0)
        {
            var isVertical = _scrollView.movement == UIScrollView.Movement.Vertical;
            if (isVertical)
            {
                _base_grid_y -= diffLine * _Cell_Size.y;
            }
            else
            {
                _base_grid_x += diffLine * _Cell_Size.x;
            }
        }

        if (listCount > 0)
        {
            SetItemPosition(0);
        }

        if (_ListMaxIndex > 0)
        {
            SetItemPosition(_ListMaxIndex);
        }
        
        for (var i = _TopIndex; i <= _BottomIndex; i++)
        {
            if (i == 0)
                continue;
            
            if (i >= _ListMaxIndex)
                break;
            
            SetItemPosition(i);
        }
        
		// 스크롤뷰 갱신되도록 강제로 하이트 쏴줌.
        _scrollView.Press(true);
        _scrollView.Press(false);
    }
    
    /// <summary>
    /// Takes { listcount, topIndex, moveCount } boxed in one array, since StartCoroutine by name
    /// passes a single argument; it waits for the pool, positions the view, binds and then starts
    /// clipping.
    /// </summary>
    IEnumerator Co_SetGridList(object[] obj)
    {
        var listcount = (int) obj[0];
        var topIndex = (int) obj[1];
        int moveCount = (int) obj[2];
        
        while (!_Pool_Load_Check)
        {
            yield return new WaitForEndOfFrame();
        }

        _ListMaxIndex = listcount - 1;
        _ListMaxIndex = Mathf.Max(0, _ListMaxIndex);

        _TopIndex = Mathf.Max(topIndex, 0);
        _BottomIndex = _TopIndex + _Screen_Count - 1;
        _BottomIndex = Mathf.Min(_BottomIndex, _ListMaxIndex);
        // moveCount counts cells from the top of the list: topIndex 4 and moveCount 2 move the
        // view 6 cells, capped at _ListMaxIndex.
        moveCount += _TopIndex;
        moveCount = Mathf.Min(moveCount, _ListMaxIndex);

        var compareClipOffset = _clipOffset;
        var compareScrollViewPos = _originScrollViewPos;
        // Position and clip offset move opposite ways by moveCount cells from their Initialize
        // values; with moveCount 0 both return to those values.
        if (_arrangement == UIGrid.Arrangement.Vertical)
        {
            var moveY = _Cell_Size.y * moveCount;
            compareScrollViewPos.y += moveY;
            compareClipOffset.y -= moveY;
        }
        else
        {
            var moveX = _Cell_Size.x * moveCount;
            compareScrollViewPos.x -= moveX;
            compareClipOffset.x += moveX;
        }
        _scrollView.transform.localPosition = compareScrollViewPos;
        _panel.clipOffset = compareClipOffset;
        
        if (listcount > 0)
        {
            SetItemPosition(0);
        }
        
        if (_ListMaxIndex >= 1)
        {
            SetItemPosition(_ListMaxIndex);
        }
        
        for (var i = _TopIndex; i <= _BottomIndex; i++)
        {
            if (i == 0)
                continue;
            
            if (i >= _ListMaxIndex)
                break;
            
            SetItemPosition(i);
        }
        
        _scrollView.restrictWithinPanel = true;

        // Started by name so the StopCoroutine("StartClipping") calls elsewhere can stop it; Unity
        // stops by name only coroutines started by name.
        StartCoroutine("StartClipping");
    }
    /// <summary>
    /// Clears the grid and binds the list from the top via Co_SetGridList, or, with position set,
    /// rebinds the current window through Delete_Item.
    /// </summary>
    public void SetGridList(int listcount, int page, bool position = false)
    {
        RemoveAll();
        
        if (_PageUse)
        {
            CurrentPage = page;
            // Example: PageCount 20, listcount 45. Page 0 gives _page 20 < 45, so 20 items; page 2
            // gives _page 60, so 20 - 15 = 5 items, reported to the callback as 40 to 44.
            var _page = (page + 1) * PageCount;
            if (_page < listcount)
                listcount = PageCount;
            else
            {
                listcount = PageCount - (_page - listcount);
            }
        }

        if (position)
        {
            if (listcount <= 0)
            {
                ResetGrid();
                return;
            }
            Delete_Item(listcount);
            return;
        }
        
        StartCoroutine("Co_SetGridList", new object[]{listcount, 0, 0});
    }

    /// <summary>
    /// Stops both coroutines, releases textures held by UIRootEx on bound items, restores the clip
    /// region and destroys the pool with every pooled object; binding again needs a new pool, which
    /// only Initialize creates.
    /// </summary>
    public void DeletePoolMemory()
    {
        StopCoroutine("Co_SetGridList");
        StopCoroutine("StartClipping");
        
        UIRootEx itemRoot = null;
        _Dic_Itm_List.Each(x =>
        {
            _Dic_Itm_List[x.Key].gameObject.name = _str_itm_name;
            // 텍스쳐 해제.
            itemRoot = x.Value.GetComponent<UIRootEx>();
            if (itemRoot != null)
                itemRoot.ReleaseTexture();
            
            _Dic_Itm_List[x.Key].transform.parent = _goObjPool.transform;
        });
        _Dic_Itm_List.Clear();

        var _t_panel = transform.parent.GetComponent<UIPanel>();
        _t_panel.baseClipRegion = Clipping_Position;
        Destroy(_goObjPool);
    }

    /// <summary>
    /// Returns all items to the pool, puts the window at 0.._Screen_Count - 1 and restores scroll
    /// position and clip region from Initialize, leaving clipping stopped.
    /// </summary>
    void ResetGrid()
    {
        StopCoroutine("Co_SetGridList");
        StopCoroutine("StartClipping"); 
        _Dic_Itm_List.Each(x =>
        {
            _Dic_Itm_List[x.Key].gameObject.name = _str_itm_name;
            _Dic_Itm_List[x.Key].transform.parent = _goObjPool.transform;
        });

        _TopIndex = 0;
        _BottomIndex = _Screen_Count - 1;

        _scrollView.transform.localPosition = _originScrollViewPos;
        _panel.baseClipRegion = Clipping_Position;
        
        _Dic_Itm_List.Clear();
    }

    /// <summary>
    /// Returns 0 when seek is not a bound list index; otherwise the value FindIndex gives for the
    /// entry with that key.
    /// </summary>
    public int GetIndex(int seek)
    {
        if (!_Dic_Itm_List.ContainsKey(seek))
        {
            return 0;
        }

        return _Dic_Itm_List.FindIndex(x => x.Key == seek);
    }
    
    public GameObject GetItemObj(int index)
    {
        return _Dic_Itm_List[index];
    }
    
    /// <summary>
    /// Binds one list index: takes the first pooled child, parents it to the grid and hands it to
    /// the callback. The pool must still hold a child, since GetChild(0) fails otherwise.
    /// </summary>
    void SetItemPosition(int index)
    {
        if (_Dic_Itm_List.ContainsKey(index))
        {
        	MLog.LogError("already has key: " + index);
            return;
        }
        
        var _child = _goObjPool.transform.GetChild(0);
        _child.parent = this.transform;
        if (!_child.gameObject.activeSelf)
        {
	        _child.gameObject.SetActive(true);
        }
        
        _child.localScale = _itm_scale;

        // Example: _max_per_line 3, index 7: Horizontal gives column 1, row 2, position
        // (cellWidth, -2 * cellHeight); Vertical gives column 2, row 1. Rows go downward, hence
        // the negative y.
        var x = _arrangement == UIGrid.Arrangement.Vertical ? index / _max_per_line : index % _max_per_line;
        var y = _arrangement == UIGrid.Arrangement.Vertical ? index % _max_per_line : index / _max_per_line;
        _child.localPosition = new Vector3(x * _Cell_Size.x, -(y * _Cell_Size.y));

        _Dic_Itm_List.Add(index, _child.gameObject);
        // The callback gets CurrentPage * PageCount + index, not the local index used as the
        // dictionary key.
        Set_CallBack(_child.gameObject, CurrentPage * PageCount + index);
    }
    
    public void RemoveAll()
    {
        // Keys are copied first because RemoveObject removes from the dictionary, which would
        // break an enumeration in progress.
        var keyList = new List<int>();
        var itemEnumerator = _Dic_Itm_List.GetEnumerator();
        while (itemEnumerator.MoveNext())
        {
            keyList.Add(itemEnumerator.Current.Key);
        }

        for (var i = 0; i < keyList.Count; i++)
        {
            RemoveObject(keyList[i]);
        }
    }

    void RemoveObject(int index)
    {
        if (!_Dic_Itm_List.ContainsKey(index))
        {
        	MLog.LogError("invalid key : " + index);
            return;
        }
        
        _Dic_Itm_List[index].gameObject.name = _str_itm_name;
        _Dic_Itm_List[index].transform.parent = _goObjPool.transform;
        _Dic_Itm_List[index].transform.localPosition = Vector3.zero;
        _Dic_Itm_List.Remove(index);
    }
    
    public bool _UseGizmo;
    public float _baseGridPos;
    public float _scrollViewPos;
    
    /// <summary>
    /// With _UseGizmo set, draws 2000-unit horizontal lines at the centre threshold, the base
    /// position (yellow), the last item's position plus half a cell (magenta) and the clip region's
    /// upper (blue) and lower (red) edges, all on the y axis only.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!_UseGizmo)
            return;
        
        var worldPosition = new Vector3(-1000f, _CompareScrollViewY, 0);
        var endposition = new Vector3(1000f, _CompareScrollViewY, 0);
        worldPosition = this._scrollView.transform.parent.TransformPoint(worldPosition);
        endposition = this._scrollView.transform.parent.TransformPoint(endposition);

        Gizmos.DrawLine(worldPosition, endposition);
        
        worldPosition = new Vector3(-1000f, _base_grid_y, 0);
        endposition = new Vector3(1000f, _base_grid_y, 0);
        worldPosition = this._scrollView.transform.parent.TransformPoint(worldPosition);
        endposition = this._scrollView.transform.parent.TransformPoint(endposition);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(worldPosition, endposition);

        
        var vecEndItemPos = GetItemPos(_ListMaxIndex);
        vecEndItemPos.y += transform.localPosition.y;
        var posEndItem = vecEndItemPos.y + _Cell_Size.y * 0.5f;
        
        worldPosition = new Vector3(-1000f, posEndItem, 0);
        endposition = new Vector3(1000f, posEndItem, 0);
        worldPosition = this._scrollView.transform.TransformPoint(worldPosition);
        endposition = this._scrollView.transform.TransformPoint(endposition);
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(worldPosition, endposition);
        
                
        var upperPosition = _scrollView.transform.localPosition.y;
        upperPosition += _panel.finalClipRegion.y;
        upperPosition += _panel.finalClipRegion.w * 0.5f;
        upperPosition += _panel.clipOffset.y;
        
        worldPosition = new Vector3(-1000f, upperPosition, 0);
        endposition = new Vector3(1000f, upperPosition, 0);
        worldPosition = this._scrollView.transform.TransformPoint(worldPosition);
        endposition = this._scrollView.transform.TransformPoint(endposition);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(worldPosition, endposition);
     
        
        var lowerPosition = _scrollView.transform.localPosition.y;
        lowerPosition += _panel.finalClipRegion.y;
        lowerPosition -= _panel.finalClipRegion.w * 0.5f;
        lowerPosition += _panel.clipOffset.y;
        
        worldPosition = new Vector3(-1000f, lowerPosition, 0);
        endposition = new Vector3(1000f, lowerPosition, 0);
        worldPosition = this._scrollView.transform.TransformPoint(worldPosition);
        endposition = this._scrollView.transform.TransformPoint(endposition);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(worldPosition, endposition);
    }
    
    private Vector3 GetItemPos(int index)
    {
        var x = _arrangement == UIGrid.Arrangement.Vertical ? index / _max_per_line : index % _max_per_line;
        var y = _arrangement == UIGrid.Arrangement.Vertical ? index % _max_per_line : index / _max_per_line;
        
        return new Vector3(x * _Cell_Size.x, -(y * _Cell_Size.y));
    }
    
    /// <summary>
    /// Vertical only: true when the last item's position plus half a cell lies between the lower
    /// and upper edges of the visible region, inclusive.
    /// </summary>
    private bool IsLastItemInClippingRange()
    {
        var isVertical = _scrollView.movement == UIScrollView.Movement.Vertical;
        if (!isVertical)
        {
            MLog.LogError("IsLastItemInClippingRange():isVertical is false");
            return false;
        }
        
        var upperPosition = _scrollView.transform.localPosition.y;
        upperPosition += _panel.finalClipRegion.y;
        upperPosition += _panel.finalClipRegion.w * 0.5f;
        upperPosition += _panel.clipOffset.y;
        
        var lowerPosition = _scrollView.transform.localPosition.y;
        lowerPosition += _panel.finalClipRegion.y;
        lowerPosition -= _panel.finalClipRegion.w * 0.5f;
        lowerPosition += _panel.clipOffset.y;
        
        var vecEndItemPos = GetItemPos(_ListMaxIndex);
        vecEndItemPos.y += transform.localPosition.y;
        var posEndItem = vecEndItemPos.y + _Cell_Size.y * 0.5f;
        
        var isInRange = lowerPosition <= posEndItem && posEndItem <= upperPosition;
        return isInRange;
    }
    
    /// <summary>
    /// Shifts the window for one frame. baseGridPos is the aligned position, passed by ref so the
    /// field itself updates, and scrollViewPos is the current position; debug copies go to
    /// _baseGridPos and _scrollViewPos.
    /// </summary>
    private void ProcessClipping(ref float baseGridPos, float scrollViewPos, float originscrollViewPos, float cellSize)
    {
        var isVertical = _scrollView.movement == UIScrollView.Movement.Vertical;
        
        _baseGridPos = baseGridPos;
        _scrollViewPos = scrollViewPos;
        
        // Signed distance scrolled, truncated to whole cells; negative leads to the branch that
        // advances the window. Example: vertical, cell 100, base 0, position 250 gives -250 and
        // result -2; position 50 gives 0 and no change.
        var subValue = isVertical ? baseGridPos - scrollViewPos : scrollViewPos - baseGridPos;
        var result = (int)(subValue / cellSize);

        int centerIndex = (_TopIndex + _BottomIndex) / 2;
        int centerLine = centerIndex / _max_per_line + 1;
        float compareScrollViewY = 0f;
        if (isVertical)
        {
            compareScrollViewY = originscrollViewPos + cellSize * centerLine;
        }
        else
        {
            compareScrollViewY = originscrollViewPos - cellSize * centerLine;
        }
        _CompareScrollViewY = compareScrollViewY;
        
        if (result < 0)
        {
            if (_BottomIndex == _ListMaxIndex)
            {
                return;
            }
            
            if (isVertical)
            {
                // 아래쪽 block 중 절반 이상이 delete 됐을 때만 실행하도록 조건절 추가.
                if (scrollViewPos <= compareScrollViewY)
                {
                    // Before the threshold the base is only advanced by the scrolled cells, and
                    // the window stays.
                    baseGridPos += cellSize * Mathf.Abs(result);
                    return;
                }
            }
            else
            {
                if (scrollViewPos >= compareScrollViewY)
                {
                    baseGridPos -= cellSize * Mathf.Abs(result);
                    return;
                }
            }
            
            // Each step slides the window by one index; _max_per_line * |result| steps move it by
            // whole lines, stopping at the end.
            for (var i = 0; i < _max_per_line * Mathf.Abs(result); i++)
            {
                if (_BottomIndex == _ListMaxIndex)
                {
                    break;
                }
				// Index 0 stays bound, so it is not released when it leaves the window.
				if (_TopIndex != 0)
				{
	                RemoveObject(_TopIndex);
				}

                if (_BottomIndex != _ListMaxIndex - 1)
                {
                    SetItemPosition(_BottomIndex + 1);
                }
                
                _TopIndex ++;
                _BottomIndex ++;
            }
            
            if (isVertical)
            {
                baseGridPos += cellSize * Mathf.Abs(result);
            }
            else
            {
                baseGridPos -= cellSize * Mathf.Abs(result);
            }
        }
        else if (result > 0)
        {
            if (_TopIndex == 0) 
            { 
                return;
            }
            
            if (isVertical)
            {
                // 위쪽 block 중 절반 이상이 delete 됐을 때만 실행하도록 조건절 추가.
                if (scrollViewPos >= compareScrollViewY)
                {
                    // Past the threshold the base is resynced to the current position instead of
                    // shifting the window.
                    baseGridPos = scrollViewPos;
                    return;
                }
            }
            else
            {
                if (scrollViewPos <= compareScrollViewY)
                {
                    baseGridPos = scrollViewPos;
                    return;
                }
            }
            
			// Steps to move back: result lines, less the empty slots of a partly filled last line.
			// Example: _max_per_line 3, result 2, _BottomIndex 13: blank 14 % 3 = 2, so 6 - 1 = 5.
			int compareResult = _max_per_line * result;
            var blank = (_BottomIndex + 1) % _max_per_line;
            if (blank > 0)
            {
				compareResult -= _max_per_line - blank;
			}

            for (var i = 0; i < compareResult; i++)
            {
                if (_TopIndex == 0)
                {
                    break;
                }
                if (_BottomIndex != _ListMaxIndex)
                {
                    RemoveObject(_BottomIndex);
                }
                
                // topIndex 가 0일 경우엔 0번 한번만 갱신하도록 한다.
                if (_TopIndex != 1)
                {
                    SetItemPosition(_TopIndex - 1);
                }

                _TopIndex --;
                _BottomIndex --;
            }
            
            // Base moves by the full result cells even if the loop stopped early at the top.
            if (isVertical)
            {
                baseGridPos -= cellSize * result;
            }
            else
            {
                baseGridPos += cellSize * result;
            }
        }
    }
    
    /// <summary>
    /// Runs until stopped by name and starts from the current scroll position, so the first frame
    /// sees no jump; movement other than Vertical or Horizontal only yields.
    /// </summary>
    public IEnumerator StartClipping()
    {
        if (_scrollView.movement == UIScrollView.Movement.Vertical)
        {
            _base_grid_y = _scrollView.transform.localPosition.y;
        }
        else
        {
            _base_grid_x = _scrollView.transform.localPosition.x;
        }
        
        while (true)
        {
            if (_scrollView.movement == UIScrollView.Movement.Vertical)
            {
                ProcessClipping(ref _base_grid_y, _scrollView.transform.localPosition.y, _originScrollViewPos.y, _Cell_Size.y);   
            }
            else if (_scrollView.movement == UIScrollView.Movement.Horizontal)
            {
                ProcessClipping(ref _base_grid_x, _scrollView.transform.localPosition.x, _originScrollViewPos.x, _Cell_Size.x);
            }
            
            yield return null;
        }
    }
}
