/*
 * Guide popup that shows one of two alert panels, chosen by type. It closes when its background is
 * clicked or after 7 seconds, and _isOpen tracks whether it is showing.
 */
using System.Collections;
using UnityEngine;

public class popup_guide_color : popup_base
{
    private GameObject _goBtnClose;
    public bool _isOpen = false;
    private Animation _animation;

    /// <summary>
    /// Type 1 shows alert_01 and type 2 shows alert_02; any other value leaves both panels as they
    /// were.
    /// </summary>
    public void Show(int type)
    {
        gameObject.SetActive(true);

        _animation = util.GetComponent<Animation>(gameObject);
        _goBtnClose = util.Find(gameObject, "back/img_bg");

        if (_animation != null && _animation.GetClip("common_popup_in") != null)
        {
            _animation.Play("common_popup_in");
        }

        _isOpen = true;

        if (type == 1)
        {
            util.Find(gameObject, "alert_01").SetActive(true);
            util.Find(gameObject, "alert_02").SetActive(false);
        }
        else if (type == 2)
        {
            util.Find(gameObject, "alert_01").SetActive(false);
            util.Find(gameObject, "alert_02").SetActive(true);
        }

        // Assignment replaces any earlier handler, so repeated Shows do not stack click handlers.
        UIEventListener.Get(_goBtnClose).onClick = Close;

        // Deactivation in Co_Close stops this timer, so closing by click does not trigger a second
        // close 7 seconds later.
        StartCoroutine("Co_WaitClose");
    }

    private IEnumerator Co_WaitClose()
    {
        yield return new WaitForSeconds(7f);
        Close(null);
    }

    public void Close(GameObject go = null)
    {
        StartCoroutine("Co_Close");
    }

    private IEnumerator Co_Close()
    {
        // Both branches end the same way; the first waits for the outro clip before hiding.
        if (_animation != null && _animation.GetClip("common_popup_out") != null)
        {
            yield return util.WaitAnimation(_animation, "common_popup_out", null);
            _isOpen = false;
            gameObject.SetActive(false);
        }
        else
        {
            _isOpen = false;
            gameObject.SetActive(false);
        }
    }
}
