/*
 * Scrolls the panel above a GridClipping grid with a SpringPanel so a chosen list index lines up
 * with the clip region's leading edge. Initialize caches the scroll view, grid and GridClipping;
 * Move checks them and picks the target index, and AligningItems turns it into a panel position.
 * After Release clears the grid and scroll view, Move logs an error and returns.
 */
using GodLib;
using UnityEngine;

public class UIGridEx : MonoBehaviour
{
    UIGrid _grid;
    UIScrollView _scrollview;
    GridClipping _gridClipping;

    /// <summary>
    /// Shared by every instance as the SpringPanel strength for all moves.
    /// </summary>
    static float _springStrength = 8f;
    
    /// <summary>
    /// If no panel is found or it has no UIScrollView, _grid stays unset and Move logs and returns.
    /// </summary>
    public void Initialize()
    {
        var panel = transform.FindUpward("UIPanel");
        if (null == panel)
            return;

        _scrollview = panel.GetComponent<UIScrollView>();
        if (null == _scrollview)
            return;
        
        _grid = gameObject.GetComponent<UIGrid>();
        _gridClipping = gameObject.GetComponent<GridClipping>();
    }

    public void Release()
    {
        _grid = null;
        _scrollview = null;
    }

    public enum ListMoveTypes
    {
        Front = 0,
        Seek = 1,
        End = 2,
    }
    
    public enum SeekPoint
    {
        Front = 0,
        /// <summary>
        /// Default for Move, meaning no seek index was given.
        /// </summary>
        None = -1,
    }
    
    public void Move(ListMoveTypes moveType, int seek = (int)SeekPoint.None)
    {
        var cnt = transform.childCount;
        if (cnt == 0)
        {
            MLog.LogError("childCount == 0");
            return;
        }
        
        if (null == _scrollview)
        {
            MLog.LogError("null == _scrollview");
            return;
        }
        
        if (null == _grid)
        {
            MLog.LogError("null == _grid");
            return;
        }

        switch (moveType)
        {
        case ListMoveTypes.Front:
            AligningItems(transform.GetChild(0).gameObject, 0);
            break;
        case ListMoveTypes.End:
            AligningItems(transform.GetChild(0).gameObject, _gridClipping._ListMaxIndex);
            break;
        case ListMoveTypes.Seek:
            if (seek == (int)SeekPoint.None)
            {
                MLog.LogError("seek == (int)SeekPoint.None");
                return;
            }

            // Zero or negative seeks do not scroll; the grid is repositioned instead.
            if (seek <= 0)
            {
                _grid.repositionNow = true;
                return;
            }
            
            // GetIndex yields 0 for an unbound index, so such a seek aligns the front.
            seek = _gridClipping.GetIndex(seek);
            AligningItems(transform.GetChild(0).gameObject, seek);
            break;
        }
    }
    
    /// <summary>
    /// firstitm is the grid's first child; its offset from the clip corner, shifted by index cells,
    /// is how far the panel must move.
    /// </summary>
    void AligningItems(GameObject firstitm, int index = 0)
    {
        if (firstitm == null)
        {
            MLog.LogError("itm == null");
            return;
        }

        if (null == _scrollview)
        {
            MLog.LogError("null == _scrollview");
            return;
        }
        
        if (null == _scrollview.panel)
        {
            MLog.LogError("null == _scrollview.panel");
            return;
        }
        
        if (null == _grid)
        {
            MLog.LogError("null == _grid");
            return;
        }

        
        var _t_transform = firstitm.transform;
        
        var cr = _scrollview.panel.baseClipRegion;
        var pt = _scrollview.panel.cachedTransform;
        if (null == pt.parent)
        {
            MLog.LogError("null == dt.parent");
            return;
        }
        
        var dpp = pt.localPosition;
        
        // Top-left corner of the clip region in the parent's space, inset by the clip softness.
        dpp.x += cr.x - cr.z * 0.5f - _scrollview.panel.clipSoftness.x;
        dpp.y += cr.y + cr.w * 0.5f - _scrollview.panel.clipSoftness.y;
        
        var dp = pt.parent.TransformPoint(dpp);

        var wp = pt.InverseTransformPoint(_t_transform.position);
        var dc = pt.InverseTransformPoint(dp);
        var cp = wp - dc;

        // Example: vertical, cellHeight 100, index 5: cp.y drops by 500 and gains 50, and cp.x is
        // zeroed, so only y is sprung.
        cp.y -= _grid.cellHeight * index;
        cp.x += _grid.cellWidth * index;
        
        if (_scrollview.movement == UIScrollView.Movement.Vertical)
        {
            cp.y += _grid.cellHeight * 0.5f;
            cp.x = 0f;
        }
        if (_scrollview.movement == UIScrollView.Movement.Horizontal)
        {
            cp.x -= _grid.cellWidth * 0.5f;
            cp.y = 0f;
        }

        if (_scrollview.movement == UIScrollView.Movement.Unrestricted)
        {
            cp.z = 0f;
        }
        SpringPanel.Begin(_scrollview.gameObject, pt.localPosition - cp, _springStrength);
    }

    /// <summary>
    /// Converts a screen point with UICamera.currentCamera, or returns Vector3.zero when none is
    /// set.
    /// </summary>
    Vector3 GetWorldPoint(Vector3 v)
    {
        var currentCamera = UICamera.currentCamera;
        if (currentCamera == null)
        {
            MLog.LogError("currentCamera == null");
            return Vector3.zero;
        }

        return currentCamera.ScreenToWorldPoint(v);
    }
    
    /// <summary>
    /// Returns -1 for null; otherwise ChildOfIndex's result.
    /// </summary>
    public int IndexOf(GameObject itm)
    {
        if (itm == null)
            return -1;
        
        return transform.ChildOfIndex(itm.transform);
    }
    
    public int IndexOf(Transform tr)
    {
        if (tr == null)
            return -1;
        
        return transform.ChildOfIndex(tr);
    }
}
