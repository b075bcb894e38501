/*
 * Once, on Awake, pushes this object right on screens wider than 16:9, by half the extra width of
 * a layout 720 units high.
 */
using UnityEngine;

public class RightAnchor : MonoBehaviour {

	// Use this for initialization
    void Awake()
    {
        Vector3 vPos = this.gameObject.transform.localPosition;
        float sRate = 16.0f / 9.0f;
        float wRate = (float)Screen.width / (float)Screen.height;
        if (wRate > sRate)
        {
            // At 1920x720 the shift is (1920 * 720 / 720 - 1280) / 2 = 320.
            vPos.x += (Screen.width * 720f / Screen.height - 1280f) / 2;
            this.gameObject.transform.localPosition = vPos;
        }
    }
}
