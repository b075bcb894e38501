/*
 * Keeps an alert pinned to a target every frame. The target's position goes through its layer's
 * camera into viewport space and back out through the alert's camera, then a vertical offset is
 * added. SetTrace has to run first: it stores the target, finds the arrow children and places the
 * alert at once. SetDeactive waits, then plays the out animation and hides the alert.
 */
using UnityEngine;
using System.Collections;

public class alert_component : MonoBehaviour
{
    GameObject _traceTarget;
    Transform _bottomArrow;
    Transform _TopArrow;
    void Update()
    {
        AutoTrace();
    }

    private void AutoTrace()
    {
        Camera cam = NGUITools.FindCameraForLayer(_traceTarget.layer);
        Camera alertCam = NGUITools.FindCameraForLayer(gameObject.layer);
        Vector3 viewport = cam.WorldToViewportPoint(_traceTarget.transform.position);
        var newPosition = alertCam.ViewportToWorldPoint(viewport);

        // Default offset places the alert 0.1 above the target.
        var factor = 0.1f;

        // Alerts with these names always keep +0.1 and leave the arrows unchanged, whatever the
        // target's screen height.
        if (gameObject.name.Contains("INGAME_ALERT_MOVABLE_TOLLS") || gameObject.name.Contains("INGAME_ALERT_SKILL_TURNCOUNT") || gameObject.name.Contains("INGAME_ALERT_COLOR_MONOPOLY") 
            || gameObject.name.Contains("INGAME_ALERT_COLOR_MONOPOLY_BUFF") || gameObject.name.Contains("INGAME_ALERT_CONCERT_MONOPOLY_BUFF") || gameObject.name.Contains("INGAME_STATUS_ALERT_REWARD") 
            || gameObject.name.Contains("INGAME_ALERT_TODAYBUFF") || gameObject.name.Contains("INGAME_STATUS_ALERT_CITY_MAXLEVEL") || gameObject.name.Contains("INGAME_STATUS_ALERT_CITY_CONQUERED")
            || gameObject.name.Contains("INGAME_ALERT_ITEM_STATUS_RESCUE") || gameObject.name.Contains("INGAME_ALERT_COLORCHAIN_MONOPOLY_BUFF"))
        {
            factor = 0.1f;
        }
        else if (viewport.y > 0.75)
        {
            // A target in the top quarter of the view, where viewport y is above 0.75, puts the
            // alert 0.6 below it and shows the top arrow instead of the bottom one.
            factor = -0.6f;
            if(_bottomArrow)
                _bottomArrow.gameObject.SetActive(false);
            if(_TopArrow)
                _TopArrow.gameObject.SetActive(true);
        }
        else
        {
            factor = 0.1f;
            if (_bottomArrow)
                _bottomArrow.gameObject.SetActive(true);
            if (_TopArrow)
                _TopArrow.gameObject.SetActive(false);
        }

        // Character name alerts use smaller offsets: +0.1 becomes -0.05, and -0.6 becomes -0.45.
        if(gameObject.name.Contains("INGAME_ALERT_CHARACTER_NAME"))
        {
            if(factor > 0)
            {
                factor = -0.05f;
            }
            else
            {
                factor = -0.45f;
            }
        }

        newPosition.y += factor;
        // z is forced to 0 so every alert sits on the same plane.
        newPosition.z = 0;
        gameObject.transform.position = newPosition;
    }

	public void SetTrace(GameObject go)
    {
        _traceTarget = go;
		_bottomArrow = util.FindChildRecursive(this.transform, "Img_frame_end_bottom");
		_TopArrow = util.FindChildRecursive(this.transform, "Img_frame_end_top");
		AutoTrace();
    }

    #region OFF ANIMATION
    IEnumerator Off()
    {
        // 알림창 연출
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(),"ingame_alert_out"));

        gameObject.SetActive(false);
    }
    #endregion

	//끈다. 근데 중복될 수도 있으니까..
	public IEnumerator SetDeactive(float second)
	{
		yield return new WaitForSeconds(second);
		// Off runs only if the alert is still active, so an alert that was already closed is not
		// animated again.
		if (gameObject.activeSelf)
		{
			StartCoroutine(Off());
		}
	}

}
