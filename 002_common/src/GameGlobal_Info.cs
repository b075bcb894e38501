/*
 * Declares the per-session player state that GameGlobal keeps between scenes: account, room,
 * wallet, equipment and deck data, event and purchase records, tournament info, daily map values,
 * story-mode progress and small helper classes. Most members are public fields that other code
 * reads and writes directly, and the private ones are exposed through properties in
 * GameGlobal_Room. SkillMixFeverData stores a promotion table keyed by sequence and reports which
 * promotion is open now, along with its probability, end time and skill ids. ClearVariables resets
 * part of this state on re-initialization, including the fever table, the quick-match flag and
 * story-mode info.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameGlobal
{
	private USER_INFO   _ownerInfo      = new USER_INFO();
	private ROOM_INFO   _roomInfo       = new ROOM_INFO();
    private WALLET_INFO _walletInfo     = new WALLET_INFO();
    private WALLET_INFO _prevWalletInfo = new WALLET_INFO();

    private USER_EQUIP_INFO                 _equipInfo      = new USER_EQUIP_INFO();
    private USER_EQUIP_ITEM_SKILL_LIST_DECK _skillDeckInfo  = new USER_EQUIP_ITEM_SKILL_LIST_DECK();
    private List<USER_INTER_LEAGUE_DATA>    _userInterleagueDatas = new List<USER_INTER_LEAGUE_DATA>();

    public int          curStageId          = 1;
    public List<string> curGachaCardList    = new List<string>();
    public int          roomInviteIndex     = -1;
    public int          myRoomIndex         = -1;
    public int          fixCharID           = -1;

    public USER_CUSTOM_EVENT_INFO   customEventInfo     = new USER_CUSTOM_EVENT_INFO();
    public USER_CHARGE_INFO         userChargeInfo      = new USER_CHARGE_INFO();
    public USER_POWDER_MALL_INFO    userPowderMallInfo  = new USER_POWDER_MALL_INFO();
    public USER_SUBSCRIPTION_INFO   subscriptionInfo    = new USER_SUBSCRIPTION_INFO();
    public USER_MINIGAME_INFO       miniGameInfo        = new USER_MINIGAME_INFO();
    public USER_AUTOPLAY_OPTION     userAutoplayOption  = new USER_AUTOPLAY_OPTION();

    public USER_PRIVILEGE_INFO  privileageInfo      = new USER_PRIVILEGE_INFO();
    public USER_MONTH_STAMP_INFO	monthStampInfo	= new USER_MONTH_STAMP_INFO();
    public USER_INAPP_INFO		monthlyLimitedPackageInfo = new USER_INAPP_INFO();
    public VIP_INFO				curUserVipInfo = new VIP_INFO();

    /// <summary>
    /// <key= 맵번호(수 ) = MapIndex, < key= T면 던전아이디, false면 스토리모드 아이디,  value = endtime> > //endtime이 0이면 스토리 모드
    /// </summary>
    public Dictionary<int, int> currentInstanceList = new Dictionary<int, int>();	//던전들이 갱신되므로 해당 사항을 체크해주자.
    public Dictionary<int, KeyValuePair<bool, long>> _curInstanceDic = new Dictionary<int, KeyValuePair<bool, long>>();

    public Dictionary<int, KeyValuePair<int, long>> _curGuildShopItemDic = new Dictionary<int, KeyValuePair<int, long>>();

    public int levelUp = -1;

	public int  curSkillGachaCnt    = 5;

    public USER_BUY_TICKET_INFO userBuyTicketInfo = new USER_BUY_TICKET_INFO();
    public USER_GAME_RECORD     gameRecordInfo  = new USER_GAME_RECORD();
    public USER_GUILD_INFO      userGuildInfo   = new USER_GUILD_INFO();
    public USER_ADVERTISING_INFO userAdvertisingInfo = new USER_ADVERTISING_INFO();
    public USER_WINNING_STREAK_INFO userWinningStreakInfo = new USER_WINNING_STREAK_INFO();

	public TOURNAMENT_INFO                  tournamentInfo          = new TOURNAMENT_INFO();
    public LEAGUE_TOURNAMENT_INFO           _leagueTournamentInfo   = new LEAGUE_TOURNAMENT_INFO();

    public MissionManager                                   _missionManager = new MissionManager();
    public CompleteItemManager                              _completeItemManager = new CompleteItemManager();

    public int  _dayMapIndex            = -1;
    public long _dayMapLimitTime        = -1;
    public long _dayMapMissionMaxCount  = -1;
    public long _dayMapMissionValue     = -1;
    public int  _dayMapPlayCount        = -1;

    public class LastSeasonRankRecord
    {
        public long nextWeekRankTime;
        public long thisWeekRankTime;
        public string thisWeekKeyName = string.Empty;
        public string lastWeekKeyName = string.Empty;

        public string thisWeekKeyName_Asset = string.Empty;
        public string lastWeekKeyName_Asset = string.Empty;

        public string thisWeekKeyName_Ladder = string.Empty;
        public string lastWeekKeyName_Ladder = string.Empty;
    };
    public LastSeasonRankRecord lastSeasonRankRecord = new LastSeasonRankRecord();

    /// <summary>
    /// One WaitForSeconds(0.5f) object shared by the tournament stage polling coroutines, which
    /// yield it on every loop pass instead of creating a new one each time.
    /// </summary>
    private WaitForSeconds                      _waitForSeconds05 = new WaitForSeconds(0.5f);

    /// <summary>
    /// ChangeScene swaps SceneMessage components in place only when this is 2; with any other value
    /// every scene change loads a Unity scene.
    /// </summary>
    public int _FastChangeScene = 2;    //0 변경 중지 1 변경 첫째줄 2 둘째줄.

    #region Encode_Decode
    /// <summary>
    /// decode_data hashes this string with SHA-256 to get its 32-byte AES key, so the string itself
    /// can be any length.
    /// </summary>
    string _aesKEY = @"PLACEHOLDER_AES_KEY"; //56_32byte
    /// <summary>
    /// decode_data uses the UTF-8 bytes of this string directly as the CBC initialization vector,
    /// so it must encode to exactly 16 bytes to match the 128-bit block size.
    /// </summary>
    string _aesIV  = @"PLACEHOLDER_IV16";//16byte 1개의 블럭이 16바이트
    #endregion
    
    //조이 점검시 스킵 패스워드
    public string _DradevoSkipPassWord = string.Empty;

    /// <summary>
    /// Holds one promotion table keyed by promotion sequence; a lookup for an unknown sequence
    /// returns 0, -1 or null instead of throwing.
    /// </summary>
    public class SkillMixFeverData
    {
        private Dictionary<long, SKILL_CARD_MIX_FEVER_CONFIG_ITEM> _dicSkillMixFeverConfig = new Dictionary<long, SKILL_CARD_MIX_FEVER_CONFIG_ITEM>();


        public void Clear()
        {
            _dicSkillMixFeverConfig.Clear();
        }


        /// <summary>
        /// Keeps a reference to the caller's dictionary instead of a copy. Later changes to that
        /// dictionary therefore show up here, and Clear empties the caller's dictionary too.
        /// </summary>
        public void SetDictionaryData(Dictionary<long, SKILL_CARD_MIX_FEVER_CONFIG_ITEM> dicSourceData)
        {
            _dicSkillMixFeverConfig = dicSourceData;
        }


        private SKILL_CARD_MIX_FEVER_CONFIG_ITEM GetFeverConfigItem(long promoSeq)
        {
            if( false == _dicSkillMixFeverConfig.ContainsKey(promoSeq) )
                return null;

            return _dicSkillMixFeverConfig[promoSeq];
        }


        /// <summary>
        /// Returns the seq of the first entry with start_datetime &lt; now &lt; end_datetime, both
        /// bounds exclusive, scanning in dictionary order; if windows overlap, that order decides
        /// which one wins. -1 means no promotion is open.
        /// </summary>
        public long OpenedPromoSeq
        {
            get
            {
                long tickTime = TimeManager.GetCurrntUTCTime();

                Dictionary<long, SKILL_CARD_MIX_FEVER_CONFIG_ITEM>.ValueCollection.Enumerator feverConfigDicEnumerator = _dicSkillMixFeverConfig.Values.GetEnumerator();
                while (feverConfigDicEnumerator.MoveNext())
                {
                    if( tickTime > feverConfigDicEnumerator.Current.start_datetime && tickTime < feverConfigDicEnumerator.Current.end_datetime )
                        return feverConfigDicEnumerator.Current.seq;
                }

                return -1;
            }
        }

        public int GetFeverProbVal(long promoSeq)
        {
            SKILL_CARD_MIX_FEVER_CONFIG_ITEM feverItem = GetFeverConfigItem(promoSeq);
            if (null == feverItem)
                return 0;

            return feverItem.prob_value;
        }

        public long GetEndDateTime(long promoSeq)
        {
            SKILL_CARD_MIX_FEVER_CONFIG_ITEM feverItem = GetFeverConfigItem(promoSeq);
            if (null == feverItem)
                return -1;

            return feverItem.end_datetime;
        }


        public int[] GetSkillID_List(long promoSeq)
        {
            SKILL_CARD_MIX_FEVER_CONFIG_ITEM feverItem = GetFeverConfigItem(promoSeq);
            if (null == feverItem)
                return null;

            return feverItem.skillid_list;
        }
    }

    public SkillMixFeverData    _skillMixFeverData	            = new SkillMixFeverData();

    /// <summary>
    /// ClearVariables resets only _Use, so _PlayType and _MapID keep their last values until they
    /// are overwritten.
    /// </summary>
    public struct QUICK_MATCH
    {
        public bool				_Use;
        public Define.PLAY_TYPE	_PlayType;
        public int				_MapID;
    };

    public GameGlobal.QUICK_MATCH								_QuickMatch = default(GameGlobal.QUICK_MATCH);
    

    // 추천받기
    public string Recommender_nick_name = string.Empty;

    public class AgitData
    {
        public long _guestAcountSeq;
        public bool _isGuildMatch;

        public void Clear()
        {
            _guestAcountSeq = 0;
            _isGuildMatch = false;
        }
    }

    public AgitData _agitData = new AgitData();

    /// <summary>
    /// OnApplicationPause reads verified in the lobby: at 0 it asks the server to check, and when
    /// the flag reads 1 in the reply callback it shows a reward toast built from itemType,
    /// itemInfoID and itemValue.
    /// </summary>
    public class VERIFY_EMAIL
    {
        public int	verified;
        public int	itemType;
        public int	itemInfoID;
        public long	itemValue;
    }
    public VERIFY_EMAIL _verifyEmail = new VERIFY_EMAIL();

    public GG_STORYMODE_INFO _storymodeInfo = new GG_STORYMODE_INFO();
};
