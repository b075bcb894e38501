/*
 * Shows one extra-reward slot of the guide missions and lets the player claim it. Initialize
 * builds a reward from the table entry whose seq matches, marks the slot complete if the user
 * already holds a record for that seq, and enables the slot's click only when it is unclaimed and
 * claimable. A click sends the claim request, and ShowStampDirection replays the complete stamp.
 */
using UnityEngine;

// 가이드 미션용 Item
public class ITEM_popup_guide_mission_extra_reward : MonoBehaviour
{
    public class Comp
    {
        public ITEM_alltype_icon _alltype;
        public GameObject _goComplete;
        public UILabel _lblCount;
        public UILabel _lblMissionProgressCount;

        public GameObject _goRewardEffect;
    }

    private REWARD_ITEM_INFO _reward;
    private bool _initComponent;
    private Comp _c = new Comp();
    /// <summary>
    /// Kept from Initialize for the claim request.
    /// </summary>
    private long _extraMissionSeq = 0;

    private void InitComponent()
    {
        var pi = util.GetComponent<PrefabInstance>(gameObject, "item_on/PI_ITEM");
        pi.Initialize();
        _c._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

        _c._goComplete = util.Find(gameObject, "complete");
        _c._lblCount = util.GetComponent<UILabel>(gameObject, "item_on/lb_num");
        _c._lblMissionProgressCount = util.GetComponent<UILabel>(gameObject, "lb_mission");
        _c._goRewardEffect = util.Find(gameObject, "item_on/PI_REWARD_EFFECT");

        UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
    }

    public void Initialize(long extraMissionSeq, int order)
    {
        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;
        }

        _extraMissionSeq = extraMissionSeq;

        // The table entry is matched by missionSeq.
        var mission = DataManager.instance._lstMissionGuideExtraReward.Find(x => x.missionSeq == extraMissionSeq);
        _reward = new REWARD_ITEM_INFO();
        _reward.reward_ItemType = mission.rewardItemType;
        _reward.reward_iteminfoID = mission.rewardItemID;
        _reward.reward_iteminfo_value = mission.rewardItemValue;
        _c._alltype.Initialize(_reward);

        _c._lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)_reward.reward_ItemType, _reward.reward_iteminfo_value);
        _c._lblMissionProgressCount.text = order.ToString();

        // Cleared means some user extra-reward record has this seq.
        var isClear = (GameGlobal.Instance()._missionManager._lstUserMissionGuideExtraReward.FindIndex(x => x.mission_seq == extraMissionSeq) != -1);
        _c._goComplete.SetActive(isClear);

        var isSatisfact = false;
        {
            var missionPrimaryKey = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_GUIDE, extraMissionSeq);
            MissionInfo mi = null;
            if (GameGlobal.Instance()._missionManager._dicMissionInfo.TryGetValue(missionPrimaryKey,out mi))
            {
                var progressingMission = util.GetProgressingGuideMission();
                // Checks rval only when no guide mission is in progress or the progressing seq is
                // at least this one's. Example: progressing 12 against 10 checks rval; progressing
                // 8 leaves isSatisfact false.
                if ((progressingMission == null) || (progressingMission.mission_seq >= mi.mission_seq))
                {
                    isSatisfact = (mi.rval == true);
                }
            }
        }

        // The slot takes clicks only when it is unclaimed and satisfied.
        GetComponent<BoxCollider>().enabled = (isClear == false) && isSatisfact;

        _c._goRewardEffect.SetActive(GetComponent<BoxCollider>().enabled);
        // The icon's collider is the opposite of the slot's, so exactly one of the two takes
        // clicks.
        _c._alltype.GetComponent<BoxCollider>().enabled = !GetComponent<BoxCollider>().enabled;
    }

    public void ShowStampDirection()
    {
        // Turning the object off and on before Play restarts the stamp even when it was already
        // shown.
        _c._goComplete.SetActive(false);
        _c._goComplete.SetActive(true);
        util.GetComponent<Animation>(_c._goComplete).Play();
    }

    private void OnButton_btn_click(GameObject go)
    {
        if (util.CanReceiveItem((Define.ITEM_TYPE)_reward.reward_ItemType, _reward.reward_iteminfo_value) == false)
        {
            return;
        }

        // Sends the guide mission type as an int along with the stored seq.
        NetworkProcess.Instance().Send_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ((int)Define.USER_MISSION_TYPE.MT_GUIDE, _extraMissionSeq);
    }
}
