/*
 * Shows one flip-clock digit built from four sprites: the outgoing top and bottom halves show the
 * old number, the incoming halves show the new one, and a change animation flips between them.
 * Reset snaps to a number, Set animates to one, and SetTextureOnly swaps sprites without animating
 * so that StopSpin can end a spin on the new value. Initialize must run before any other call.
 */
using UnityEngine;

public class ITEM_TimeBoxEquipSlotTimerNum : MonoBehaviour
{
    const string _aniNumberChange = "timebax_flip_time_number_change";
    const string _aniNumberSpin = "timebax_flip_time_speed_spin";

    UISprite _from1;
    UISprite _from2;
    UISprite _to1;
    UISprite _to2;
    Animation _ani;
    /// <summary>
    /// The digit currently shown. It is the source of the next flip and the target when a spin
    /// stops.
    /// </summary>
    int _curNum;

    public void Initialize()
    {
        _from1 = util.GetComponent<UISprite>(gameObject, "out_flip_top/top_num");
        _from2 = util.GetComponent<UISprite>(gameObject, "out_flip_bottom/bottom_num");
        _to1 = util.GetComponent<UISprite>(gameObject, "in_flip_top/top_num");
        _to2 = util.GetComponent<UISprite>(gameObject, "in_flip_bottom/bottom_num");
        _ani = util.GetComponent<Animation>(gameObject);
    }

    /// <summary>
    /// Order 1 names the top-half sprite and order 2 the bottom-half sprite, as the assignments
    /// below use them.
    /// </summary>
    string GetSpriteName(int num, int order)
    {
        return string.Format("number_flip_{0}_{1}", num, order);
    }

    public void Reset(int num)
    {

        _ani.Stop();

        _from1.spriteName = GetSpriteName(num, 1);
        _from2.spriteName = GetSpriteName(num, 2);
        _to1.spriteName = GetSpriteName(num, 1);
        _to2.spriteName = GetSpriteName(num, 2);
        _curNum = num;
        _ani.Play(_aniNumberChange);
        // Moving the change animation to its end shows the final pose at once instead of flipping.
        _ani[_aniNumberChange].time = _ani[_aniNumberChange].length;
    }

    public void Set(int targetNum)
    {
        _ani.Stop();

        string src = GetSpriteName(targetNum, 1);
        _from1.spriteName = GetSpriteName(_curNum, 1);
        _from2.spriteName = GetSpriteName(_curNum, 2);
        _to1.spriteName = src;
        _to2.spriteName = GetSpriteName(targetNum, 2);
        _curNum = targetNum;

        _ani.Play(_aniNumberChange);

        if(_to1.spriteName.Equals(src)) {
            _ani[_aniNumberChange].time = _ani[_aniNumberChange].length;
        }
    }

    public void SetTextureOnly(int targetNum)
    {
        _from1.spriteName = GetSpriteName(targetNum, 1);
        _from2.spriteName = GetSpriteName(targetNum, 2);
        _to1.spriteName = GetSpriteName(targetNum, 1);
        _to2.spriteName = GetSpriteName(targetNum, 2);
        _curNum = targetNum;
    }

    public void StartSpin()
    {
        _ani.Stop();

        // 액티브 false일때는 플레이하지 않는다.
        if(!gameObject.activeInHierarchy) {
            return;
        }

        _ani.Play(_aniNumberSpin);
    }

    public void StopSpin()
    {
        // Lands on the stored digit, which SetTextureOnly may have changed during the spin.
        Reset(_curNum);
    }


}
