/*
 * Keeps icon widgets pinned to an edge of a UILabel. The attacher re-runs Apply after the label
 * rebuilds its geometry, after its dimensions change, and on inspector edits, and each
 * LabelIconAttacherInfo entry moves its widget to the label's left, right, top or bottom edge plus
 * a padding offset.
 */
using UnityEngine;

using GodLib;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class GUILabelIconAttacher : MonoBehaviour
{
	public bool						_startOnce;
	public bool						_Refresh;
	private UILabel			 		_lblLabel				= null;
	[SerializeField]
	public LabelIconAttacherInfo[]	 _labelIconAttacherInfo	= null;

	public LabelIconAttacherInfo[] GetInfo()
	{
		return _labelIconAttacherInfo;
	}
	// Use this for initialization
	void Start () 
	{
		_lblLabel = gameObject.GetComponent<UILabel>();
			
		_lblLabel.onPostFill += OnTextChanged;

		_lblLabel.onChange += OnDimensionsChanged;

		Apply();
	}
	
	void OnValidate()
	{
		if (!enabled)
			return;
		
		Apply();
	}

	void OnTextChanged(UIWidget widget, int bufferOffset
		, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		Apply();
	}

	void OnDimensionsChanged()
	{
		Apply();
	}

	void Apply()
	{
		// Unity's overloaded equality treats a destroyed component as null, so label callbacks
		// cannot act on a destroyed attacher; _lblLabel is still null when OnValidate runs before
		// Start.
		if (this == null)
			return;
		
		if (_lblLabel == null)
			return;

		// While _startOnce is set, Apply does nothing at all.
		if (_startOnce)
			return;

		if (_labelIconAttacherInfo == null)
			return;

		for (int i=0;i < _labelIconAttacherInfo.Length; i++)
		{
			if (_labelIconAttacherInfo[i]._uiWidget == null)
				continue;

			_labelIconAttacherInfo[i].Apply(_lblLabel);
		}
	}

}

[System.Serializable]
public class LabelIconAttacherInfo
{
	public enum ALIGN
	{
		LEFT = 0,
		RIGHT,
		TOP,
		BOTTOM,
	};

	public UIWidget 			_uiWidget			= null;
	public Vector2 				_padding 			= new Vector2(0f, 0f);

	public ALIGN 				_algin 				= ALIGN.LEFT;

	private Transform 			_trnWidget			= null;

	public void Apply(UILabel label)
	{
		float fW = (float)label.width;
		float fH = (float)label.height;

		// The position is first moved to the label's center by undoing the pivot offset, then to
		// the chosen edge. For example, a Left-pivot label at x 0 with width 200 is centered at
		// 100, so RIGHT lands at 200 and LEFT at 0, before padding is added.
		Vector3 Position = label.transform.localPosition;

		if (label.pivot == UIWidget.Pivot.Left
			|| label.pivot == UIWidget.Pivot.BottomLeft
			|| label.pivot == UIWidget.Pivot.TopLeft)
		{
			Position.x += fW / 2f;
		}
		else if (label.pivot == UIWidget.Pivot.Right
			|| label.pivot == UIWidget.Pivot.BottomRight
			|| label.pivot == UIWidget.Pivot.TopRight)
		{
			Position.x -= fW / 2f;
		}

		if (label.pivot == UIWidget.Pivot.BottomLeft
			|| label.pivot == UIWidget.Pivot.Bottom
			|| label.pivot == UIWidget.Pivot.BottomRight)
		{
			Position.y += fH / 2f;
		}
		else if (label.pivot == UIWidget.Pivot.TopLeft
			|| label.pivot == UIWidget.Pivot.Top
			|| label.pivot == UIWidget.Pivot.TopRight)
		{
			Position.y -= fH / 2f;
		}

		if (_algin == LabelIconAttacherInfo.ALIGN.LEFT)
		{
			Position.x -= fW / 2f;
		}
		else if (_algin == LabelIconAttacherInfo.ALIGN.RIGHT)
		{
			Position.x += fW / 2f;
		}

		if (_algin == LabelIconAttacherInfo.ALIGN.TOP)
		{
			Position.y += fH / 2f;
		}
		else if (_algin == LabelIconAttacherInfo.ALIGN.BOTTOM)
		{
			Position.y -= fH / 2f;
		}

		_trnWidget = _uiWidget.transform;
		_trnWidget.localPosition = new Vector3(Position.x + _padding.x, Position.y + _padding.y, _trnWidget.localPosition.z);
	}

}
