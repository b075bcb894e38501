/*
 * Cycles through the Animation's opening clips, advancing when one ends or when the button is
 * clicked. TouchToNextImg plays the clip at the current index, then starts NextPage, which waits
 * for playback to end, and WaitNextBtn, which hides the button for three seconds. After the last
 * clip ends, a PlayerPrefs flag is set and playback wraps to the first clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpdateTipPage : MonoBehaviour
{
    public UILabel _uiLabel;
    public Animation _Animation;
    public UIButton _uiButton;
    List<string> _strKey = new List<string>();
    int _index = 0;
    int _maxAnimationCount = 0;

    void Awake()
    {
        NGUITools.SetActive(_uiButton.gameObject, false);

        if (null != _uiLabel)
        {
            NGUITools.SetActive(_uiLabel.gameObject, true);
        }

        _strKey.Clear();
        _maxAnimationCount = _Animation.GetClipCount();

        for (int i = 0; i < _maxAnimationCount; i++)
        {
            _strKey.Add(StringManager.Instance().GetString(string.Format("opening{0}", i + 1)));
        }

        _index = 0;
        TouchToNextImg();
    }

    IEnumerator NextPage()
    {
        while (_Animation.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        // With three clips, _index is 3 after the third clip ends, so the flag is set and
        // TouchToNextImg wraps back to the first clip.
        if (_maxAnimationCount <= _index)
        {
            PlayerPrefs.SetInt("UPDATE_OPNING_FINISH", 1);
        }

        TouchToNextImg();
    }

    void TouchToNextImg()
    {
        if (_maxAnimationCount <= _index)
        {
            _index = 0;
        }

        _Animation.clip = _Animation.GetClip(string.Format("common_update_opening_{0}", (_index + 1)));
        _Animation.Play();

        ++_index;
        StartCoroutine("NextPage");
        StartCoroutine("WaitNextBtn");
    }

    IEnumerator WaitNextBtn()
    {
        NGUITools.SetActive(_uiButton.gameObject, false);
        yield return new WaitForSeconds(3.0f);
        NGUITools.SetActive(_uiButton.gameObject, true);
    }

    public void BtnClick()
    {
        // Stopped first so the pending wait cannot advance a second time for the clip being
        // skipped.
        StopCoroutine("NextPage");
        TouchToNextImg();
    }

    public void Reset()
    {
        StopCoroutine("NextPage");
        _index = 0;
        TouchToNextImg();
    }
}
