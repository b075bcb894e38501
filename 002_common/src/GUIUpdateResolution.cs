/*
 * Keeps the UIRoot on the same object at a height derived from the screen's aspect ratio,
 * recomputing it on wake and every frame, edit mode included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIUpdateResolution : MonoBehaviour
{

    private UIRoot _uiRoot;

    void Awake()
    {
        UpdateResolution();
    }

    public void UpdateResolution()
    {
        if (_uiRoot == null)
        {
            _uiRoot = gameObject.GetComponent<UIRoot>();
            if (_uiRoot == null)
            {
                return;
            }
        }

        // Guards the division below against a zero width.
        if (Screen.width == 0)
        {
            return;
        }

        // Scales a 1280-unit reference width to the screen's aspect, so 1080x1920 gives
        // 1280*1920/1080 = 2275 after integer truncation.
        int adjustHeight = 1280 * Screen.height / Screen.width;
        _uiRoot.minimumHeight = adjustHeight;
        _uiRoot.maximumHeight = adjustHeight;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateResolution();
    }
}
