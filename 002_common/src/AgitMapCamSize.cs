/*
 * Keeps a map camera, its child UI camera and a scroll view's clip region sized together, applying
 * the size on enable and again after each inspector edit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AgitMapCamSize : MonoBehaviour
{
    Camera _camMap;
    Camera _camUI;
    UIPanel _panelScrollView;
    /// <summary>
    /// OnValidate can run before OnEnable has looked up the components, so this flag keeps it from
    /// using them too early.
    /// </summary>
    bool _started = false;

    public float _camSize = 1f;

    void OnEnable()
    {
        _camMap = util.GetComponent<Camera>(gameObject, "Camera");
        _camUI = util.GetComponent<Camera>(gameObject, "Camera/CameraUI2");
        _panelScrollView = util.GetComponent<UIPanel>(gameObject, "ScrollView");
        _started = true;
        SetCamSize(_camSize);
    }

    void OnValidate()
    {
        if(_started == false) return;
        SetCamSize(_camSize);
    }

    public void SetCamSize(float size)
    {
        _camSize = size;
        _camMap.orthographicSize = _camSize;
        _camUI.orthographicSize = _camSize;

        if (Application.isPlaying)
        {
            Vector2 r = util.GetUIResolution();
            // The clip region grows with the size, so a 1280x720 resolution at size 2 gives a
            // 2560x1440 clip.
            _panelScrollView.baseClipRegion = new Vector4(0, 0, r.x * _camSize, r.y * _camSize);
            _panelScrollView.gameObject.GetComponent<UIScrollView>().Press(false);
        }
    }
}
