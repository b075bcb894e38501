/*
 * Fills the in-game loading screen. Show hides the story panel and picks one loading tip by
 * weighted random choice among the tips whose conditions the player meets. SetLoadingTip then
 * draws its background (a texture or a prefab), its text, and any ranking block it asks for.
 * ShowStoryLoading instead fills the story panel from the current story phase's data. Both entry
 * points call Initcomponent first, so every field is looked up again before use.
 */
using GodLib;
using UnityEngine;
using System.Collections.Generic;

public class IngameLoading : MonoBehaviour
{
    /// <summary>
    /// 배경이미지
    /// </summary>
    private UITexture _texBg;
    /// <summary>
    /// 프리팹을 붙일 오브젝트
    /// </summary>
    private GameObject _pivotPrefab;
    /// <summary>
    /// 팁문구
    /// </summary>
    private UILabel _lblTip;

    /// <summary>
    /// 랭킹 타이틀
    /// </summary>
    private GameObject _goTitleSeasonRank;
    private GameObject _goTitleAssetRank;
    private GameObject _goTitleGuildRank;
    private GameObject _goInterleagueNation;
    private GameObject _goInterleaguePlayer;
    /// <summary>
    /// 랭킹 정보(랭킹3까지)
    /// </summary>
    private GameObject _goRankInfo;
    private GameObject _goPanelStory;
    private GameObject _goPanelNormal;

    /// <summary>
    /// Three slots, matching the top three rankers. Each ranking filler indexes its source list 0
    /// to 2.
    /// </summary>
    private RankItem[] _items = new RankItem[3];  

    /// <summary>
    /// init
    /// </summary>
    private void Initcomponent()
    {
        _texBg = util.GetComponent<UITexture>(gameObject, "Camera/Panel/icon_loading");
        _pivotPrefab = util.Find(gameObject, "Camera/Panel/PivotPrefab");
        _lblTip = util.GetComponent<UILabel>(gameObject, "Camera/Panel/txt_tip");
        _goRankInfo = util.Find(gameObject, "Camera/Panel/RankInfo");
        _goTitleSeasonRank = util.Find(_goRankInfo, "Title_Season");
        _goTitleAssetRank = util.Find(_goRankInfo, "Title_Asset");
        _goTitleGuildRank = util.Find(_goRankInfo, "Title_Guild");

        _goInterleagueNation = util.Find(gameObject, "Camera/Panel/InterNation");
        _goInterleaguePlayer = util.Find(gameObject, "Camera/Panel/InterPlayer");

        // Each slot gets a RankItem added at lookup time. Its own InitComponent runs later, just
        // before it is filled.
        _items[0] = util.Find(_goRankInfo, "mvp/1").AddComponent<RankItem>();
        _items[1] = util.Find(_goRankInfo, "mvp/2").AddComponent<RankItem>();
        _items[2] = util.Find(_goRankInfo, "mvp/3").AddComponent<RankItem>();

        _goPanelNormal = util.Find(gameObject, "Camera/Panel");
        _goPanelStory = util.Find(gameObject, "Camera/Panel_story");
    }

