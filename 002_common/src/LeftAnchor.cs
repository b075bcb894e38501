/*
 * On Awake, moves the object left by half the extra width that a screen wider than 16:9 has at a
 * height of 720 units.
 */
using UnityEngine;

public class LeftAnchor : MonoBehaviour
{
	void Awake ()
    {
        Vector3 pos = gameObject.transform.localPosition;

        float target_rate = 1280.0f / 720.0f;
        
        var rate = (float)Screen.width / Screen.height;
        if(rate > target_rate)
        {
            // For example, at 1920 by 720: 1920 * 720 / 720 - 1280 = 640, so x moves left by 320.
            pos.x -= (Screen.width * 720.0f / Screen.height - 1280.0f) * 0.5f;
            gameObject.transform.localPosition = pos;
        }

	}
}
