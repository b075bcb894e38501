/*
 * Fills one row of a ranking reward ladder list from a RANK_REWARD_LADDER_INFO. Initialize looks
 * up the child widgets by path and stores the info. It then runs SetGradeInfo, which sets the
 * grade icon, the tier marker and the rank range text, and SetRewardInfo, which fills up to three
 * reward slots. A null info hides the grade widgets and shows the empty rank label. A null info or
 * a rank_id of -1 hides every reward slot. InitComponent runs on each Initialize call, so the
 * widget references are looked up again every time.
 */
using UnityEngine;

public class ITEM_lobby_popup_ranking_reward_ladder_list : MonoBehaviour
{
    /// <summary>
    /// Holds the widgets of one reward slot, found under "Panel/rewardN".
    /// </summary>
    private class RewardItem
    {
        public GameObject _Go;
        public UITexture _TexIco;
        public GameObject _GoCount;
        public UILabel _LblCount;
    }

    private RANK_REWARD_LADDER_INFO _rewardLadderInfo;

    private GameObject _goRankHigh;
    private GameObject _goRankNormal;
    private GameObject _goRankLow;
    private GameObject _goCurrentGrade;

    // rank_max, rank_min
    private UILabel _lblRankDisp;
    private GameObject _goRankDispEmpty;

    // grade, icon_resource
    private GameObject _goRankGrade;
    private UITexture _texIcoRank;
    private UILabel _lblRankGrand;
    private UILabel _lblRankFirst;

    /// <summary>
    /// The three slots match rewardItemInfo[0..2] by index. SetRewardInfo reads every one of those
    /// indexes, so the info must carry at least three reward entries.
    /// </summary>
    private RewardItem[] _rewardItem = new RewardItem[3];

    void InitComponent()
    {
        _goRankGrade = util.Find(gameObject, "Panel/grade_ladder");
        _texIcoRank = util.GetComponent<UITexture>(_goRankGrade, "ico_rank");
        _lblRankFirst = util.GetComponent<UILabel>(_goRankGrade, "RankFirst");
        _lblRankGrand = util.GetComponent<UILabel>(_goRankGrade, "Rank");

        _lblRankDisp = util.GetComponent<UILabel>(gameObject, "Panel/record_tit/lblRank");
        _goRankDispEmpty = util.Find(gameObject, "Panel/record_tit/lblRankEmpty");

        _goCurrentGrade = util.Find(gameObject, "Panel/now");

        _goRankHigh = util.Find(gameObject, "Panel/record_tit/rankHigh");
        _goRankNormal = util.Find(gameObject, "Panel/record_tit/rankNormal");
        _goRankLow = util.Find(gameObject, "Panel/record_tit/rankLow");

        for (int i = 0; i < _rewardItem.Length; ++i)
        {
            _rewardItem[i] = new RewardItem();
            // Slot i maps to the child "Panel/reward0", "Panel/reward1" or "Panel/reward2".
            _rewardItem[i]._Go = util.Find(gameObject, string.Format("Panel/reward{0}", i));
            _rewardItem[i]._TexIco = util.GetComponent<UITexture>(_rewardItem[i]._Go, "Texture");
            _rewardItem[i]._LblCount = util.GetComponent<UILabel>(_rewardItem[i]._Go, "count/Label");
            _rewardItem[i]._GoCount = util.Find(_rewardItem[i]._Go, "count");
        }
    }

    public void Initialize(RANK_REWARD_LADDER_INFO info, bool isMyInfo = false)
    {
        // Components must be found before SetGradeInfo and SetRewardInfo, which use them without
        // null checks.
        InitComponent();

        _rewardLadderInfo = info;

        SetGradeInfo(isMyInfo);
        SetRewardInfo();
    }

    void SetGradeInfo(bool isMyInfo)
    {
        if( _rewardLadderInfo == null )
        {
            _goCurrentGrade.SetActive(false);
            _goRankGrade.SetActive(false);
            _goRankHigh.SetActive(false);
            _goRankNormal.SetActive(false);
            _goRankLow.SetActive(false);

            _texIcoRank.mainTexture = null;
            _lblRankDisp.text = string.Empty;
            _goRankDispEmpty.SetActive(true);

            return;
        }

        // The "now" marker is shown only when isMyInfo is true; the grade panel is always shown
        // for a non-null info.
        _goCurrentGrade.SetActive(isMyInfo);
        _goRankGrade.SetActive(true);

        string fileName = null;

        // 아이콘 이미지.
        fileName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.RANK_ICON, _rewardLadderInfo.displayResource);
        UtilForNGUI.SetTexture2(_texIcoRank, fileName);

