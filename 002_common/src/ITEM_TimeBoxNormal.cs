/*
 * Shows one time-box reward as a list entry. Initiazlie stores the reward record and looks up
 * children once, then fills an item icon and a count label from a REWARD_ITEM_INFO copied from it.
 * The view button appears only when hasViewButton is 1, and it opens the item info popup for the
 * reward's type and id.
 */
using UnityEngine;

public class ITEM_TimeBoxNormal : MonoBehaviour 
{
    struct Comp
    {
        public UILabel _lblName;

        public ITEM_alltype_icon _item;

        public GameObject _goView;
    }

    bool _initialized = false;
    Comp _c;

    TIMEBOX_REWARD _timeBoxReward;

    void InitComponent()
    {
        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "icon/PI_ITEM");
        pi.Initialize();
        _c._item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
        _c._lblName = util.GetComponent<UILabel>(gameObject, "info/name");

        _c._goView = util.Find( gameObject, "btn_view" );

        UIEventListener.Get( _c._goView ).onClick = OnButton_btn_click;
    }

    /// <summary>
    /// The reward is stored before SetInfo reads it, so calling this again rebinds the entry to a
    /// new reward.
    /// </summary>
    public void Initiazlie( TIMEBOX_REWARD timeBoxReward )
    {
        _timeBoxReward = timeBoxReward;

        if(!_initialized)
        {
            InitComponent();
            _initialized = true;
        }

        SetInfo();
    }

    void SetInfo()
    {
        REWARD_ITEM_INFO reward = new REWARD_ITEM_INFO();
        reward.reward_ItemType = _timeBoxReward.reward_ItemType;
        reward.reward_iteminfoID = _timeBoxReward.reward_iteminfoID;
        reward.reward_iteminfo_value = _timeBoxReward.reward_itemValue;

        _c._item.Initialize(reward);
        _c._lblName.text = StringManager.Instance().GetItemCountString(reward, false);

        _c._goView.SetActive( _timeBoxReward.hasViewButton == 1 );
    }

    void OnButton_btn_click(GameObject go)
    {
        util.ShowPopupItemGetInfo( _timeBoxReward.reward_ItemType, _timeBoxReward.reward_iteminfoID, 0, 1 );
    }

}
