/*
 * Shows a time box's inner icon and both frame layers as textures taken from the TimeBox paths.
 * Child lookups happen only on the first Initialize.
 */
using UnityEngine;

public class ITEM_TimeBoxIcon : MonoBehaviour
{
    public struct Comp 
    {
        public UITexture _texIco;
        public UITexture _spFrame;
        public UITexture _spFrame2;
    }

    bool _initialized = false;
    Comp _c;

    void InitComponent()
    {
        _c._texIco = util.GetComponent<UITexture>(gameObject, "icon");
        _c._spFrame = util.GetComponent<UITexture>(gameObject, "circle_close/circle3_p", false);
        _c._spFrame2 = util.GetComponent<UITexture>(gameObject, "circle_close/circle3_p/circle3", false);
    }

    public void Initialize(TimeBox timeBox, bool isClosed = true)
    {
        if(!_initialized) {
            InitComponent();
            _initialized = true;
        }

        UtilForNGUI.SetTexture2(_c._texIco, timeBox._innerIcoPath);
        UtilForNGUI.SetTexture2(_c._spFrame, timeBox._framePath);
        UtilForNGUI.SetTexture2(_c._spFrame2, timeBox._framePath);
    }
}
