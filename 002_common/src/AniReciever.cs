using UnityEngine;

  
    /// <summary>
    /// 마우스 슈트 획득시 호출되는 토스트 팝업 닫기
    /// 애니메이션에 이벤트를 두고 닫기로 추가
    /// </summary>
public class AniReciever : MonoBehaviour
{
    /// <summary>
    /// Called by name from an animation event, so renaming it stops the toast from hiding.
    /// </summary>
    public void OnFinishToast()
    {
        this.gameObject.SetActive(false);
    }
}