    public void ShowStoryLoading()
    {
        Initcomponent();
        _goPanelStory.SetActive(true);
        _goPanelNormal.SetActive(false);

        // Current story phase pair used as the key for the loading tip data.
        int main = StorymodeManager.Instance._mainPhase;
        int sub = StorymodeManager.Instance._subPhase;

        STORYMODE_INFO info = DataManager.instance.GetStoryModeInfo(main, sub);

        if( info == null )
        {
            // With no data for this phase, the story panel stays shown but empty.
            return;
        }
        
        GameObject tipPrefab = ResourceManager.Load( info.loadingTip ) as GameObject;
        
        if( tipPrefab == null ) return;

        // The tip panel is parented to the story panel and put on its layer, so it renders with
        // it.
        GameObject tipPanel = ResourceManager.Instantiate(tipPrefab, _goPanelStory.transform, _goPanelStory.layer);
        if( tipPanel == null )
        {
            return;
        }

        UILabel name = util.GetComponent<UILabel>(tipPanel, "contents/label_name");
        UILabel nickName = util.GetComponent<UILabel>(tipPanel, "contents/label_nickname");
        UILabel desc = util.GetComponent<UILabel>(tipPanel, "contents/label_desc");
        UILabel point = util.GetComponent<UILabel>(tipPanel, "contents/label_point");

        if( name != null )
        {
            // The four labels read string keys built as prefix plus suffix 1 to 4. For example,
            // prefix "X" gives "X_1" for the name and "X_4" for the point text. A label missing
            // from the prefab is skipped.
            name.text = StringManager.Instance().GetString( string.Format( "{0}_{1}", info.loadingTipStrPrefix, 1 ) );
        }

        if( nickName != null )
        {
            nickName.text = StringManager.Instance().GetString( string.Format( "{0}_{1}", info.loadingTipStrPrefix, 2 ) );
        }

        if( desc != null )
        {
            desc.text = StringManager.Instance().GetString( string.Format( "{0}_{1}", info.loadingTipStrPrefix, 3 ) );
        }

        if( point != null )
        {
            point.text = StringManager.Instance().GetString( string.Format( "{0}_{1}", info.loadingTipStrPrefix, 4 ) );
        }
        
    }

    /// <summary>
    /// show
    /// </summary>
    public void Show()
    {
        Initcomponent();
        _goPanelStory.SetActive(false);
        _goPanelNormal.SetActive(true);
        // While story mode is playing, a fixed background and the first tip's text are used.
        // Weighted selection and ranking blocks are bypassed.
        if (StorymodeManager.Instance._isPlaying)
        {
            UtilForNGUI.SetTexture2(_texBg, "Sprite/loading_tip00");
            _texBg.gameObject.SetActive(true);
            _lblTip.text = StringManager.Instance().GetString(DataManager.instance._loadingTipInfoList[0].tip_stringIndex);
            _goRankInfo.SetActive(false);
            return;
        }

        LoadingTipInfo tip = GetLoadingTip();

        if (tip == null)
        {
            // Only reached if GetLoadingTip returns null. The screen then keeps whatever it showed
            // before.
            MLog.LogError("tip == null");
            return;
        }

        SetLoadingTip(tip);
    }

    /// <summary>
    /// Normal tips only need the ranking block hidden; the text and background were already set by
    /// SetLoadingTip.
    /// </summary>
    void SetNormalTip(LoadingTipInfo info)
    {
        _goRankInfo.SetActive(false);
    }

    void SetSeasonRankTip()
    {
        // Indexes 0 to 2 are in range when the tip came through GetLoadingTip's filter, which
        // requires at least three entries for this tip type.
        for (int i = 0; i < _items.Length; ++i)
        {
            var userInfo = FriendManager.instance._lstLastWeekRanker[i];
            _items[i].InitComponent();
            _items[i].SetSeasonRankInfo(userInfo);
        }
    }

    void SetAssetRankTip()
    {
        for (int i = 0; i < _items.Length; ++i)
        {
            var userInfo = FriendManager.instance._lstLastWeekRankerAsset[i];
            _items[i].InitComponent();
            _items[i].SetAssetRankInfo(userInfo);
        }
    }

    void SetGuildRankTip()
    {
        for (int i = 0; i < _items.Length; ++i)
        {
            var guildInfo = GuildManager.instance._lstLastWeekRanker[i];
            _items[i].InitComponent();
            _items[i].SetGuildRankInfo(guildInfo);
        }
    }

