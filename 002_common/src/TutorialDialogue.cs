using UnityEngine;

public class TutorialDialogue : MonoBehaviour
{
    // 완료 호출 되는 타입
    public enum FINISH_TYPE
    {
        DIALOGUE_IN,
    }


    /// <summary>
    /// 튜토리얼 완료 때 사라짐 명령(touch 스크립트에서 명령)
    /// </summary>
    public void OnFinishAni(FINISH_TYPE finishAniType)
    {
        if (finishAniType == FINISH_TYPE.DIALOGUE_IN)
        {
            GetComponent<Animation>().Play("tutorial_dialogue_touch");
        }
    }


} // end class
