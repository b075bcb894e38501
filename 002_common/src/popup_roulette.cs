/*
 * Shows a roulette wheel whose slots are filled with percentage bonuses from the map's ability
 * list. The wheel spins through an intro animation and halts on one of three stop animations
 * before the popup cancels itself. Show seeds the wheel from a random start, then DirectionSelect
 * refills it from the chosen index once the open animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class popup_roulette : popup_base
{
    private int _selectIdx = 0;
    
    public popup_roulette()
    {
    }

    public void Show(int selectIdx)
    {
        _selectIdx = selectIdx;

        // Random.Range with ints excludes the upper bound, so the start lies between 1 and the
        // child count minus one.
        SetWheelDataInfo(Random.Range(1, util.Find(gameObject, "wheel_board/wheel/Sprite1").transform.childCount));
        base.Show();
        StartCoroutine(DirectionSelect());
    }

    public IEnumerator DirectionSelect()
    {
        var anim = gameObject.GetComponent<Animation>();
        yield return StartCoroutine(util.WaitAnimation(anim, "common_popup_in", null));

        anim.Play("ingame_popup_roulette_in");
        SetWheelDataInfo(_selectIdx);

        yield return new WaitForSeconds(2);

        // 1~3
        yield return StartCoroutine(util.WaitAnimation(anim, string.Format("ingame_popup_roulette_stop_{0}", Random.Range(1, 4)), null));
        Cancel();
    }

    private void SetWheelDataInfo(int selectIdx)
    {
        GameObject wheel = null;
        // Even indices use the Sprite1 wheel and odd ones Sprite2; the other wheel is hidden.
        if (selectIdx % 2 == 0)
        {
            wheel = util.Find(gameObject, "wheel_board/wheel/Sprite1");
            util.Find(gameObject, "wheel_board/wheel/Sprite2").SetActive(false);
        }
        else
        {
            wheel = util.Find(gameObject, "wheel_board/wheel/Sprite2");
            util.Find(gameObject, "wheel_board/wheel/Sprite1").SetActive(false);
        }

        wheel.SetActive(true);

        List<MAP_ABILITY_INFO> abilityList = DataManager.instance.GetMapAbilityInfoList(_main.MapLogicInfo.mapAbilityID);
        int maxCount = wheel.transform.childCount;

        for (int count = 0; count < maxCount; count++)
        {
            GameObject slotObj = util.Find(wheel, string.Format("{0:D2}_p/{1:D2}", count + 1, count + 1));
            // Example with 8 slots and start 7: the slots read entries 7, 8, 1, 2 and so on.
            slotObj.GetComponent<UILabel>().text = string.Format("+{0}%", abilityList[selectIdx].scriptList[0].args[1]); 

            ++selectIdx;
            // Wraps only once selectIdx goes past maxCount, so abilityList needs at least maxCount + 1
            // entries.
            if (maxCount < selectIdx) selectIdx -= maxCount;
        }
    }
}