    void SetInterleagueNationRankTip()
    {
        // Marks an interleague tip as shown. GetLoadingTip skips both interleague tip types while
        // this count is above 0.
        InterleagueManager.instance._interleagueDisplayCount = 1;

        for( int i = 0; i < 3; ++i )
        {
            var nationData = InterleagueManager.instance._curNationInfo.nations_ranking[i];
            // Finds the top player of the nation at rank i+1. A nation with none shows the
            // MORE_EFFORT marker instead of a portrait and names.
            var userData = InterleagueManager.instance._curNationInfo.top_rankers_by_nation.Find(x => x.nation == nationData.nation);

            var go = util.Find( gameObject, string.Format( "Camera/Panel/InterNation/best_{0}", i + 1 ) );

            if( userData == null )
            {
                util.Find( go, "MORE_EFFORT" ).SetActive(true);
                util.Find( go, "PI_IMG" ).SetActive(false);
                util.Find( go, "lb_name" ).SetActive(false);
                util.Find( go, "lb_guild" ).SetActive(false);
            }
            else
            {
                util.Find( go, "MORE_EFFORT" ).SetActive(false);

                PrefabInstance pi = util.GetComponent<PrefabInstance>( go, "PI_IMG" );
                pi.Initialize();
                ITEM_UserPic picItem = util.GetOrAddComponent<ITEM_UserPic>( pi.Instance );
                picItem.Initialize();
                
                picItem.Refresh( userData.account_seq, userData.nation );
                util.GetComponent<UILabel>( go, "lb_name" ).text = userData.nickname;
                util.GetComponent<UILabel>( go, "lb_guild" ).text = userData.guildname;
                util.SetNationalFlag( util.GetComponent<UITexture>( go, "flag" ), userData.nation, true );
                util.SetRank( util.Find( go, "grade_best"), nationData.rank, true );
            }
        }
    }

    void SetInterleaguePlayerRankTip()
    {
        InterleagueManager.instance._interleagueDisplayCount = 1;

        // The player's own nation entry. GetLoadingTip admits this tip type only when this lookup
        // succeeds, so nationData is not null on that path.
        var nationData = InterleagueManager.instance._curNationInfo.nations_ranking.Find( x => x.nation == InterleagueManager.instance.GetNation(-1) );

        // The title is localized with the nation's rank, and the background uses that nation's
        // flag.
        util.GetComponent<MojitoLocalize>( gameObject, "Camera/Panel/InterPlayer/interleague/Title" ).Set( nationData.rank );
        util.SetNationalFlag( util.GetComponent<UITexture>( gameObject, "Camera/Panel/InterPlayer/bg/Texture" ), nationData.nation, true );

        for( int i = 0; i < 3; ++i )
        {
            var userData = InterleagueManager.instance._curUserInfo.users_ranking[i];
            var go = util.Find( gameObject, string.Format( "Camera/Panel/InterPlayer/interleague/ranking_best/best_{0}", i + 1 ) );

            PrefabInstance pi = util.GetComponent<PrefabInstance>( go );
            pi.Initialize();
            // Each of the three best-player slots wraps a prefab instance and gets the result item
            // component on the spawned object.
            ITEM_interleague_rank_result result = util.GetOrAddComponent<ITEM_interleague_rank_result>( pi.Instance );
            result.Initialize( userData );
        }
    }

