/*
 * Places this object beside a target widget, taking x and z from the target and keeping its own y,
 * and re-places it when the target refills, resizes or this object is enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIWidgetAlignmentHelper : MonoBehaviour
{
	public enum PIVOT
	{
		LEFT,
		RIGHT
	}
	public PIVOT					_TargetIs		= PIVOT.LEFT;
	public UIWidget					_Target			= null;
	public float					_Padding		= 0f;
	public bool						_Refresh		= false;

	void Awake()
	{
		if (_Target == null)
			return;

		// Assignment replaces any handler the target already had for these events.
		_Target.onPostFill = OnPostFill;
		_Target.onChange = OnDimensionsChanged;
	}

	void OnEnable()
	{
		if (_Target == null)
			return;

		Refresh(_Target);
	}
	
	void Refresh(UIWidget widget)
	{
		Vector3 from = widget.transform.localPosition;
		
		from.y = this.transform.localPosition.y;
		// RIGHT puts this object at the target's left edge minus padding, LEFT at its right edge
		// plus padding. For example, a Center-pivot target at x 0 with width 101 gives -50 minus
		// padding, since width/2 is integer division.
		if (_TargetIs == PIVOT.RIGHT)
		{
			if (widget.pivot == UIWidget.Pivot.Right)
				from.x -= widget.width + _Padding;
			else if (widget.pivot == UIWidget.Pivot.Center)
				from.x -= widget.width/2 + _Padding;
			else
				from.x -= _Padding;
		}
		else
		{
			if (widget.pivot == UIWidget.Pivot.Right)
				from.x += _Padding;
			else if (widget.pivot == UIWidget.Pivot.Center)
				from.x += widget.width/2 + _Padding;
			else
				from.x += widget.width + _Padding;
		}

		this.transform.localPosition = from;
	}

	void OnPostFill(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		Refresh(widget);
	}
	
	void OnDimensionsChanged()
	{
		Refresh(_Target);
	}
}
