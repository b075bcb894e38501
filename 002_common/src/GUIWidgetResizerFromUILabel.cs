/*
 * Resizes a target widget to fit this label plus padding, re-measuring the label freely each time
 * it refills and capping its width at _maxWidth by switching to height wrapping.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class GUIWidgetResizerFromUILabel : MonoBehaviour
{
	public UIWidget				_target					= null;
	
	public bool					_refresh				= false;
	UILabel						_lbl					= null;
	
	public Vector2				_padding				= new Vector2(20, 20);
	public Vector2				_minRange				= new Vector2(0, 0);
	public int					_maxWidth				= 1000;

	void Awake()
	{
		if (_target == null)
			return;

		_lbl = gameObject.GetComponent<UILabel>();
		_lbl.onPostFill = OnPostFill;
	}

	void SetCallback(bool flag)
	{
		if (flag)
			_lbl.onPostFill = OnPostFill;
		else
		{
			_lbl.onPostFill = null;
			_lbl.onChange = null;
		}
	}

	void OnEnable()
	{
		if (_target == null)
			return;

		Refresh(_target);
	}
	
	void Refresh(UIWidget widget)
	{
		// For example, a label that measures 1200 wide with a 1000 cap is wrapped to 1000 and
		// grows in height, and with padding 20 the target gets width 1040.
		if(_lbl.width > _maxWidth)
		{
			_lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
			_lbl.width = _maxWidth;
			_lbl.ProcessText();
		}

		float width 			= _lbl.width + (int)(_padding.x * 2.0f);
		width					= Mathf.Max(_minRange.x, width);
		
		float height 			= _lbl.height + (int)(_padding.y * 2.0f);
		height					= Mathf.Max(_minRange.y, height);
		
		widget.width 			= (int)width;
		widget.height			= (int)height;
	}

	void OnPostFill(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		// Callbacks are detached while the label is reprocessed, so a fill raised meanwhile cannot
		// re-enter this handler; detaching clears onChange too, and reattaching restores only
		// onPostFill.
		SetCallback(false);
		_lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
		_lbl.ProcessText();
		Refresh(_target);
		SetCallback(true);
	}
}