    void SetLoadingTip(LoadingTipInfo info)
    {
        // An empty prefabPath means a static texture looked up under the SpriteLocal prefix.
        // Otherwise the prefab is spawned under the pivot and the texture is hidden.
        if (string.IsNullOrEmpty(info.prefabPath))
        {
            _texBg.gameObject.SetActive(true);
            string path = string.Format("{0}{1}", StringManager.Instance().SpriteLocal, info.textureName);
            
            UtilForNGUI.SetTexture2(_texBg, path);
        }
        else
        {
            _texBg.gameObject.SetActive(false);
            GameObject prefab = ResourceManager.Load(info.prefabPath) as GameObject;
            ResourceManager.Instantiate(prefab, _pivotPrefab.transform, _pivotPrefab.layer);
        }

        _lblTip.text = StringManager.Instance().GetString( info.tip_stringIndex );
       
        // The rank block and the two interleague panels are toggled before the type switch, so
        // only the panel matching this tip stays visible.
        _goRankInfo.SetActive( info.type == LOADING_TIP_INFO_TYPE.SEASON_RANK || info.type == LOADING_TIP_INFO_TYPE.ASSET_RANK 
            || info.type == LOADING_TIP_INFO_TYPE.GUILD_RANK );
        _goInterleagueNation.SetActive( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_NATION );
        _goInterleaguePlayer.SetActive( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_PLAYER );

        // Normal tips return here, before the rank titles are touched.
        if (info.type == LOADING_TIP_INFO_TYPE.NORMAL)
        {
            SetNormalTip(info);
            return;
        }

        // Exactly one of the three rank titles is shown for a rank tip. For interleague tips all
        // three are hidden.
        _goTitleSeasonRank.SetActive(info.type == LOADING_TIP_INFO_TYPE.SEASON_RANK);
        _goTitleAssetRank.SetActive(info.type == LOADING_TIP_INFO_TYPE.ASSET_RANK);
        _goTitleGuildRank.SetActive(info.type == LOADING_TIP_INFO_TYPE.GUILD_RANK);

        if (info.type == LOADING_TIP_INFO_TYPE.SEASON_RANK)
        {
            SetSeasonRankTip();
        }
        else if (info.type == LOADING_TIP_INFO_TYPE.ASSET_RANK)
        {
            SetAssetRankTip();
        }
        else if (info.type == LOADING_TIP_INFO_TYPE.GUILD_RANK)
        {
            SetGuildRankTip();
        }
        else if( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_NATION )
        {
            SetInterleagueNationRankTip();
        }
        else if( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_PLAYER )
        {
            SetInterleaguePlayerRankTip();
        }
        else
        {
            MLog.LogCritical("Invalid loadingtipinfo type : " + info.type);
        }
    }

    /// <summary>
    /// Filters the tip table by level, play count, map, account parity, ranking list sizes and
    /// interleague state. It then picks one survivor with probability proportional to randomRatio.
    /// </summary>
    LoadingTipInfo GetLoadingTip()
    {
        int sum = 0;

        int levelLoading = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);

        // Read before the increment below, so the play-count condition is checked against the
        // count from before this load.
        int playCount = PlayerPrefs.GetInt(PlayerPrefsKey.PLAY_COUNT_PER_MAP, 0);

        // Account parity, 0 for even. It is matched against each tip's EVEN/ODD target.
        long targetUser = GameGlobal.Instance().OwnerInfo.accountSeq % 2;

        int LowberLimit = 3;

        List<LoadingTipInfo> lstTipInfo = new List<LoadingTipInfo>();

