// Stand-in for NGUI (not NGUI's code): UIGrid, UITable, UIScrollView, UIDragScrollView, SpringPanel, SpringPosition,
// UICenterOnChild, UIWrapContent, UIViewport, UIDraggableCamera, UIDragCamera, UIAnchor, UIDragDropItem and
// UIDragDropRoot. Written from the game's calls. Grids and tables place their active children in order; springs
// and scroll views move their transform in the player loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Places the children in cells of cellWidth x cellHeight, maxPerLine to a line (0: one line).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	[System.NonSerialized] public System.Comparison<Transform> onCustomSort;
	// Set to have the grid repositioned in the next Update.
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>The active children, sorted as sorting says.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	/// <summary>The index-th placed child.</summary>
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	/// <summary>Takes a child out of the grid (out of its parent) and places the others again.</summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = arrangement == Arrangement.Vertical
				? new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z)
				: new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, arrangement == Arrangement.Vertical ? y : x);
			maxY = Mathf.Max(maxY, arrangement == Arrangement.Vertical ? x : y);
			if (maxPerLine > 0 && ++x >= maxPerLine)
			{
				x = 0;
				++y;
			}
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
		float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
		foreach (Transform t in list) t.localPosition -= new Vector3(fx, fy, 0f);
	}
}

/// <summary>Places the children by the size of their widgets, in rows of `columns` (0: one row), top to bottom.</summary>
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	// Set to have the table repositioned in the next Update.
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		Transform trans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform c = trans.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int row = 0; row < rowHeight.Length; ++row)
		{
			float x = 0f;
			for (int col = 0; col < cols && row * cols + col < list.Count; ++col)
			{
				int i = row * cols + col;
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = y - padding.y - bounds[i].max.y;
				list[i].localPosition = pos;
				x += colWidth[col] + padding.x * 2f;
			}
			y -= rowHeight[row] + padding.y * 2f;
		}
	}
}

/// <summary>Content moved inside the clip region of the panel on the same object.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool restrictWithinPanel = true;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	public bool shouldMoveHorizontally { get { return movement != Movement.Vertical; } }

	/// <summary>Moves the content by relative and the clip region back by the same amount.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	Vector3 Restrict(Vector3 v)
	{
		if (movement == Movement.Horizontal) v.y = 0f;
		else if (movement == Movement.Vertical) v.x = 0f;
		v.z = 0f;
		return v;
	}

	/// <summary>Moves the content so that its contentPivot corner lies on the same corner of the clip region.</summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		DisableSpring();
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Vector4 cr = panel.finalClipRegion;
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		Vector3 content = new Vector3(Mathf.Lerp(b.min.x, b.max.x, po.x), Mathf.Lerp(b.min.y, b.max.y, po.y), 0f);
		Vector3 clip = new Vector3(cr.x - cr.z * 0.5f + cr.z * po.x, cr.y - cr.w * 0.5f + cr.w * po.y, 0f);
		MoveRelative(Restrict(clip - content));
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void Press(bool pressed)
	{
		if (pressed)
		{
			currentMomentum = Vector3.zero;
			DisableSpring();
		}
	}

	/// <summary>Follows the current touch's last move.</summary>
	public void Drag()
	{
		if (UICamera.currentTouch != null) MoveRelative(Restrict(UICamera.currentTouch.delta));
	}

	public void OnPan(Vector2 delta) { MoveRelative(Restrict(delta)); }

	public void Scroll(float delta) { }

	/// <summary>Sets the scroll bars (without their onChange) to where the content is: 0 at its top/left end, 1 at the other.</summary>
	public void UpdateScrollbars(bool recalculateBounds = true)
	{
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Vector4 cr = panel.finalClipRegion;
		float range = b.size.x - cr.z;
		if (horizontalScrollBar != null) horizontalScrollBar.Set(range > 0f ? (cr.x - cr.z * 0.5f - b.min.x) / range : 0f, false);
		range = b.size.y - cr.w;
		if (verticalScrollBar != null) verticalScrollBar.Set(range > 0f ? (b.max.y - (cr.y + cr.w * 0.5f)) / range : 0f, false);
	}

	/// <summary>Moves the content to where the scroll bars' values say.</summary>
	public void OnScrollBar()
	{
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Vector4 cr = panel.finalClipRegion;
		Vector3 offset = Vector3.zero;
		if (horizontalScrollBar != null)
			offset.x = cr.x - cr.z * 0.5f - Mathf.Lerp(b.min.x, Mathf.Max(b.min.x, b.max.x - cr.z), horizontalScrollBar.value);
		if (verticalScrollBar != null)
			offset.y = cr.y + cr.w * 0.5f - Mathf.Lerp(b.max.y, Mathf.Min(b.max.y, b.min.y + cr.w), verticalScrollBar.value);
		MoveRelative(Restrict(offset));
	}
}

