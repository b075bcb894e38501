/*
 * Plays the VIP level-up animation from ARG._PrevGrade to ARG._Grade, then closes itself. Number
 * images show the display level: SetNum starts on the previous level, and VIPLevelUpControl calls
 * OnEventLevelChange to switch to the new one. CoPlay plays a card transition when the display
 * level crosses a card tier, or the number animation otherwise. It waits for that animation to end
 * before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_common_popup_vip_level_up : POPUP_Base
{
    public class ARG
    {
        public int _PrevGrade;
        public int _Grade;
    }
    ARG _arg;

    VIPLevelUpControl _control;
    /// <summary>
    /// Number images img_number_00 to img_number_11, indexed by display level.
    /// </summary>
    List<GameObject> _goLevels = new List<GameObject>();

    void InitComponent()
    {
        _control = gameObject.GetComponent<VIPLevelUpControl>();
        _control._OnEventLevelChangeCb = OnEventLevelChange;

        for (int i = 0; i <= 11; i++)
        {
            GameObject go = util.Find(gameObject, string.Format("main/rotation_y/rotation_x/number/img_number_{0:D2}", i));
            _goLevels.Add(go);
        }
        // 레이어 변경
        Transform tBackboard = transform.Find("back_board");
        // When the popup has a back board, it is moved to the ART_CAM_1 layer.
        if (tBackboard  != null)
            tBackboard.gameObject.layer = LayerMask.NameToLayer("ART_CAM_1");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _arg = (ARG)_PopupInfo.arg;
        SetNum(util.GetVipDispLevel(_arg._PrevGrade));

        StopCoroutine("CoPlay");
        StartCoroutine("CoPlay");
    }

    IEnumerator CoPlay()
    {
        _control._Card1.gameObject.SetActive(false);
        _control._Card2.gameObject.SetActive(false);
        _control._Card3.gameObject.SetActive(false);

        int prevLevel = util.GetVipDispLevel(_arg._PrevGrade);
        int level = util.GetVipDispLevel(_arg._Grade);

        // Branches are tested in order and only the first match plays. For example, 4 to 5 runs
        // card 1 to 2, and 3 to 8 also matches here, so only that transition runs. Without a
        // crossing, one card for the new tier is shown with the number animation; 5 to 6 shows
        // card 2.
        if (prevLevel <= 4 && level > 4)
        {
            _control._Card1.gameObject.SetActive(true);
            _control._Card2.gameObject.SetActive(true);
            yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "upgrade_card_01_to_02"));
        }
        else if (prevLevel <= 7 && level > 7)
        {
            _control._Card2.gameObject.SetActive(true);
            _control._Card3.gameObject.SetActive(true);
            yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "upgrade_card_02_to_03"));
        }
        else if (prevLevel <= 9 && level > 9)
        {
            _control._Card3.gameObject.SetActive(true);
            _control._Card4.gameObject.SetActive(true);
            yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "upgrade_card_03_to_04"));
        }
        else
        {
            if (level <= 4)
            {
                _control._Card1.gameObject.SetActive(true);
            }
            else if (level <= 7)
            {
                _control._Card2.gameObject.SetActive(true);
            }
            else if (level <= 9)
            {
                _control._Card3.gameObject.SetActive(true);
            }
            else
            {
                _control._Card4.gameObject.SetActive(true);
            }
            yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "upgrade_number"));
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    // 숫자만 바꾼다
    void SetNum(int num)
    {
        for(int i=0; i<_goLevels.Count; i++)
        {
            // A level outside 0 to 11 leaves every number image hidden.
            if (i == num)
            {
                _goLevels[i].SetActive(true);
            }
            else
            {
                _goLevels[i].SetActive(false);
            }
        }
    }

    void OnEventLevelChange()
    {
        SetNum(util.GetVipDispLevel(_arg._Grade));
    }
}
