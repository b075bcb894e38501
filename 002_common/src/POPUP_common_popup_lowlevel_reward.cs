/*
 * Shows the beginner charge reward amounts from DataManager and closes on OK. The back button and
 * back board also act as OK.
 */
using UnityEngine;

public class POPUP_common_popup_lowlevel_reward : POPUP_Base
{
    private UILabel _lblRewardJoy;
    private UILabel _lblRewardBonus;

    private void InitComponent()
    {
        _lblRewardJoy = util.GetComponent<UILabel>(gameObject, "Anchor/reward/item_1/label/Label");
        _lblRewardBonus = util.GetComponent<UILabel>(gameObject, "Anchor/reward/item_2/label/Label");

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok", false)).onClick = OnButton_btn_ok;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
        _cbClickBackBoard = OnButton_btn_ok;
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        var beginChargeInfo = DataManager.instance._beginnerChargeInfo;

        var valueNum = beginChargeInfo.chargeItemValue;
        // Joy is shown in the short money form; the bonus is shown below as a grouped number in
        // the resource culture.
        _lblRewardJoy.text = StringManager.Instance().GetSimpleStringFromMoney(valueNum, false);

        var bonusNum = beginChargeInfo.chargeItemValue_bonus;
        _lblRewardBonus.text = bonusNum.ToString("N0", ResourceManager.GetCultureInfo());
    }
    
    private void OnButton_btn_ok(GameObject go)
    {
        // The record is cleared on the server and reset locally only when the beginner reward flag
        // is already false. The flag ends false either way.
        if (!GameGlobal.Instance()._beginnerReward)
        {
            NetworkProcess.Instance().Send_CG_CLEAR_LAST_GAME_RECORD();
            GameGlobal.Instance().gameRecordInfo.lastType = (int)Define.GAME_END_TYPE.GET_NORMAL;
        }

        GameGlobal.Instance()._beginnerReward = false;
        // Closes using a new PopupInfo of type LOWLEVEL_REWARD rather than the popup's own info.
        PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LOWLEVEL_REWARD }, gameObject);
    }
}