        // 계급 (higher, normal...)
        _goRankHigh.SetActive(_rewardLadderInfo.grade == (int)ObveVik.Packet.LADDER_GRADE.CHAMPION);
        _goRankNormal.SetActive(_rewardLadderInfo.grade == (int)ObveVik.Packet.LADDER_GRADE.PLATINUM);
        _goRankLow.SetActive(_rewardLadderInfo.grade == (int)ObveVik.Packet.LADDER_GRADE.GOLD);

        // 계급이 어떤 등수에 대한 것인지.
        if( _rewardLadderInfo.rank_min > 0 )
        {
            // Equal bounds mean a single rank. For example, rank_min = rank_max = 3 passes one
            // argument to the rankStringIndex string, while 4..10 passes both. A rank_min of 0 or
            // less clears the label instead.
            if( _rewardLadderInfo.rank_min == _rewardLadderInfo.rank_max )
                _lblRankDisp.text = StringManager.Instance().GetSpecialString(_rewardLadderInfo.rankStringIndex, _rewardLadderInfo.rank_min);
            else
                _lblRankDisp.text = StringManager.Instance().GetSpecialString(_rewardLadderInfo.rankStringIndex, _rewardLadderInfo.rank_min, _rewardLadderInfo.rank_max);
        }
        else
        {
            _lblRankDisp.text = string.Empty;
        }

        // The "RankFirst" label stands in for the numeric "Rank" label when the range starts at
        // rank 1.
        _lblRankFirst.gameObject.SetActive(_rewardLadderInfo.rank_min == 1);
        _lblRankGrand.gameObject.SetActive(_rewardLadderInfo.rank_min != 1);
        _lblRankGrand.text = _rewardLadderInfo.rank_max.ToString();
        // This last SetActive wins over the one two lines up, so the Rank label shows whenever
        // rank_max is not -1. For example, rank_min 1 and rank_max 1 shows both RankFirst and a
        // Rank label reading "1".
        _lblRankGrand.gameObject.SetActive(_rewardLadderInfo.rank_max != -1);
    }

    void SetRewardInfo()
    {
        if( _rewardLadderInfo == null || _rewardLadderInfo.rank_id == -1 )
        {
            _rewardItem[0]._Go.SetActive(false);
            _rewardItem[1]._Go.SetActive(false);
            _rewardItem[2]._Go.SetActive(false);

            return;
        }

        string fileName = null;

        for( int i = 0; i < _rewardItem.Length; ++i )
        {
            // A reward_ItemType of 0 or less marks an empty slot, which is hidden.
            if( _rewardLadderInfo.rewardItemInfo[i].reward_ItemType <= 0 )
            {
                _rewardItem[i]._Go.SetActive(false);
            }
            else
            {
                _rewardItem[i]._Go.SetActive(true);

                fileName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_rewardLadderInfo.rewardItemInfo[i].reward_ItemType, _rewardLadderInfo.rewardItemInfo[i].reward_iteminfoID);

                UtilForNGUI.SetTexture2(_rewardItem[i]._TexIco, fileName);

                // The count badge is shown only for a positive amount.
                if( _rewardLadderInfo.rewardItemInfo[i].reward_iteminfo_value > 0 )
                    _rewardItem[i]._GoCount.SetActive(true);
                else
                    _rewardItem[i]._GoCount.SetActive(false);

                // JOY amounts show as a bare grouped number, such as 12,000 in a culture that uses
                // commas; other items get an "x" prefix, such as x3. N0 formatting uses the
                // culture from ResourceManager.
                if( _rewardLadderInfo.rewardItemInfo[i].reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY )
                {
                    _rewardItem[i]._LblCount.text = string.Format("{0}", _rewardLadderInfo.rewardItemInfo[i].reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo()));
                }
                else
                {
                    _rewardItem[i]._LblCount.text = string.Format("x{0}", _rewardLadderInfo.rewardItemInfo[i].reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo()));
                }
            }
        }
    }
}
