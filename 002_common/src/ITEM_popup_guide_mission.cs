/*
 * Shows one guide-mission row and switches its buttons by mission state. Initialize binds the
 * child objects once, stores the in-progress guide mission and this row's mission, then Refresh
 * picks a button, text, dimming and reward icon from the two. The On button sends a reward request
 * for this mission. The Go button closes the guide popup and starts a shortcut move.
 * PlayBoxAnimation rewrites the progress text and plays the row's entry animation.
 */
using UnityEngine;

// 가이드 미션용 Item
public class ITEM_popup_guide_mission : MonoBehaviour
{
    /// <summary>
    /// This row's mission; _curInfo is the guide mission in progress, and the two are compared only
    /// by mission_groupseq.
    /// </summary>
    public MissionInfo _info { get; private set; }
    private MissionInfo _curInfo;

    public class Comp
    {
        public GameObject _goClear;
        public GameObject _goOn;
        public GameObject _goOff;
        public GameObject _goGo;
        public GameObject _goMission;
        public GameObject _goStamp;                 // _goClear 밑의 sibling
        public UILabel _lbText;
        public UILabel _lbReward;

        public ITEM_alltype_icon _item;

        public Animation _boxAnimation;             // 박스 자체의 Animation
        public Animation _clearAnimation;           // Clear Stamp 박스의 Animation
        public GameObject _goStampEffect;           // Clear Stamp 박스의 그라디언트 원 이펙트
        public GameObject _goGuideMissionEffect;    // 가이드 진행중인 미션의 GO 버튼 Effect

        public UILabel _lbClear;        // Clear 버튼의 텍스트
        public UILabel _lbOn;           // On 버튼의 텍스트
        public UILabel _lbGo;           // Go 버튼의 텍스트
        public UIWidget _widgetRewardAlpha; // 보상 위젯의 알파값
    }

    /// <summary>
    /// Guards InitComponent so lookups and onClick assignments run once even when Initialize is
    /// called again on a reused row.
    /// </summary>
    private bool _initComponent;
    public Comp _c = new Comp();

    private void InitComponent()
    {
        _c._goClear = util.Find(gameObject, "btn_clear");
        _c._lbClear = util.GetComponent<UILabel>(_c._goClear, "text");
        _c._goOn = util.Find(gameObject, "btn_on");
        _c._lbOn = util.GetComponent<UILabel>(_c._goOn, "text");
        _c._goOff = util.Find(gameObject, "btn_off");
        _c._goGo = util.Find(gameObject, "btn_go");
        _c._lbGo = util.GetComponent<UILabel>(_c._goGo, "text");
        _c._goMission = util.Find(gameObject, "mission");
        // The stamp is found under btn_clear, so _goClear must be bound before this line.
        _c._goStamp = util.Find(_c._goClear, "stamp");
        _c._lbText = util.GetComponent<UILabel>(util.Find(gameObject, "mission/text"));
        _c._widgetRewardAlpha = util.GetComponent<UIWidget>(gameObject, "mission/reward");
        _c._lbReward = util.GetComponent<UILabel>(gameObject, "mission/reward/Label");

        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "mission/reward/PI_ITEM");
        // The prefab must be instantiated before pi.Instance is read, and the icon component is
        // added if the instance lacks one.
        pi.Initialize();
        _c._item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

        _c._boxAnimation = gameObject.GetComponent<Animation>();
        _c._clearAnimation = _c._goStamp.GetComponent<Animation>();
        _c._goStampEffect = util.Find(_c._goStamp, "eff_btn_clear");
        _c._goGuideMissionEffect = util.Find(gameObject, "btn_go/eff_btn_go/outline_glow");

        // Only On and Go get click handlers; Clear and Off have none here.
        UIEventListener.Get(_c._goOn).onClick = OnButton_btn_box_on;
        UIEventListener.Get(_c._goGo).onClick = OnButton_btn_box_go;
    }

    public void Initialize(MissionInfo curInfo, MissionInfo info)
    {
        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;
        }

        // Both infos are set before Refresh because it reads both.
        _curInfo = curInfo;
        _info = info;
        Refresh();
    }

    private void Refresh()
    {
        // The stamp effect is switched off on every refresh, and nothing in this class turns it
        // back on.
        _c._goStampEffect.SetActive(false);

        var isCurrentGuideMission = _curInfo.mission_groupseq == _info.mission_groupseq;     // 가이드의 진행 중인 미션인가?
        var isCompleteGuideMission = _info.rval == true;     // 보상 받았는가?
        // Example: cval 3 with complete.value 5 is not achieved; cval 5 is.
        var isCompleteGuideAcheive = _info.cval >= _info.complete.value;    // 달성 했는가?

        _c._goMission.SetActive(true);
        _c._goClear.SetActive(isCompleteGuideMission);
        // The four conditions exclude each other, so at most one button shows. Example: current,
        // achieved, not rewarded shows On only. An achieved, unrewarded mission that is not
        // current shows none of the four.
        _c._goOn.SetActive(!isCompleteGuideMission && isCompleteGuideAcheive && isCurrentGuideMission);
        _c._goGo.SetActive(!isCompleteGuideMission && !isCompleteGuideAcheive && isCurrentGuideMission);
        _c._goOff.SetActive(!isCompleteGuideMission && !isCompleteGuideAcheive && !isCurrentGuideMission);

        _c._lbText.text = MissionInfoHelper.Description(_info);
        // The description is hidden whenever the Off button is shown.
        _c._lbText.gameObject.SetActive(!_c._goOff.activeSelf);

        // Rows showing Off draw their reward at half alpha.
        _c._widgetRewardAlpha.alpha = _c._goOff.activeSelf ? 0.5f : 1.0f;

        SetProgress();

        var hasReward = (_info.reward != null);
        // With a null reward the icon and count label keep whatever they held before.
        if (hasReward)
        {
            _c._item.Initialize(_info.reward);
            _c._lbReward.text = StringManager.Instance().GetItemCountString(_info.reward, true);
        }
    }

    private void SetProgress()
    {
        long complete;
        long progress;
        // The helper fills progress and complete, which become the first and second arguments of
        // the localized format string.
        MissionInfoHelper.GetCompleteValue(_info, out progress, out complete);

        string value = string.Format(StringManager.Instance().GetString("Guide_mission_reward2"), progress, complete);
        // The same text goes to all three button labels, so whichever button is active shows it.
        _c._lbClear.text = value;
        _c._lbOn.text = value;
        _c._lbGo.text = value;
    }

    public void PlayBoxAnimation()
    {
        // Progress is rewritten before the animation so the labels reflect _info at that moment.
        SetProgress();
        _c._boxAnimation.Play("common_popup_in");
    }

    private void OnButton_btn_box_on(GameObject go)
    {
        // The request is sent only when CanReceiveItem allows this reward type and value;
        // otherwise the click does nothing.
        if (util.CanReceiveItem((Define.ITEM_TYPE)_info.reward.reward_ItemType, _info.reward.reward_iteminfo_value))
        {
            NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(_info.key);
        }
    }

    private void OnButton_btn_box_go(GameObject go)
    {
        GoShortCut();
    }

    /// <summary>
    /// _info 의 shortcut 으로 가라
    /// </summary>
    private void GoShortCut()
    {
        // The guide popup, if open, is destroyed before the move starts, and the mission
        // description is passed to the move.
        var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_guide_mission>();
        if (popup != null)
        {
            Destroy(popup.gameObject);
        }

        var missionDesc = MissionInfoHelper.Description(_info);
        DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.GUIDE_SHORT_CUT, _info.short_cut, missionDesc);
    }

}