/// <summary>Passes presses and drags on its object to the scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
	void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(); }
}

/// <summary>Springs a scroll view (its transform and clip offset) to target, then turns itself off.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		UIScrollView sv = GetComponent<UIScrollView>();
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		if (sv != null) sv.MoveRelative(after - before);
		else transform.localPosition = after;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs its transform to target (world or local), then turns itself off.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;

	void Update()
	{
		Vector3 pos = worldSpace ? transform.position : transform.localPosition;
		pos = NGUIMath.SpringLerp(pos, target, strength, Time.unscaledDeltaTime);
		if ((pos - target).sqrMagnitude < 0.000001f)
		{
			pos = target;
			enabled = false;
		}
		if (worldSpace) transform.position = pos;
		else transform.localPosition = pos;
	}
}

/// <summary>Springs the scroll view above it so that a child (the nearest by default) is in the middle.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	[System.NonSerialized] public OnCenterCallback onCenter;
	public float springStrength = 8f;

	/// <summary>Centers on the active child nearest to the middle of the clip region.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 center = sv.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; best = t; }
		}
		if (best != null) CenterOn(best, null);
	}

	/// <summary>Centers target on the position of pivot instead of the middle of the clip region.</summary>
	public void CenterOnPivot(Transform target, Transform pivot) { CenterOn(target, pivot); }

	void CenterOn(Transform target, Transform pivot)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null || target == null) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 to = pivot != null ? sv.transform.InverseTransformPoint(pivot.position) : new Vector3(cr.x, cr.y, 0f);
		Vector3 offset = sv.transform.InverseTransformPoint(target.position) - to;
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.gameObject, sv.transform.localPosition - offset, springStrength);
		if (onCenter != null) onCenter(target.gameObject);
	}
}

/// <summary>NGUI's endless list; the game uses its own reuse grid, so this only marks the object.</summary>
public class UIWrapContent : MonoBehaviour { }

/// <summary>Camera and corners of a viewport; nothing is drawn here, so only the values are kept.</summary>
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
}

/// <summary>A camera moved by drags.</summary>
public class UIDraggableCamera : MonoBehaviour
{
	public bool smoothDragStart = true;

	public void Drag(Vector2 delta)
	{
		transform.localPosition -= new Vector3(delta.x, delta.y, 0f);
	}
}

/// <summary>Passes drags on its object to a draggable camera.</summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag(Vector2 delta) { if (draggableCamera != null && enabled) draggableCamera.Drag(delta); }
}

/// <summary>Anchors an object to a side of the screen; nothing is laid out against a screen here.</summary>
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

/// <summary>The object that dragged items are moved under while they are dragged.</summary>
public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake() { root = transform; }
	void OnDestroy() { if (root == transform) root = null; }
}

/// <summary>
/// An item that can be dragged (a clone of it when cloneOnDrag) and dropped on another object: a drag that starts on
/// it moves it under UIDragDropRoot, and the release calls OnDragDropRelease with the object it was dropped on.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	public float pressAndHoldDelay = 1f;
	/// <summary>Off, the item starts no drag at all.</summary>
	public bool interactable = true;
	/// <summary>Off, a press-and-hold item starts no drag; a press only clicks it.</summary>
	public bool _UsePressToDrag = true;
	/// <summary>Weight on the sideways part of each drag move of the dragged item.</summary>
	public float _DeltaWeightX = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected UIDragScrollView mDragScrollView;
	protected float mPressTime;
	protected bool mDragging;

	protected virtual void OnEnable() { }

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	void OnPress(bool isPressed)
	{
		if (isPressed) mPressTime = Time.realtimeSinceStartup;
	}

	void OnDragStart()
	{
		if (!enabled || !interactable || mDragging) return;
		if (restriction == Restriction.PressAndHold && (!_UsePressToDrag || Time.realtimeSinceStartup - mPressTime < pressAndHoldDelay)) return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.position = transform.position;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.Start();
			item.mDragging = true;
			item.OnClone(gameObject);
			if (UICamera.currentTouch != null) UICamera.currentTouch.pressed = clone;
			return;
		}
		mDragging = true;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
	}

	void OnDrag(Vector2 delta)
	{
		if (!mDragging) return;
		if (restriction == Restriction.Horizontal) delta.y = 0f;
		else if (restriction == Restriction.Vertical) delta.x = 0f;
		mTrans.localPosition += new Vector3(delta.x * _DeltaWeightX, delta.y, 0f);
	}

	void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>Called on a new clone, with the item it was cloned from.</summary>
	protected virtual void OnClone(GameObject original) { }

	/// <summary>Puts the item back in its parent (and grid or table), or destroys a clone.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		mTrans.parent = mParent;
		if (mGrid != null) mGrid.Reposition();
		if (mTable != null) mTable.Reposition();
	}
}
