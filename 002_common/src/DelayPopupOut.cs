/*
 * Each time the object is enabled, it waits _seconds and invokes the registered action. It then
 * waits for the "common_popup_out" animation through util.WaitAnimation and finally deactivates
 * itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayPopupOut : MonoBehaviour
{
    public float _seconds = 1;
    Animation _animation;

    Action _action;

    IEnumerator WaitAndActive()
    {
        yield return new WaitForSeconds(_seconds);

        if(_action != null)
        {
            _action();
        }

        yield return StartCoroutine(util.WaitAnimation(_animation, "common_popup_out"));

        gameObject.SetActive(false);
    }

    void Awake()
    {
        this._animation = base.GetComponent<Animation>();
    }

    void OnEnable()
    {
        StartCoroutine(this.WaitAndActive());
    }

    public void SetAction(Action action)
    {
        // Removing before adding keeps one delegate from being registered twice when SetAction is
        // called repeatedly with it.
        this._action -= action;
        this._action += action;
    }
}
