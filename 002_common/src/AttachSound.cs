/*
 * On every enable, starts one coroutine per entry that has a _soundClip. Each coroutine waits its
 * own _delayTime and then plays "Sound/" plus the clip name as a non-BGM sound.
 */
using System.Collections;
using UnityEngine;

public class AttachSound : MonoBehaviour
{
    public AttachSoundData[] _soundDatas;

    public IEnumerator PlaySound(AttachSoundData soundData)
    {
        yield return new WaitForSeconds(soundData._delayTime);
        SoundInfo info = new SoundInfo
        {
            soundName = string.Format("Sound/{0}", soundData._soundClip.name),
            isBGM = false
        };
        SoundManager.instance.Play(info);
        yield break;
    }

    private void OnEnable()
    {
        // _soundDatas must be non-null here.
        for (int i = 0, length = this._soundDatas.Length; i < length; i++)
        {
            if (this._soundDatas[i]._soundClip != null)
            {
                base.StartCoroutine(this.PlaySound(this._soundDatas[i]));
            }
        }
    }
}
