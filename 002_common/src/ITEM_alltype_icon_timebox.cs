/*
 * Shows a time box as its inner icon texture plus a frame texture. The same frame path is loaded
 * into both the outer and the nested frame texture, and the three textures are looked up only on
 * the first Initialize.
 */
using UnityEngine;

public class ITEM_alltype_icon_timebox : MonoBehaviour
{
	public struct Comp
	{
		public UITexture _texIco;

		public UITexture _spFrame;

		public UITexture _spFrame2;
	}

	private bool _initialized;

	private Comp _c;

	private void InitComponent()
	{
		_c._texIco = util.GetComponent<UITexture>(base.gameObject, "icon");
		_c._spFrame = util.GetComponent<UITexture>(base.gameObject, "circle_close/circle3_p");
		_c._spFrame2 = util.GetComponent<UITexture>(base.gameObject, "circle_close/circle3_p/circle3");
	}

	public void Initialize(TimeBox timeBox, bool isClosed = true)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		UtilForNGUI.SetTexture2(_c._texIco, timeBox._innerIcoPath);
		UtilForNGUI.SetTexture2(_c._spFrame, timeBox._framePath);
		UtilForNGUI.SetTexture2(_c._spFrame2, timeBox._framePath);
	}
}
