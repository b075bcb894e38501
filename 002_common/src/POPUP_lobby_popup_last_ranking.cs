/*
 * Shows the player's last ladder season result: rank, grade, ladder points and that placement's
 * reward items. It then closes itself and opens the season-open popup. OnInitialized reads the
 * reward fields of gameRecordInfo, draws them, looks up the reward table by grade and rank, and
 * starts a delayed close. If no reward entry matches, it closes at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_lobby_popup_last_ranking : POPUP_Base
{
    private Comp _c = new Comp();

    private class Comp
    {
        public UILabel _lblLp = null;
        public UIDefine.LadderGradeImage _ladderGradeImage = new UIDefine.LadderGradeImage();

        public UIGrid _gridReward = null;
        /// <summary>
        /// The three arrays share one index: slot i is the child reward{i}, its item icon and its
        /// count label.
        /// </summary>
        public GameObject[] _goReward = new GameObject[(int)Define.DEFINE.REWARDITEM_MAX];
        public ITEM_alltype_icon[] _rewardAlltype = new ITEM_alltype_icon[(int)Define.DEFINE.REWARDITEM_MAX];
        public UILabel[] _lblRewardCount = new UILabel[(int)Define.DEFINE.REWARDITEM_MAX];
    }

    void InitComponent()
    {
        _c._lblLp = util.GetComponent<UILabel>(gameObject, "ranking/my_lp/lb_lp");
        _c._ladderGradeImage.Initialize(util.Find(gameObject, "ranking/rank_season/grade"));

        _c._gridReward = util.GetComponent<UIGrid>(gameObject, "reward");
        for (int i = 0; i < (int)Define.DEFINE.REWARDITEM_MAX; i++)
        {
            _c._goReward[i] = util.Find(gameObject, string.Format("reward/reward{0}", i));
            PrefabInstance pi = util.GetComponent<PrefabInstance>(_c._goReward[i], "item");
            pi.Initialize();
            _c._rewardAlltype[i] = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
            _c._lblRewardCount[i] = util.GetComponent<UILabel>(_c._goReward[i], string.Format("Label", i));
        }
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        int gradeType = GameGlobal.Instance().gameRecordInfo.ladder_reward_grade;
        int rankType = (int)GameGlobal.Instance().gameRecordInfo.ladder_reward_rank;
        // Negative ladder points are shown and compared as 0.
        long ladderPoint = System.Math.Max(0L, GameGlobal.Instance().gameRecordInfo.ladder_reward_point);
        UITexture textureRankingSign = util.GetComponent<UITexture>(gameObject, "ranking/rank_season/ico_rank");
        UILabel lblLadderRank = util.GetComponent<UILabel>(gameObject, "ranking/rank_season/lb_rank");

        // 1, 2, 3위는 텍스쳐로 표현하고 나머지는 숫자로 표현합니다
        bool isUseRankingSignTexture = rankType == 1 || rankType == 2 || rankType == 3;
        lblLadderRank.gameObject.SetActive(!isUseRankingSignTexture);
        textureRankingSign.gameObject.SetActive(isUseRankingSignTexture);
        if (isUseRankingSignTexture)
        {
            util.SetRankIco(textureRankingSign, rankType, 0);
        }
        else
        {
            lblLadderRank.text = rankType.ToString();
        }

        _c._ladderGradeImage.Set(gradeType);
        _c._lblLp.text = StringManager.Instance().GetStringThousandMarking(ladderPoint);

        // 신규 유저인경우에는 특수한 연산 처리를 이용합니다.(일반적인 짐블은 하단 부분)
        if (gradeType == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH)
        {
            // For the placement grade the rank is recomputed as 1 plus the number of newbie
            // thresholds above the player's points. With thresholds 1000, 500 and 200 and 600
            // points, rankType becomes 2. This value is used only for the reward lookup, since the
            // displayed rank was already set.
            rankType = 1;
            foreach (RANK_LADDER_GROUP_NEWBIE_INFO info in DataManager.instance._groupRankNewbieInfoList)
            {
                if (info.lp > ladderPoint) { rankType++; }
            }
        }

        RANK_REWARD_INFO_LADDER_GROUP rewardRankLadder = DataManager.instance.GetGroupRankRewardInfo(gradeType, rankType);
        if (null == rewardRankLadder)
        {
            // Even with no reward entry the popup still closes into the season-open popup, only
            // without delay.
            StartCoroutine(Co_WaitAndClose(0f));
            return;
        }

        // 보상 테이블을 찾으면 보상 리스트 출력합니다.
        for (int i = 0; i < _c._goReward.Length; i++)
        {
            // rewardItemInfo is read for every slot, so the table entry needs at least
            // REWARDITEM_MAX items.
            if (0 >= rewardRankLadder.rewardItemInfo[i].reward_ItemType)
            {// 보상이 없을 경우 비활성화 처리.
                _c._goReward[i].SetActive(false);
                continue;
            }

            _c._goReward[i].SetActive(true);
            _c._lblRewardCount[i].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)rewardRankLadder.rewardItemInfo[i].reward_ItemType, rewardRankLadder.rewardItemInfo[i].reward_iteminfo_value);
            _c._rewardAlltype[i].Initialize(rewardRankLadder.rewardItemInfo[i]);
        }

        // Repositioning after hiding empty slots packs the visible rewards together.
        _c._gridReward.Reposition();

        // The popup closes automatically after 4.5 seconds.
        StartCoroutine(Co_WaitAndClose(4.5f));    
    }

    IEnumerator Co_WaitAndClose(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.SEASON_OPEN;
        // This closes the popup and opens the season-open popup in one call.
        PopupManager.CloseAndShowPopupEx(this._PopupInfo, this.gameObject, info);
    }
}
