/*
 * Cycles the Animation component on _char through the listed clips, handing each clip name to
 * util.WaitAnimation. In auto mode, one coroutine loops through the list forever. Otherwise the
 * first clip plays once, and each Space press advances the shared index and plays the next clip.
 */
using UnityEngine;
using System.Collections;

public class CharacterAniTest : MonoBehaviour
{
    public GameObject _char;
    public AnimationClip[] _animationList;
    int _curAnimIdx = 0;
    public bool isAutoPlay = true;

    void Awake()
    {
        // Nothing starts unless a character is assigned and at least one clip is listed.
        if (_char && 0 < _animationList.Length)
        {
            if (isAutoPlay)
            {
                StartCoroutine("PlayAni");
            }
            else
            {
                _curAnimIdx = 0;
                StartCoroutine("PlayAniNext");
            }
        }
    }

    /// <summary>
    /// The index wraps, so with three clips the order is 0, 1, 2, 0, 1, … for as long as the
    /// component runs.
    /// </summary>
    IEnumerator PlayAni()
    {
        var charAnim = _char.GetComponent<Animation>();
        this._curAnimIdx = 0;

        while (true)
        {
            var curClip = this._animationList[this._curAnimIdx];
            yield return StartCoroutine(util.WaitAnimation(charAnim, curClip.name));

            this._curAnimIdx++;

            // Once the index reaches Length it returns to 0 rather than running past the array.
            if (this._animationList.Length <= this._curAnimIdx)
            {
                this._curAnimIdx = 0;
            }
        }
    }

    /// <summary>
    /// Plays only the clip at the current index, once. Update moves the index before restarting
    /// this coroutine.
    /// </summary>
    IEnumerator PlayAniNext()
    {
        var charAnim = _char.GetComponent<Animation>();

        var curClip = this._animationList[this._curAnimIdx];
        yield return StartCoroutine(util.WaitAnimation(charAnim, curClip.name));
    }

    /// <summary>
    /// Space input is read only in manual mode; auto mode ignores it.
    /// </summary>
    void Update()
    {
        if (!isAutoPlay)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                this._curAnimIdx++;

                if (this._animationList.Length <= this._curAnimIdx)
                {
                    this._curAnimIdx = 0;
                }

                StartCoroutine("PlayAniNext");
            }
        }
    }
}
