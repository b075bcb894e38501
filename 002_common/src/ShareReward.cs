/*
 * Shows the reward for one SNS share type and hides it while that type is still in its waiting
 * period. Awake finds the background and picks the diamond or gold reward group, whichever is
 * active. Start looks up the reward data, hides the whole object when there is none, hides the
 * reward while the server's limit time has not passed, and writes the amount. SetOnOff, also
 * called by ShareController after sharing, toggles the background and whichever parts were found.
 */
using UnityEngine;

public class ShareReward : MonoBehaviour
{
    private UISprite _uiSpriteBG;
    private UITexture _uiTexture;
    private UILabel _uiLabel;

    public SNS_REWARD_TYPE sns_type = SNS_REWARD_TYPE.SNS_REWARD_TYPE_END;

    void Awake()
    {
        // SetOnOff uses the background without a null check, so a child named bg must exist.
        _uiSpriteBG = transform.Find("bg").GetComponent<UISprite>();

        GameObject _goJewel = util.Find(gameObject, "reward_dia", false);
         
        // The diamond group wins if it is active. If neither group is active, the label and
        // texture stay null and SetOnOff toggles only the background.
        if (_goJewel != null && _goJewel.activeSelf == true)
        {
            _uiLabel = util.Find(gameObject, "reward_dia/Label",false).GetComponent<UILabel>();
           _uiTexture = _goJewel.transform.Find("ico").GetComponent<UITexture>();
        }
        else
        {
            GameObject _goGold = util.Find(gameObject, "reward_gp", false);

            if (_goGold != null && _goGold.activeSelf == true)
            {
                _uiLabel = util.Find(gameObject, "reward_gp/Label", false).GetComponent<UILabel>();
                _uiTexture = _goGold.transform.Find("ico").GetComponent<UITexture>();
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        SNS_REWARD_INFO _srInfo = DataManager.instance.GetSnsRewardInfo(sns_type);
        if (_srInfo == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        // A limit time of 0 means no waiting period. Types not listed below also keep 0.
        long dtDate = 0;
        if (sns_type == SNS_REWARD_TYPE.SNS_REWARD_SKILL)
            dtDate = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_skill; 
        else if(sns_type == SNS_REWARD_TYPE.SNS_REWARD_BATTLE_RESULT)
            dtDate = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_result;
        else if(sns_type == SNS_REWARD_TYPE.SNS_REWARD_RANK)
            dtDate = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_rank;
        else if (sns_type == SNS_REWARD_TYPE.SNS_REWARD_CHARACTER)
            dtDate = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_character;
        else if (sns_type == SNS_REWARD_TYPE.SNS_REWARD_GOODS)
            dtDate = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_goods;
        
        if (dtDate == 0)
        {
        }
        else
        {
            if (TimeManager.GetCurrntUTCTime() < dtDate)
            {
                SetOnOff(false);
            }
        }

        // For example, a reward value of 50 shows as "+50".
        if (_uiLabel != null)
            _uiLabel.text = string.Format("+{0}", _srInfo.rewardItemInfo.reward_iteminfo_value);

    }

    public void SetOnOff(bool on)
    {
        NGUITools.SetActive(_uiSpriteBG.gameObject, on);
        if (_uiTexture != null)
            NGUITools.SetActive(_uiTexture.gameObject, on);
        if (_uiLabel != null)
            NGUITools.SetActive(_uiLabel.gameObject, on);
    }
}
