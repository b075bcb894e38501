/*
 * Shows a block-selection popup with an optional description and a one-second countdown, then
 * calls the caller's close action when the count runs out. Show caches the timer objects on first
 * use and restarts CheckTime each time.
 */
using System.Collections;
using UnityEngine;

public class popup_select_block : popup_base
{
    private GameObject _goTimeCount;
    private UILabel _ui_time_label;
    private System.Action _closeAction = null;

    public popup_select_block()
    {

    }

    public void Show(int limitTime, System.Action closeAction = null, string descStr = null)
    {
        _limitTime = limitTime;
        _closeAction = closeAction;

        // The timer objects are found once and cached; CheckTime uses both without checks, so a
        // time_count child with a time_num child must exist.
        if (_goTimeCount == null)
        {
            Transform timeCountObj = util.FindChildRecursive(base.gameObject.transform, "time_count");
            if (timeCountObj)
            {
                _goTimeCount = timeCountObj.gameObject;
                GameObject timeNumObj = util.FindChildRecursive(timeCountObj, "time_num").gameObject;
                _ui_time_label = timeNumObj.GetComponent<UILabel>();
            }
        }

        if (descStr != null)
        {
            util.GetComponent<MojitoLocalize>(gameObject, "text").SetText(StringManager.Instance().GetString(descStr));
            // A description makes the background taller (0.7 against 0.5 without one).
            util.Find(gameObject, "sub/back").transform.localScale = new Vector3(1.0f, 0.7f, 0.0f);
        }
        else
        {
            util.Find(gameObject, "sub/back").transform.localScale = new Vector3(0.76f, 0.5f, 0.0f);
        }
        
        base.Show();

        _main.ActiveBaseUI(true);

        StopCoroutine("CheckTime");
        StartCoroutine(CheckTime());
    }

    private IEnumerator CheckTime()
    {
        _goTimeCount.SetActive(true);
        int limit_time = _limitTime;
        while (true)
        {
            // The label counts down to 0 inclusive: a limit of 3 shows 3, 2, 1, 0 over three
            // one-second waits, then the callback runs.
            _ui_time_label.text = limit_time.ToString();
            limit_time--;
            if (limit_time < 0) break;
            yield return new WaitForSeconds(1);
        }
        
        if(_closeAction != null)
        {
            _closeAction();
        }
    }
}
