/*
 * On awake, fills three reward slots with the item counts and textures of the continuous-lose
 * reward that matches the streak count in GameGlobal. It then wires the reward button, the back
 * button and the backdrop click to one close handler. Closing resets that streak count to zero and
 * requests the mail list from the server before the popup closes.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_continuos_lose : POPUP_Base
{
    protected override void Awake()
    {
        base.Awake();

        if (0 < GameGlobal.Instance().continuosLoseCountForReward)
        {
            CONTINUOUS_LOSE_REWARD reward = DataManager.instance.GetContinuousLoseReward(GameGlobal.Instance().continuosLoseCountForReward);
            if (reward != null)
            {
                // The loop reads rewardInfo entries 0 to 2, one for each of the item1..item3
                // nodes, so the reward data needs at least three entries.
                for (int i = 0; i < 3; i++)
                {
                    util.GetComponent<UILabel>(
                        gameObject, string.Format("item/item{0}/text/Label", i + 1), false).text =
                        StringManager.Instance().GetItemCountString(reward.rewardInfo[i], true);

                    string textrueName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)reward.rewardInfo[i].reward_ItemType,
                        reward.rewardInfo[i].reward_iteminfoID);

                    UtilForNGUI.SetTexture2(util.GetComponent<UITexture>(gameObject, string.Format("item/item{0}/item_01", i + 1)), textrueName);
                }
            }
        }

        UIEventListener.Get(util.Find(gameObject, "btn_reward")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _cbClickBackBoard = OnButton_btn_close;
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        GameGlobal.Instance().continuosLoseCountForReward = 0;
        NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
