/*
 * Sets its own GameObject active or inactive, as chosen by type, once seconds have passed after
 * Awake.
 */
using UnityEngine;
using System.Collections;
public class FinallyActive : MonoBehaviour {

    public enum TYPE
    {
        On,
        Off
    };

    public TYPE type = TYPE.On;
    public float seconds = 1.0f;

    IEnumerator WaitAndActive()
    {
        yield return new WaitForSeconds(seconds);

        switch(this.type)
        {
            case TYPE.On:
                this.gameObject.SetActive(true);
                break;

            case TYPE.Off:
                this.gameObject.SetActive(false);
                break;
        }
    }

    //딜레이를 주고 꺼지거나 켜져할 경우 사용!! <<-- 전제조건은 최종적으로 한 객체! ! 
    public void Awake()
    {
        // Started in Awake rather than on each enable, so the delay runs only when the instance
        // first wakes.
        StartCoroutine(WaitAndActive());
    }

}
