/*
 * Scales this object uniformly by how much wider the screen is than 16:9. It also runs in edit
 * mode, both on Awake and whenever _Refresh is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenRateScaleController : MonoBehaviour
{
    public bool _Refresh;
    public float defaultScale;

	void Awake ()
	{
        RefreshScale();
	}

    void Update()
    {
        if (_Refresh)
        {
            RefreshScale();
            // Cleared after one refresh, so the flag works as a one-shot button.
            _Refresh = false;
        }
    }

    void RefreshScale()
    {
        float wRate = (float)Screen.width / Screen.height;
        float sRate = 16.0f / 9.0f;
        if (defaultScale > 0)
        {
            // With a positive defaultScale the result is defaultScale times the ratio; for
            // example, 2.0 on a 2:1 screen gives 2 * (2 / 1.7778) = 2.25.
            if (wRate > sRate)
            {
                float newRate = wRate / sRate;
                this.transform.localScale = new Vector3(defaultScale * newRate, defaultScale * newRate, defaultScale * newRate);
            }
            else this.transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);
        }
        else 
        {
            // Without a positive defaultScale, screens at 16:9 or narrower keep their current
            // scale.
            if (wRate > sRate)
            {
                float newRate = wRate / sRate;
                this.transform.localScale = new Vector3(newRate, newRate, newRate);
            }
        }
    }
}
