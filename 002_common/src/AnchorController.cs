/*
 * Shifts a transform's local x toward zero by a margin, whenever SetAnchor is called or _isUse is
 * ticked. In play mode the margin comes from DataManager's notch table when that table has
 * entries. With an empty table, _margin is applied only on screens wider than 16:9. Outside play
 * mode, _margin is applied only at exactly 2436 by 1125. The shift is relative to the current
 * position, so every call moves the transform again.
 */
using GodLib;
using UnityEngine;

[RequireComponent(typeof(UIAnchor))]
public class AnchorController : MonoBehaviour
{
    public float _margin;

    public bool _isUse;

    public int _type;

    private void Update()
    {
        if (this._isUse)
        {
            // Cleared before SetAnchor runs so the shift happens once per trigger; SetAnchor adds
            // to the current x, so leaving the flag set would move the transform further every
            // frame.
            this._isUse = false;
            this.SetAnchor(base.transform);
        }
    }

    public void SetAnchor(Transform transform)
    {
        if (Application.isPlaying)
        {
            if (DataManager.instance._notchMarginList.Count == 0)
            {
                float screenRate = (float)Screen.width / (float)Screen.height;
                float targetRate = 1920f / 1080f;
                // 16:9 is about 1.778. For example, 2560 by 1080 gives 2.370 and is shifted, while
                // 1920 by 1080 is equal and left alone.
                if (screenRate > targetRate)
                {
                    Vector3 localPosition = transform.localPosition;
                    float posX = transform.localPosition.x;
                    float margin = this._margin;
                    // For example, with a margin of 40, x 500 becomes 460 and x -500 becomes -460;
                    // x exactly 0 takes the else branch and becomes 40.
                    if (posX > 0f)
                    {
                        posX -= margin;
                        localPosition.x = posX;
                        transform.localPosition = localPosition;
                    }
                    else
                    {
                        posX += margin;
                        localPosition.x = posX;
                        transform.localPosition = localPosition;
                    }
                }
            }
            else
            {
                NOTCH_MARGIN notchMargin = DataManager.instance.GetNotchMargin(Screen.width, Screen.height);
                // A null result means no shift at all, with no fallback to _margin.
                if (notchMargin != null)
                {
                    Vector3 localPosition2 = transform.localPosition;
                    float posX = transform.localPosition.x;
                    float margin = 0f;
                    // A _type of 0 uses margin_type1; any other value uses margin_type2.
                    if (this._type == 0)
                    {
                        margin = notchMargin.margin_type1;
                    }
                    else
                    {
                        margin = notchMargin.margin_type2;
                    }
                    if (posX > 0f)
                    {
                        posX -= margin;
                        localPosition2.x = posX;
                        transform.localPosition = localPosition2;
                    }
                    else
                    {
                        posX += margin;
                        localPosition2.x = posX;
                        transform.localPosition = localPosition2;
                    }
                }
            }
        }
        else if (Screen.width == 2436 && Screen.height == 1125 && this._margin > 0f)
        {
            Vector3 localPosition3 = transform.localPosition;
            float posX = transform.localPosition.x;
            if (posX > 0f)
            {
                posX -= this._margin;
                localPosition3.x = posX;
                transform.localPosition = localPosition3;
            }
            else
            {
                posX += this._margin;
                localPosition3.x = posX;
                transform.localPosition = localPosition3;
            }
        }
    }
}
