/*
 * Sizes this object's UIWidget to the widget bounds of a target object plus padding on each side,
 * clamped from below, on enable or whenever Refresh is called.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class GUIWidgetResizer : MonoBehaviour
{
	public GameObject			_goTarget				= null;
	UIWidget					_widget					= null;

	public bool					_refresh				= false;
	
	public Vector2				_padding				= new Vector2(20, 20);
	public Vector2				_minRange				= new Vector2(0, 0);

	void Awake()
	{
		if (_goTarget == null)
			return;
	}

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (_goTarget == null)
			return;

		_widget = util.GetComponent<UIWidget>(gameObject);

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(_goTarget.transform);

		// Doubled padding and the final size are both truncated to int. Bounds of 100x30 with
		// padding 20 give 140x70, and a minimum width of 160 raises the width to 160.
		float width 			= b.size.x + (int)(_padding.x * 2);
		width					= Mathf.Max(_minRange.x, width);
		
		float height 			= b.size.y + (int)(_padding.y * 2);
		height					= Mathf.Max(_minRange.y, height);
		
		_widget.width 			= (int)width;
		_widget.height			= (int)height;
	}
}