        for (int i = 0; i < DataManager.instance._loadingTipInfoList.Count; ++i)
        {
            LoadingTipInfo info = DataManager.instance._loadingTipInfoList[i];

            // Tips with zero or negative weight are never candidates.
            if( info.randomRatio <= 0 ) continue;

            // 조건체크

            // 유저레벨 체크
            if (info.limitUserLevel > levelLoading) continue;

            // 맵 플레이 횟수
            if (info.limitPlayCount > playCount )
            {
                continue;

            }

            // 전체지역이 아닌데 해당 지역이 안 맞는 경우 skip
            if (info.lstMapID[0] == -1)
            {                
                continue;
            }
            else if (info.lstMapID[0] > 0 && info.lstMapID[0] != GameGlobal.Instance().RoomInfo.mapID)
            {
                continue;
            }

            // 유저 타입이 홀짝이 나뉘어져 있는데 안 맞는 경우 skip
            if (info.targetUser == (int)LoadingTipInfo.TARGET_USER.EVEN && targetUser != 0)
            {
                continue;
            }
            else if (info.targetUser == (int)LoadingTipInfo.TARGET_USER.ODD && targetUser == 0)
            {
                continue;
            }

            // 시즌 랭커 리스트 부족한데 시즌 랭킹을 보여주려는 경우
            if (info.type == LOADING_TIP_INFO_TYPE.SEASON_RANK
                && FriendManager.instance._lstLastWeekRanker.Count < LowberLimit)
            {
                continue;
            }

            // 자산 랭커 리스트 부족한데 자산 랭킹을 보여주려는 경우
            if (info.type == LOADING_TIP_INFO_TYPE.ASSET_RANK
                && FriendManager.instance._lstLastWeekRankerAsset.Count < LowberLimit)
            {
                continue;
            }

            // 길드 랭커 리스트 부족한데 길드 랭킹을 보여주려는 경우
            if (info.type == LOADING_TIP_INFO_TYPE.GUILD_RANK
                && GuildManager.instance._lstLastWeekRanker.Count < LowberLimit)
            {
                continue;
            }

            if( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_NATION )
            {
                if( InterleagueManager.instance._userData == null ) continue;
                if( InterleagueManager.instance._info.state != (int)InterleagueManager.league_state.in_progress ) continue;
                if( InterleagueManager.instance._curNationInfo == null ) continue;
                if( InterleagueManager.instance._curNationInfo.top_rankers_by_nation.Count < LowberLimit ) continue;
                if( InterleagueManager.instance._interleagueDisplayCount > 0 ) continue;
                // Passing every interleague condition raises this tip's weight to 100000, so it
                // almost always wins the draw. The value is written into the entry held in
                // DataManager's list.
                info.randomRatio = 100000;  // 인터리그 기사는 초고확률로
            }

            if( info.type == LOADING_TIP_INFO_TYPE.INTERLEAGUE_PLAYER )
            {
                if( InterleagueManager.instance._userData == null ) continue;
                if( InterleagueManager.instance._info.state != (int)InterleagueManager.league_state.in_progress ) continue;
                if( InterleagueManager.instance._curNationInfo == null ) continue;
                if( InterleagueManager.instance._curNationInfo.nations_ranking.Find( x => x.nation == InterleagueManager.instance.GetNation(-1) ) == null ) continue;
                if( InterleagueManager.instance._curUserInfo == null ) continue;
                if( InterleagueManager.instance._curUserInfo.users_ranking.Count < LowberLimit ) continue;
                if( InterleagueManager.instance._curUserInfo.my_ranking == null ) continue;
                if( InterleagueManager.instance._interleagueDisplayCount > 0 ) continue;
                info.randomRatio = 100000;      // 인터리그 기사는 초고확률로
            }

            lstTipInfo.Add(info);
            sum += info.randomRatio;
        }

        // 로딩문구 선택이 완료되었으니 해당 맵 플레이횟수를 1 증가시킨다
        if (GameGlobal.Instance().GetNextScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            playCount++;
            PlayerPrefs.SetInt(PlayerPrefsKey.PLAY_COUNT_PER_MAP, playCount);
        }

        // 이후 포인트에 대해 1 ~ sum값까지의 난수를 구해서 로딩문구 리스트에 있는 
        // 랜덤확률의 합산합에 도달하게 되는 경우의 인포를 선택한다.
        int randomRatio = util.GetRandomNum(0, sum);

        // Cumulative walk: the first tip whose running weight total reaches the random value is
        // returned. For example, weights 10, 30 and 60 with a random value of 35 give totals 10
        // and then 40, so the second tip wins.
        int tempSum = 0;
        for (int i = 0; i < lstTipInfo.Count; ++i)
        {
            LoadingTipInfo info = lstTipInfo[i];
            tempSum += info.randomRatio;

            if (tempSum >= randomRatio)
            {
                return info;
            }
        }

