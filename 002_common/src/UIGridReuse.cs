/*
 * Shows a long list on a grid under a scroll view while creating item objects only for the lines
 * that fit the panel's clip range, and reuses those objects as the view scrolls. Initialize
 * records the scroll view's starting position, and Update turns the distance scrolled from it into
 * a line number. When that line number changes, Update recomputes the visible index range, parks
 * items outside it off to the side and fills the range with reused or new items. The activation
 * callback runs for each newly assigned index. Two empty widgets at the first and last item
 * positions give the grid the full list's extent. MoveToLine animates through a spring component
 * that Update applies each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, Update also runs in the editor whenever a scroll view is assigned.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UIGrid))]
public class UIGridReuse : MonoBehaviour
{
    /// <summary>
    /// Where MoveToLine places the target line in the clip range: TOP at its start, BOTTOM at its
    /// end, CENTER in the middle (see GetMoveAmount).
    /// </summary>
    public enum LINE_PIVOT
    {
        CENTER,
        TOP,
        BOTTOM,
    }

    public GameObject _Prefab;
    /// <summary>
    /// Number of data entries; only Refresh or ResetPosition with a count other than -1 change it.
    /// </summary>
    public int _TotalListCount { get; private set; }
    /// <summary>
    /// When set, the next Update snaps every active item back to its computed position and clears
    /// the flag.
    /// </summary>
    public bool _Reposition;
    /// <summary>
    /// Receives (data index, pressed) forwarded from item presses by OnItemPress; Clear sets it to
    /// null.
    /// </summary>
    public Action<int, bool> _CbItemPress;

    /// <summary>
    /// Line offset seen by the previous Update; Initialize sets it to -1, so the first Update after
    /// it always refreshes.
    /// </summary>
    int _diffLinePrev = 0;
    /// <summary>
    /// First line to populate, kept within 0 to _MaxLineIndex by CalcStartLineIndex.
    /// </summary>
    int _startLineIndex;
    GameObject _goDummyStart;
    GameObject _goDummyEnd;

    /// <summary>
    /// Scroll view local position from Initialize, shifted one unit; every scroll distance here is
    /// measured from it.
    /// </summary>
    Vector3 _originScrollViewPosXY;
    Vector2 _originScrollViewClipOffset;

    public UIGrid _grid;

    public UIScrollView _ScrollView;
    public UIPanel _Panel;
    
    /// <summary>
    /// Pool of item instances; an item with _Index -1 is free and parked off to the side, the rest
    /// show that data index.
    /// </summary>
    public List<UIGridReuseItem> _LstItem = new List<UIGridReuseItem>();

    /// <summary>
    /// Only the x scale is read; distances are divided by it to get grid units.
    /// </summary>
    float _scale { get { return transform.localScale.x; } }

    int _gridMaxPerLine { get { return _grid.maxPerLine == 0 ? int.MaxValue : _grid.maxPerLine; } }

    bool _isVertical { get { return _ScrollView.movement == UIScrollView.Movement.Vertical; } }

    public bool _IgnoreClipRegion;  // 한줄도 잘리지 않아야 될 때 -> true

    float _cellLength
    {
        get
        {
            return _isVertical ? _grid.cellHeight : _grid.cellWidth;
        }
    }

    float _clippingLength
    {
        get
        {
            // Clip region height (w) for vertical or width (z) for horizontal, in grid units.
            return _isVertical ? _Panel.baseClipRegion.w / _scale : _Panel.baseClipRegion.z / _scale;
        }
    }

    float _curScrollViewPos
    {
        get
        {
            // Horizontal position is negated so that on both axes the value grows as the list
            // advances.
            return _isVertical ? _ScrollView.transform.localPosition.y : (-1 * _ScrollView.transform.localPosition.x);
        }
    }

    float _originScrollViewPos
    {
        get
        {
            return _isVertical ? _originScrollViewPosXY.y : (-1 * _originScrollViewPosXY.x);
        }
    }

    float _diffPos
    {
        get
        {
            // Example: origin y 0 (after the one-unit shift), current y 250, scale 1 gives 250
            // grid units scrolled.
            return (_curScrollViewPos - _originScrollViewPos) / _scale;
        }
    }

    int _diffLine
    {
        get
        {
            return (int)(_diffPos / _cellLength);
        }
    }

    public int _startIndex
    {
        get
        {
            if (_TotalListCount == 0)
                return -1;

            return _startLineIndex * _gridMaxPerLine;
        }
    }

    public int _endIndex
    {
        get
        {
            if (_TotalListCount == 0)
                return -1;

            int result = (_endLineIndex + 1) * _gridMaxPerLine - 1;
            result = Mathf.Min(result, _TotalListCount - 1);
            return result;
        }
    }

    /// <summary>
    /// Example: a 450-unit clip with 100-unit cells gives 4 + 2 = 6 lines.
    /// </summary>
    int _maxLinesInClippingRange
    {
        get
        {
            return (int)(_clippingLength / _cellLength) + 2;    // 2 = 내림, 올림 , +2는 여유분
        }
    }
    public int _MaxLineIndex
    {
        get
        {
            // Index of the last line; an empty list gives 0, and 10 entries at 4 per line give 9 /
            // 4 = 2.
            int totalListCountCal = Mathf.Max(0, _TotalListCount - 1);
            return totalListCountCal / _gridMaxPerLine; 
        }
    }

    int _endLineIndex
    {
        get
        {
            // Start line plus the clip range's line count, never past the final line.
            return Mathf.Min(_MaxLineIndex, _startLineIndex + _maxLinesInClippingRange - 1);
        }
    }

    /// <summary>
    /// True while a MoveToLine spring drives the scroll view from Update; the spring's finish, a
    /// press, or MoveToLineImmediately clears it.
    /// </summary>
    public bool _IsMoveToLineState { get; private set; }

    /// <summary>
    /// Called with (data index, item object) when an item takes a new index, and for every visible
    /// item when a Refresh forces it.
    /// </summary>
    Action<int, GameObject> _cbItemActive;

    Vector3 _cacheVec;

    /// <summary>
    /// When true, CoActiveItems waits a frame after an item whenever the pool has no free item
    /// left, so new instances are spread over frames.
    /// </summary>
    bool _isDelayInstantiate;

    /// <summary>
    /// When false, -1 is passed as the layer to ResourceManager.Instantiate instead of the grid's
    /// layer.
    /// </summary>
    public bool _isApplyGridLayer = true;

    /// <summary>
    /// Set at the end of Initialize; Refresh and ResetPosition return without effect until then.
    /// </summary>
    bool _initilized = false;
    /// <summary>
    /// Finds the grid, and takes the scroll view and panel from the parent unless already assigned.
    /// It then places the start dummy and records the origin position and clip offset. Call it
    /// before Refresh or ResetPosition.
    /// </summary>
    public void Initialize(Action<int, GameObject> cbItemActive, bool isDelayInstantiate = false)
    {
        _isDelayInstantiate = isDelayInstantiate;
        _cbItemActive = cbItemActive;
        if (_grid == null)
        {
            _grid = util.GetComponent<UIGrid>(gameObject);
            if (_grid.maxPerLine == 0)
                MLog.Log("GridReuse Error. grid maxPerLine can not be 0");
        }

        if (_ScrollView == null)
        {
            _ScrollView = util.GetComponent<UIScrollView>(transform.parent.gameObject);
        }

        if (_Panel == null)
        {
            _Panel = util.GetComponent<UIPanel>(transform.parent.gameObject);
        }

        // In the editor a PropertyDebug component bound to this instance is added to the grid
        // object.
        if (Application.isEditor)
        {
            PropertyDebug propertyDebug = _grid.gameObject.AddComponent<PropertyDebug>();
            propertyDebug.Init(this);
        }

        ActiveStartDummyItem(); // scrollview가 grid 바로 위에 위치하고 있으면 _goDummyStart 삭제됨..

        int layerToApply = _isApplyGridLayer ? _grid.gameObject.layer : -1;
        // A prefab instance is placed in the grid while the scroll view resets its position, then
        // destroyed; Unity's Destroy removes it later in the frame.
        GameObject temp = ResourceManager.Instantiate(_Prefab, _grid.transform, layerToApply, false);
        _ScrollView.ResetPosition();        // scrollview 위치 강제 세팅
        Destroy(temp);

        /// 원점을 한커랅 당겨옴

        Vector3 targetPos = _ScrollView.transform.localPosition;
        // The origin is moved one unit down for vertical or right for horizontal before being
        // stored.
        if (_isVertical)
            targetPos.y -= 1;
        else
            targetPos.x += 1;

        _originScrollViewPosXY = targetPos;
        // Clip offset that pairs with the stored origin; MoveScrollView shifts both from these
        // values together.
        _originScrollViewClipOffset = _Panel.clipOffset;
        _diffLinePrev = -1;     // Why??? refresh 내에서 diffLine가 변경되지 않으면 어이없는 일이 생길 수 있어서 -1로 명시적으로 초기화..
        _initilized = true;
    }

    
    /// <summary>
    /// Destroys every pooled item and clears the prefab and both callbacks, then resets to a count
    /// of 0, so ActiveItems creates nothing. A prefab and Initialize callback must be set again
    /// before items can reappear.
    /// </summary>
    public void Clear()
    {
        if (_ScrollView == null)
            return;

        int count = _LstItem.Count;
        for (int i = 0; i < count; ++i)
        {
            Destroy(_LstItem[i].gameObject);
            _LstItem[i] = null;
        }
        _LstItem.Clear();

        if (_Prefab != null)
        {
            _Prefab = null;
        }

        _cbItemActive = null;
        _CbItemPress = null;

        ResetPosition(0);
    }

    /// <summary>
    /// Order per frame: optional snap of item positions, then the spring-driven scroll, then a
    /// refresh only if the line offset changed.
    /// </summary>
    void Update()
    {
        if (_ScrollView == null)
            return;

        if (_Reposition)
        {
            _Reposition = false;
            Reposition();
        }

        if (_IsMoveToLineState)
        {
            // scrollview에 달린 spring 때문에 추가. 
            MoveScrollView(util.GetOrAddComponent<SpringVal>(_ScrollView.gameObject)._CurVal);
        }

        if (_diffLine != _diffLinePrev)     // 현재 라인 변경 시만 갱신
            RefreshInner();
        _diffLinePrev = _diffLine;
    }

    /// <summary>
    /// Scroll-driven refresh: pressed items are kept, and the callback fires only for items that
    /// take a new index.
    /// </summary>
    void RefreshInner()
    {
        CalcStartLineIndex();
        ActiveEndDummyItem();

        ReleaseItems(false);
        ActiveItems(false);
    }

    /// <summary>
    /// Sets the count when given and recomputes the range and end dummy. Unless _IgnoreClipRegion
    /// is set, it springs to the top when every line fits, or to the last line at the bottom when
    /// scrolled past the end. It then releases every out-of-range item, pressed or not, and
    /// re-invokes the callback for all visible items.
    /// </summary>
    public void Refresh(int listCount = -1)
    {
        if (!_initilized)       // 꼭 넣어야 하나..? GridReuse가 initialize 되기 전 리프레쉬 하려드는 코드가. 아직 못 찾았음..
            return;

        if (listCount != -1)
            _TotalListCount = listCount;

        CalcStartLineIndex();
        ActiveEndDummyItem();

        if (!_IgnoreClipRegion)
        {
            // Example: a 500-unit clip with 100-unit cells gives 7 range lines, so a list of 5
            // lines or fewer (5 <= 5) moves to the top.
            if (_MaxLineIndex + 1 <= _maxLinesInClippingRange - 2)    // clipping 범위가 전체를 덮는 경우
            {
                MoveToLine(0, LINE_PIVOT.TOP);
            }
            else if (_diffPos + _cellLength > (_MaxLineIndex + 1) * _cellLength) // 마지막 줄까지 올라온 경우, 하나만 움직인 경우 스크롤 하지 않음
            {
                // Reached when the distance plus one cell passes the list length, e.g. 10 lines of
                // 100 with 950 scrolled: 1050 > 1000.
                MoveToLine(_MaxLineIndex, LINE_PIVOT.BOTTOM);
            }
            else
            {
                _ScrollView.UpdateScrollbars();
            }
        }
        else
        {
            _ScrollView.UpdateScrollbars();
        }

        ReleaseItems(true);
        ActiveItems(true);
    }

    /// <summary>
    /// Lets the scroll view snap back through its own reset, then runs Refresh with the given
    /// count.
    /// </summary>
    public void ResetPosition(int listCount = -1)
    {
        if (!_initilized)       // 꼭 넣어야 하나..? GridReuse가 initialize 되기 전 리프레쉬 하려드는 코드가. 아직 못 찾았음..
            return;

        _ScrollView.ResetPosition();
        Refresh(listCount);
    }

    void CalcStartLineIndex()
    {
        // Negative overscroll gives 0, and scrolling past the end stays on the last line.
        _startLineIndex = Mathf.Min(_diffLine, _MaxLineIndex);
        _startLineIndex = Mathf.Max(0, _startLineIndex);
    }

    /// <summary>
    /// Returns the active item showing index, otherwise a free or newly created one whose _Index
    /// stays -1 until ActiveItem assigns it.
    /// </summary>
    UIGridReuseItem GetItem(int index)
    {
        int count = _LstItem.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_LstItem[i].IsActive() == false)
                continue;

            if (_LstItem[i]._Index != index)
                continue;

            return _LstItem[i];
        }

        UIGridReuseItem empty = GetEmptyItem();
        return empty;
    }

    // index로 item 찾기 (함수명 수정 필요)
    public T GetItemByIndex<T>(int index) where T : Component
    {
        // Only an item currently holding that index is found, so entries outside the populated
        // range return null.
        UIGridReuseItem item = _LstItem.Find(x => x._Index == index);
        
        if (item == null)
        {
            return null;
        }
        return item.gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Same lookup as GetItemByIndex, returning the item's GameObject or null.
    /// </summary>
    public GameObject GetGameObjectByIndex(int index)
    {
        UIGridReuseItem item = _LstItem.Find(x => x._Index == index);

        if (item == null)
        {
            return null;
        }
        return item.gameObject;
    }


    /// <summary>
    /// Creates once an empty widget one cell in size at item 0's position, marking the start of the
    /// grid's bounds.
    /// </summary>
    void ActiveStartDummyItem()
    {
        if (_goDummyStart == null)
        {
            _goDummyStart = new GameObject("dummyStart");
            _goDummyStart.transform.parent = _grid.transform;
            _goDummyStart.transform.localScale = Vector3.one;
            _goDummyStart.layer = _grid.gameObject.layer;
            UIWidget uiWidget = _goDummyStart.AddComponent<UIWidget>();
            uiWidget.SetRect(0, 0, _grid.cellWidth, _grid.cellHeight);
        }

        if (_goDummyStart.transform.localPosition != GetItemPos(0))
            _goDummyStart.transform.localPosition = GetItemPos(0);
    }

    /// <summary>
    /// 만약 리스트 전체 개수가 1인 경우 activeEnd로 Grid의 Width Height가 정해지면서 scroll이 딸각거림
    /// 이 경우에만 고려하여 _goDummyEnd를 사용하지 않도록 함
    /// </summary>
    void ActiveEndDummyItem()
    {
        bool isUsed = _TotalListCount > 1;
        if (isUsed)
        {
            if (_goDummyEnd == null)
            {
                _goDummyEnd = new GameObject("dummyEnd");
                _goDummyEnd.transform.parent = _grid.transform;
                _goDummyEnd.transform.localScale = Vector3.one;
                _goDummyEnd.layer = _grid.gameObject.layer;
                UIWidget uiWidget = _goDummyEnd.AddComponent<UIWidget>();
                uiWidget.SetRect(0, 0, _grid.cellWidth, _grid.cellHeight);
            }

            if (_goDummyEnd.transform.localPosition != GetItemPos(_TotalListCount - 1))
                _goDummyEnd.transform.localPosition = GetItemPos(_TotalListCount - 1);
        }
        else
        {
            if (_goDummyEnd != null)
            {
                Destroy(_goDummyEnd);
                _goDummyEnd = null;
            }
        }

    }

    /// <summary>
    /// An item already showing index gets the callback only when forced; a free item takes the
    /// index and always gets the callback.
    /// </summary>
    UIGridReuseItem ActiveItem(int index, bool forceCb)
    {
        UIGridReuseItem item = GetItem(index);
        if (item.IsActive())
        {
            if (forceCb && _cbItemActive != null)
            {
                _cbItemActive.Invoke(index, item.gameObject);
            }
        }
        else
        {
            item._Index = index;

            if (_cbItemActive != null)
                _cbItemActive.Invoke(index, item.gameObject);
        }

        return item;
    }

    /// <summary>
    /// Unity coroutines need an active object, so an inactive grid fills the range at once.
    /// Otherwise any earlier pass still running is stopped before a new one starts.
    /// </summary>
    void ActiveItems(bool forceCb)
    {
        if (_TotalListCount == 0)
            return;

        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("CoActiveItems");
            StartCoroutine("CoActiveItems", forceCb);
        }
        else
        {
            for (int i = _startIndex; i <= _endIndex; ++i)
            {
                UIGridReuseItem item = ActiveItem(i, forceCb);
                RepositionItem(item);
            }
        }
    }

    IEnumerator CoActiveItems(bool forceCb)
    {
        if (_TotalListCount == 0)
            yield break;

        // Items needed for the range; when the pool already holds exactly that many, no frame is
        // waited.
        int prefabInstanceCountMax = (_TotalListCount <= 1) ? _TotalListCount : _endIndex - _startIndex + 1;
        bool delayInstantiate = _isDelayInstantiate && !(_LstItem.Count == prefabInstanceCountMax);
        for (int i = _startIndex; i <= _endIndex; ++i)
        {
            UIGridReuseItem item = ActiveItem(i, forceCb);
            RepositionItem(item);
            // Waits only when no free item remains, meaning the next ActiveItem would instantiate.
            if (delayInstantiate && HasEmptyItem() == false )
                yield return null;
        }
    }
    

    /// <summary>
    /// Frees every active item outside the start-to-end range, keeping pressed ones unless
    /// releaseEvenPressed is true.
    /// </summary>
    void ReleaseItems(bool releaseEvenPressed)
    {
        int count = _LstItem.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_LstItem[i].IsActive() == false)
                continue;

            int itemIndex = _LstItem[i]._Index;

            if (!releaseEvenPressed && _LstItem[i]._Pressed)
                continue;       // enbalePressDragScroll -> true일 때 눌러진 객체는 숨기지 않음

            if (_startIndex <= itemIndex && itemIndex <= _endIndex)
                continue;

            // Parking spot: item 0's position moved 5000 units across the scroll axis; _Index -1
            // then marks the item free.
            _cacheVec = GetItemPos(0);
            if (_isVertical)
                _cacheVec.x += 5000;
            else
                _cacheVec.y += 5000;

            _LstItem[i].transform.localPosition = _cacheVec;
            _LstItem[i]._Index = -1;
        }
    }

    bool HasEmptyItem()
    {
        int count = _LstItem.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_LstItem[i].IsActive() == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first free pooled item, or instantiates the prefab, adds a UIGridReuseItem with
    /// _Index -1 and adds it to the pool.
    /// </summary>
    UIGridReuseItem GetEmptyItem()
    {
        int count = _LstItem.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_LstItem[i].IsActive() == false)
                return _LstItem[i];
        }

        int layerToApply = _isApplyGridLayer ? _grid.gameObject.layer : -1;
        GameObject temp = ResourceManager.Instantiate(_Prefab, _grid.transform, layerToApply, false);
        temp.name = _Prefab.name;
        UIGridReuseItem gridReuseItem = temp.AddComponent<UIGridReuseItem>();
        gridReuseItem.Initialize(this);
        gridReuseItem._Index = -1;
        _LstItem.Add(gridReuseItem);

        return gridReuseItem;
    }

    Vector3 GetItemPos(int index)
    {
        int line = index / _gridMaxPerLine;
        int offsetLine = index % _gridMaxPerLine;
        Vector3 pos = _isVertical
                    ? new Vector3(_grid.cellWidth * offsetLine, -(_grid.cellHeight * line), 0)
                    : new Vector3(_grid.cellWidth * line, -(_grid.cellHeight * offsetLine), 0);
        return pos;
    }

    /// <summary>
    /// Free items are skipped so they stay parked.
    /// </summary>
    void RepositionItem(UIGridReuseItem item)
    {
        if (item.IsActive() == false)
            return;

        _cacheVec = GetItemPos(item._Index);
        if (item.transform.localPosition != _cacheVec)
            item.transform.localPosition = _cacheVec;
    }

    void Reposition()
    {
        for (int i = 0; i < _LstItem.Count; ++i)
        {
            UIGridReuseItem item = _LstItem[i];
            if (item.IsActive() == false)
                continue;
            _cacheVec = GetItemPos(item._Index);
            if (item.transform.localPosition != _cacheVec)
                item.transform.localPosition = _cacheVec;
        }
    }

    /// <summary>
    /// Cancels any MoveToLine animation by disabling the spring before forwarding the press to
    /// _CbItemPress.
    /// </summary>
    public void OnItemPress(int index, bool pressed)
    {
        _IsMoveToLineState = false;

        SpringVal temp = _ScrollView.gameObject.GetComponent<SpringVal>();
        if ( temp != null )
            temp.enabled = false;

        if (_CbItemPress != null)
            _CbItemPress.Invoke(index, pressed);
    }

    /// <summary>
    /// Moves the scroll view by distFromOrigin from the stored origin and shifts the clip offset by
    /// the opposite amount. The clipped area keeps its place on screen while the content moves
    /// beneath it.
    /// </summary>
    void MoveScrollView(float distFromOrigin)
    {
        Vector3 scrollViewPos = _originScrollViewPosXY;
        if (_isVertical)
            scrollViewPos.y += distFromOrigin;
        else
            scrollViewPos.x += -1 * distFromOrigin;
        _ScrollView.transform.localPosition = scrollViewPos;

        Vector2 scrollViewClipOffset = _originScrollViewClipOffset;
        if (_isVertical)
            scrollViewClipOffset.y += -1 * distFromOrigin;
        else
            scrollViewClipOffset.x += distFromOrigin;

        _Panel.clipOffset = scrollViewClipOffset;

        _ScrollView.UpdateScrollbars();
    }

    float GetMoveAmount(int lineIndex, LINE_PIVOT pivot)
    {
        if( !_IgnoreClipRegion )
        {
            if( lineIndex > _MaxLineIndex )
            {
                lineIndex = _MaxLineIndex;
            }
        }

        float amount = lineIndex * (_cellLength * _scale);
        if (pivot == LINE_PIVOT.CENTER)
            amount -= (_clippingLength - _cellLength) * 0.5f;
        else if (pivot == LINE_PIVOT.BOTTOM)
            amount -= (_clippingLength - _cellLength);

        if ( !_IgnoreClipRegion )
        {
            // The furthest allowed scroll is the list length minus the visible length, never below
            // zero. This uses the line count times the cell length.
            float maxAmount = (_MaxLineIndex + 1) * _cellLength - _clippingLength;
            maxAmount = Mathf.Max( 0, maxAmount );

            amount = Mathf.Min( maxAmount, amount );
            amount = Mathf.Max( 0, amount );
        }

        return amount;
    }

    /// <summary>
    /// Jumps straight to the line with no animation, turning off the spring and the move state.
    /// </summary>
    public void MoveToLineImmediately(int lineIndex, LINE_PIVOT pivot = LINE_PIVOT.CENTER)
    {
        _IsMoveToLineState = false;
        SpringVal springVal = util.GetOrAddComponent<SpringVal>(_ScrollView.gameObject);
        springVal.enabled = false;

        float amount = GetMoveAmount(lineIndex, pivot);
        MoveScrollView(amount);
    }

    /// <summary>
    /// Sets the spring to run from the current distance to the line's target; Update applies its
    /// current value each frame. On finish it snaps to the exact target and clears the move state.
    /// </summary>
    public void MoveToLine(int lineIndex, LINE_PIVOT pivot = LINE_PIVOT.CENTER)
    {
        _IsMoveToLineState = true;
        _ScrollView.DisableSpring();
        SpringVal springVal = util.GetOrAddComponent<SpringVal>(_ScrollView.gameObject);
        springVal.enabled = true;
        springVal._MinDiff = 0.05f;
        springVal._TargetVal = GetMoveAmount(lineIndex, pivot);
        // Start value in the same units MoveScrollView takes, so the animation continues from
        // where the view is.
        springVal._CurVal = _curScrollViewPos - _originScrollViewPos;
        springVal._ImmediatelyMoveIfTargetValLessThanCurVal = false;
        springVal._OnFinished = () =>
        {
            // MoveToLine 후 spring이 끝났을 때 위치
            MoveScrollView(springVal._TargetVal);   // spring의 값이 보정되지 않게 설정
            _IsMoveToLineState = false;
        };
        springVal.enabled = true;
    }
}
