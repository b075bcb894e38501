/*
 * Sends touch input from a child object to one of two nested NGUI scroll views, one horizontal and
 * one vertical. The nearest UIScrollView above this object becomes the horizontal view, and the
 * next one above that becomes the vertical view. Both views receive presses and releases. Drags
 * and pans go only to the view that matches _dir, and wheel scrolling goes only to the horizontal
 * view. _dir is cleared on press and on release, and it is set by the first OnDrag or OnPan of a
 * gesture. While _canChangeDirDuringPressed is false, that direction stays fixed until release.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a child of a UIScrollView will make it so dragging on the object will actually drag the scroll view.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Drag Scroll View Ex")]
public class UIDragScrollViewEx : MonoBehaviour
{
    enum DIR
    {
        NONE,
        VERTICAL,
        HORIZONTAL
    }   

    private DIR _dir = DIR.NONE;
    private UIScrollView _scrollView
    {
        get
        {
            if (_dir == DIR.NONE) return null;
            if (_dir == DIR.HORIZONTAL) return _scrollViewHorizantal;
            return _scrollViewVertical;
        }
    }
    private bool _canChangeDirDuringPressed = false;
    public UIScrollView _scrollViewHorizantal;
    public UIScrollView _scrollViewVertical;

    [HideInInspector]
    [SerializeField]
    UIScrollView _draggablePanel;

	Transform mTrans;
    UIScrollView _svH;
	bool mAutoFind = false;
	bool mStarted = false;

	void OnEnable ()
	{
		mTrans = transform;

        // Moves a view left in the hidden _draggablePanel field into the horizontal slot, then
        // clears _draggablePanel.
        if (_scrollViewHorizantal == null & _draggablePanel != null)
        {
            _scrollViewHorizantal = _draggablePanel;
            _draggablePanel = null;
        }

		// After Start has run, the view is looked up again only if it was auto-found or never
		// resolved.
		if (mStarted)
        {
            if (mAutoFind || _svH == null) FindScrollView();
        }
	}

	void Start () {
		mStarted = true;
		FindScrollView();
	}

	void FindScrollView ()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);
        // A new parent is taken when none is set, or when an auto-found view no longer matches. A
        // view assigned by hand is kept, and mAutoFind stays false unless that view is the nearest
        // parent.
        if (_scrollViewHorizantal == null || mAutoFind && sv != _scrollViewHorizantal)
        {
			_scrollViewHorizantal = sv;
            // The search starts at the horizontal view's parent, so the same view is not found a
            // second time.
            _scrollViewVertical = NGUITools.FindInParents<UIScrollView>(_scrollViewHorizantal.transform.parent);
			mAutoFind = true;
        }
        else if (_scrollViewHorizantal == sv)
        {
			mAutoFind = true;
		}
        _svH = _scrollViewHorizantal;
	}

	void OnPress (bool pressed)
	{
        if (pressed ) _dir = DIR.NONE;
		// If the horizontal view changed since the last lookup, the new view is accepted and no
		// longer treated as auto-found.
		if (mAutoFind && _svH != _scrollViewHorizantal)
        {
            _svH = _scrollViewHorizantal;
			mAutoFind = false;
        }

        if (_scrollViewHorizantal && _scrollViewVertical && enabled && NGUITools.GetActive(gameObject))
        {
            _scrollViewHorizantal.Press(pressed);
            _scrollViewVertical.Press(pressed);

            if (_dir == DIR.HORIZONTAL && !pressed && mAutoFind) //pressed일때 _scrollViewHorizantal가 바뀌는 bug가 있음.
            {
                _scrollViewHorizantal = NGUITools.FindInParents<UIScrollView>(mTrans);
                _svH = _scrollViewHorizantal;
                _scrollViewVertical = NGUITools.FindInParents<UIScrollView>(_scrollViewHorizantal.transform.parent);
            }
        }

        if (!pressed) _dir = DIR.NONE;
	}

	void OnDrag (Vector2 delta)
	{
        if (_dir == DIR.NONE)
        {
            // The first movement picks the axis; a tie, including zero movement on both axes, goes
            // to vertical.
            if (System.Math.Abs(delta.x) > System.Math.Abs(delta.y))
                _dir = DIR.HORIZONTAL;
            else _dir = DIR.VERTICAL;
        }

        if (_canChangeDirDuringPressed)
        {
            if (System.Math.Abs(delta.x) > System.Math.Abs(delta.y))
                _dir = DIR.HORIZONTAL;
            else _dir = DIR.VERTICAL;	
        }
        
        if (_scrollView && NGUITools.GetActive(this)) _scrollView.Drag();
		
	}

	void OnScroll (float delta)
    {
        if (_scrollViewHorizantal && NGUITools.GetActive(this)) _scrollViewHorizantal.Scroll(delta); //horizontal만
    }

	public void OnPan (Vector2 delta)
    {
        if (_dir == DIR.NONE)
        {
            if (System.Math.Abs(delta.x) > System.Math.Abs(delta.y))
                _dir = DIR.HORIZONTAL;
            else _dir = DIR.VERTICAL;
        }
            
		if (_scrollView && NGUITools.GetActive(this)) _scrollView.OnPan(delta);
	}
}