        // Reached when no candidate survives, or the random value exceeds the total. The first
        // table entry is the fallback.
        MLog.LogCritical(string.Format("GetLoadingTip failed.{0}:{1}:{2}", levelLoading, sum, randomRatio));
        return DataManager.instance._loadingTipInfoList[0];
    }

    /// <summary>
    /// 랭킹 항목을 나타내는 클래스
    /// </summary>
    private class RankItem : MonoBehaviour
    {
        /// <summary>
        /// 국기 이미지
        /// </summary>
        private UITexture _texNationalFlag;

        /// <summary>
        /// 이름
        /// </summary>
        private UILabel _lblName;

        /// <summary>
        /// 길드이름
        /// </summary>
        private UILabel _lblGuildName;

        /// <summary>
        /// 랭킹 포인트
        /// </summary>
        private UILabel _lblPoint;

        /// <summary>
        /// 시즌 랭킹 등급
        /// </summary>
        private GameObject _goGradeSeason;
        private GameObject _goGradeAsset;
        private GameObject _goGradeGuild;

        /// <summary>
        /// 컴포넨트 초기화
        /// </summary>
        public void InitComponent()
        {
            _texNationalFlag = util.GetComponent<UITexture>(gameObject, "national_flag/flag");
            _lblName = util.GetComponent<UILabel>(gameObject, "name");
            _lblGuildName = util.GetComponent<UILabel>(gameObject, "guild_name");
            _lblPoint = util.GetComponent<UILabel>(gameObject, "label_point");
            _goGradeSeason = util.Find(gameObject, "grade/grade_season");
            _goGradeAsset = util.Find(gameObject, "grade/grade_asset");
            _goGradeGuild = util.Find(gameObject, "grade/grade_guild");
        }

        /// <summary>
        /// 시즌 랭킹 정보를 설정한다
        /// </summary>
        /// <param name="userInfo"></param>
        public void SetSeasonRankInfo(UserInfo userInfo)
        {
            _goGradeSeason.SetActive(true);
            _goGradeAsset.SetActive(false);
            _goGradeGuild.SetActive(false);

            util.SetNationalFlag(_texNationalFlag, userInfo.mcc, false);
            _lblName.text = userInfo.nickname;

            // A guild name is shown only for a positive guild sequence; otherwise the label is
            // cleared.
            if (userInfo.guildseq > 0)
            {
                _lblGuildName.text = userInfo.guildname;
            }
            else
            {
                _lblGuildName.text = string.Empty;
            }

            _lblPoint.text = StringManager.Instance().GetStringFromMoney(userInfo.rankpoint, true);
        }

        /// <summary>
        /// 자산 랭킹 정보를 설정한다
        /// </summary>
        /// <param name="userInfo"></param>
        public void SetAssetRankInfo(UserInfo userInfo)
        {
            _goGradeSeason.SetActive(false);
            _goGradeAsset.SetActive(true);
            _goGradeGuild.SetActive(false);

            util.SetNationalFlag(_texNationalFlag, userInfo.mcc, false);
            _lblName.text = userInfo.nickname;

            if (userInfo.guildseq > 0)
            {
                _lblGuildName.text = userInfo.guildname;
            }
            else
            {
                _lblGuildName.text = string.Empty;
            }

            _lblPoint.text = StringManager.Instance().GetStringFromMoney(userInfo.rankpoint, true);
        }

        /// <summary>
        /// 길드 랭킹 정보를 설정한다.
        /// </summary>
        /// <param name="guildInfo"></param>
        public void SetGuildRankInfo(GuildInfo guildInfo)
        {
            _goGradeSeason.SetActive(false);
            _goGradeAsset.SetActive(false);
            _goGradeGuild.SetActive(true);

            // For guild rankings the name label holds the guild name, the guild label is blank,
            // and the points come from the weekly rank points.
            util.SetNationalFlag(_texNationalFlag, guildInfo.mcc, false);
            _lblName.text = guildInfo.guildname;
            _lblGuildName.text = string.Empty;
            _lblPoint.text = StringManager.Instance().GetStringFromMoney(guildInfo.week_rankpoint, true);
        }
    }
}
