/*
 * Loads a player's server-supplied play state into Player fields and defines Block, one board
 * square with its type, toll table, owner, grade, neighbour links and attached buffs.
 * SetPlayerInfo copies a USER_PLAY_INFO snapshot and resolves its first buff entry against
 * DataManager, and Player.Init calls it before scanning equipment. Ownership and grade changes on
 * a Block raise events whose handlers return a util.Synchronizer. The Owner setter makes both the
 * old and new owner recount their blocks through the ingame_main instance given to Block.Init.
 * Blocks also queue per-id actions for later replay and compute a rounded toll multiplier from
 * their attached buffs.
 */
#define __PACKET_LOG__
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using KeyValue = System.Collections.Generic.KeyValuePair<string, LitJson.JsonData>;
using LitJson;
using Newtonsoft.Json;

public partial class ingame_main : MonoBehaviour
{
    public partial class Player
    {
        /// <summary>
        /// Overwrites the cached state with the server snapshot. Only _buffInfo[0] is read, so the
        /// array must hold at least one entry. The type is stored before the lookup. If DataManager
        /// knows no such buff, the type is reset to BFT_NONE. In that case, and when the type is
        /// BFT_NONE, the other _buffInfo fields keep whatever the previous call left in them.
        /// </summary>
        public void SetPlayerInfo(USER_PLAY_INFO playInfo)
        {
            _playInfo = playInfo;
            _teamType = (Define.TEAM_TYPE)playInfo._teamType;
            _curBlock = playInfo._currentBlockId;
            _joyMoney = playInfo._joyMoney;
            _playMoney = playInfo._playMoney;
            _skillCount = playInfo._skillCount;
            _buyoutCount = playInfo._buyoutCount;
            _bankruptcy = playInfo._isBankrup;
            BankruptCause = playInfo._bankruptCauseType;
            BankruptCauseID = playInfo._bankruptCauseID;
            _prisonRemainedCount = playInfo._prisonRemainedCount;
            BUFF_TYPE type = (BUFF_TYPE)playInfo._buffInfo[0]._buffType;

            _buffInfo.buffType = type;
            if (type != BUFF_TYPE.BFT_NONE)
            {
                BUFF_INFO tempBuffInfo = DataManager.instance.GetBuffInfo(type);
                if (tempBuffInfo != null)
                {
                    _buffInfo.buffEffectType = tempBuffInfo.buffEffectType;
                    _buffInfo.buffDesc = tempBuffInfo.buffDesc;

                    _buffInfo.value = playInfo._buffInfo[0]._buffValue;
                    _buffInfo.triggerPlayerId = playInfo._buffInfo[0]._buffTriggerPlayerId;
                    _buffInfo.remainTurnCount = playInfo._buffInfo[0]._remainTurnCount;
                    _buffInfo.additionalData = playInfo._buffInfo[0]._additionalData;

                    // A cause type that is not -1 and is below 1000 is taken as a skill reference,
                    // and the name comes from StringManager using cause type and id. For example,
                    // cause type 5 resolves through GetSkillNameID, while -1 or 1000 falls back to
                    // the buff table's name.
                    if (playInfo._buffInfo[0]._causeType != -1 && playInfo._buffInfo[0]._causeType < 1000)
                    {
                        _buffInfo.buffName = StringManager.Instance().GetSkillNameID(playInfo._buffInfo[0]._causeType, playInfo._buffInfo[0]._causeID);
                    }
                    else
                    {
                        _buffInfo.buffName = tempBuffInfo.buffName; //이름은 있는 거 쓰고, 타입은 받아온 타입으로 한다.
                    }
                }
                else
                {
                    _buffInfo.buffType = BUFF_TYPE.BFT_NONE;
                }

            }

            AbilityBuffType = playInfo._abilityBuffType;
            AbilityBuffTurnCount = playInfo._abilityBuffTurnCount;
            AbilityBuffValue = playInfo._abilityBuffValue;
            MapAbilityGrade = playInfo._curMapAbilityGrade;

        }

        /// <summary>
        /// Must run before any Player member that reads _main, _userInfo or _equipInfo. Only the
        /// first four equipment slots are checked, so instance needs at least four entries. Any
        /// slot whose item resolves to type 1 sets DoubleDiceAtFirstTurn. Nothing here clears that
        /// flag, so a true value survives a repeated Init.
        /// </summary>
        public void Init(ingame_main main, USER_INFO userInfo, USER_PLAY_INFO playInfo, USER_EQUIP_INFO equipInfo, USER_GAME_RECORD gameRecord)
        {
            _main = main;
            _userInfo = userInfo;
            _equipInfo = equipInfo;
            _gameRecord = gameRecord;

            SetPlayerInfo(playInfo);

            for (int i = 0; i < 4; i++)
            {
                ITEM_INSTANCE item;
                if (_equipInfo.instance[i] != null && DataManager.instance.GetItemInfo(_equipInfo.instance[i].itemInfoID, out item) == true)
                {
                    if (item.type == 1) //TALENT
                    {
                        DoubleDiceAtFirstTurn = true;
                    }
                }
            }
        }

        public event Action<object> msgReadyForPlay;
        /// <summary>
        /// Raises msgReadyForPlay directly without a null check, so a subscriber must be attached
        /// or the call throws NullReferenceException.
        /// </summary>
        public void ReadyForPlay()
        {
            msgReadyForPlay(this);
        }

        public long AccountId()
        {
            return _userInfo.accountSeq;
        }

      
        public string NickName()
        {
            // An accountSeq above -10 shows the nickname bytes as text. At -10 or below, the
            // decoded nickname is used as a string key and localised through StringManager. For
            // example, 1234 returns the name as is, while -10 looks it up.
            if (-10L < _userInfo.accountSeq)
            {
                return Utility.ByteToString(_userInfo.nickName);
            }
            return StringManager.Instance().GetString(Utility.ByteToString(_userInfo.nickName));
        }

        public event Func<object, util.Synchronizer> msgOnPrison;
        /// <summary>
        /// The count is stored before msgOnPrison fires, so handlers read the new value. With
        /// several handlers, the Synchronizer returned is the last handler's result. The call
        /// throws if nothing subscribes.
        /// </summary>
        public util.Synchronizer SetPrisonRemainedCount(int c)
        {
            _prisonRemainedCount = c;
            return msgOnPrison(this);

        }

        public int PrisonRemainedCount()
        {
            return _prisonRemainedCount;
        }

        /// <summary>
        /// Unlike the remaining prison count, this counter is not loaded by SetPlayerInfo and keeps
        /// its value across snapshots.
        /// </summary>
        public int PrisonCheckCount
        {
            get
            {
                return _prisonCheckCount;
            }
            set
            {
                _prisonCheckCount = value;
            }
        }

        public BUFF_INFO GetBuffInfo()
        {
            return _buffInfo;
        }

        /// <summary>
        /// No lower bound is applied, so calling this past zero makes remainTurnCount negative.
        /// Expiry is decided by the callers that read the count.
        /// </summary>
        public void DecreaseBuffRemainCount()
        {
            _buffInfo.remainTurnCount--;
        }

        /// <summary>
        /// These four ability values are overwritten by every SetPlayerInfo call, so local changes
        /// last only until the next snapshot.
        /// </summary>
        public int AbilityBuffType { get; set; }
        public int AbilityBuffTurnCount { get; set; }
        public int AbilityBuffValue { get; set; }
        public int MapAbilityGrade { get; set; }

        public bool DoubleDiceAtFirstTurn
        {
            get { return _doubleDiceAtFirstTurn; }
            set { _doubleDiceAtFirstTurn = value; }
        }

        public int ActiveCharmCount
        {
            get { return _activeCharmCount; }
            set { _activeCharmCount = value; }
        }


        public int IncreseTollByCharmBlockCount
        {
            get { return _increseTollByCharmBlockCount; }
            set { _increseTollByCharmBlockCount = value; }
        }

        public int DiceControlBuffValue
        {
            get { return _diceControlBuffValue; }
            set { _diceControlBuffValue = value; }
        }


        /// <summary>
        /// Holds an int state, not a bool. Its values are given meaning by the code that writes it.
        /// </summary>
        public int EnableSecondDice
        {
            get { return _enableSecondDiceState; }
            set { _enableSecondDiceState = value; }
        }
    }

    /// <summary>
    /// One board square. _type can change at runtime through ChangeBlockType, while _originType
    /// keeps the type given to Init. _next and _prev form the main path and _by an optional branch,
    /// all filled by SetLink.
    /// </summary>
    public class Block
    {
        ingame_main _main;

        int _id = -1;
        Type _type;
        public Type _originType;
        /// <summary>
        /// One toll per grade, grades 1 to 6; GetToll(g) reads index g-1.
        /// </summary>
        long[] _tolls = new long[6];
        /// <summary>
        /// -1 means unowned. IsEmpty also treats ghost blocks and missing or bankrupt owners as
        /// empty, even when this holds a player id.
        /// </summary>
        long _owner = -1;
        int _grade = 0;
        /// <summary>
        /// Set by Init: 6 by default, or for deal and resort squares the index of the first zero
        /// toll.
        /// </summary>
        int _maxGrade = 0;
        int _group = -1;

        Block _next = null;
        Block _prev = null;

        /// <summary>
        /// Branch link; NextAtFirst prefers it over _next.
        /// </summary>
        Block _by = null;

        public bool IsDark { get; set; }
        public bool IsGhost { get; set; }

        blockBuff_control _buffControl = new blockBuff_control();

        public blockBuff_control GetBuffControl()
        {
            return _buffControl;
        }

        struct BlockAction
        {
            public System.Action<PACKET_GAME_BASE> action;
            public PACKET_GAME_BASE parameter;
        }

        /// <summary>
        /// Deferred actions keyed by an id. Each list is replayed in insertion order and then
        /// emptied by CastBlockAction.
        /// </summary>
        Dictionary<long, List<BlockAction>> _events = new Dictionary<long, List<BlockAction>>();

        public enum Type
        {
            BT_NONE = 0,    //칸이 없음.
            BT_START = 1,
            BT_DEAL = 2,
            BT_RESORT = 3,
            BT_PRISON = 4,
            BT_MINI_BATTLE = 5,
            BT_GOOD_CROSS = 6,
            BT_BAD_CROSS = 7,
            BT_TAX = 8,
            BT_REWARD = 9,
            BT_GET_ACQUIRING = 10,
            BT_GET_BLOCK = 11,
            BT_LOTTO = 12,
            BT_GO_TAX = 13,
            BT_DONATE_BLOCK = 14,
            BT_TORNADO = 15,
            BT_GOLD_COW = 16,
            BT_GO_START = 17,
            BT_GUN_SALUTE = 18,
            BT_PANDORA_BOX = 19,
            BT_GET_SKILL = 20,
            BT_LEVEL_UP = 21,
            BT_ROULETTE = 22,
            BT_REGION_BUFF = 23,
            BT_ROBBERY = 24,
            BT_SELECT_TELEPORT = 25,
            BT_BLIZZARD = 26,
            BT_MOVE_RANDOM = 27,
            BT_RANDOM = 28,
            BT_BUFF_BLOCK = 29,
            BT_MOVE_OWN_BLOCK = 30,
            BT_CHARM = 31,
            BT_TAROT = 32,
            BT_GO_TAROT = 33,
            BT_SECRET_BLOCK = 34,
            BT_RESERVE_MOVE_BLOCK = 35,
            BT_BLACK_HOLE = 36,
            BT_CHANGE_BLACK_OR_RESERVE = 37,
            BT_ENEMY_BLACK_HOLE = 38,
            BT_BUFF_SLOT = 39,
            BT_GO_SPECIAL_BLOCK = 40,
            BT_CONCERT = 41,
            BT_SPA = 42,
            BT_COLORFUL = 43,

        }

        /// <summary>
        /// The tolls array is copied into the six-slot table. More than six entries makes CopyTo
        /// throw. Fewer entries leave the trailing slots at their current values, which are zero on
        /// a fresh block.
        /// </summary>
        public void Init(ingame_main main, int id, Type t, long[] tolls, long bettingFee, int group)
        {
            _main = main;
            _id = id;
            _originType = t;
            _type = t;
            tolls.CopyTo(_tolls, 0);

            _group = group;
            _maxGrade = 6;

            // For buildings, the first zero toll caps the grade. Tolls {100,200,300,0,0,0} give
            // _maxGrade 3, and six nonzero tolls keep 6. Other types always keep 6.
            if (_type == Type.BT_DEAL || _type == Type.BT_RESORT) //건물
            {
                for (int i = 0; i < 6; ++i)
                {
                    if (_tolls[i] == 0)
                    {
                        _maxGrade = i;
                        break;
                    }
                }
            }
            _buffControl.Init(id);

            IsGhost = false;
        }

        /// <summary>
        /// Called once all neighbour Blocks exist; by may be null where the square has no branch.
        /// </summary>
        public void SetLink(Block next, Block prev, Block by)
        {
            _next = next;
            _prev = prev;
            _by = by;
        }

        public int Id()
        {
            return _id;
        }

        public Block Next()
        {
            return _next;
        }

        /// <summary>
        /// Used for the first step of a move: the branch is taken if present, otherwise the main
        /// path.
        /// </summary>
        public Block NextAtFirst()
        {
            if (_by != null)
            {
                return _by;
            }
            return _next;
        }

        /// <summary>
        /// The next block inside the same area: the branch link, as direction_player takes By() for
        /// a wind run. Null where the block has no branch, and callers then take Next().
        /// </summary>
        public Block NextByArea()
        {
            return _by;
        }

        public Block Prev()
        {
            return _prev;
        }

        public Block By()
        {
            return _by;
        }

        public event Func<object, long, bool, util.Synchronizer> msgGetBuilding;
        public event Func<object, long, util.Synchronizer> msgUpgradeBuilding;
        public event Func<object, long, util.Synchronizer> msgGetResort;
        public event Func<object, long, bool, util.Synchronizer> msgUpgradeResort;
        /// <summary>
        /// An Owner of -1 before the call marks a first claim. An owned block that still counts as
        /// empty (ghost, missing or bankrupt owner) is an amend. Owner and grade are set before any
        /// event fires, so handlers see the new values. The grade is not clamped to _maxGrade here,
        /// unlike in SetGrade.
        /// </summary>
        public util.Synchronizer SetOwnerAndGrade(long owner, int grade, bool isDowngrade = false)
        {
            bool isFirstClaim = false;
            bool amend = false;
            if (Owner == -1)
            {
                isFirstClaim = true;//최초 발동

                // On first claim, a block carrying the today-effect toll buff swaps its region
                // marker. The today_effect child is hidden, and a looping block animation prefab
                // is added under the region.
                if (GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT) != null) //오늘의 효과 - 고유한 지역 표시 이펙트 끄기
                {
                    GameObject region = _main.GetRegion(_id);
                    GameObject base_on = util.Find(region, "block_ani/today_effect", false);
                    if (base_on != null) base_on.SetActive(false);

                    util.AddChild(region, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/block_loop_ani_withoutnumber"));
                }
            }
            else if (IsEmpty()) amend = true;  //기존 주인이 파산해서 로딩후 차지하는 경우

            // Assigning Owner also refreshes the owned-block counts of the previous and the new
            // owner.
            Owner = owner;
            _grade = grade;

            // Deal squares always raise msgGetBuilding. Resort squares raise msgGetResort on a
            // first claim and msgUpgradeResort otherwise, with the amend flag passed along. Every
            // other type returns null and raises no event, though owner and grade are still
            // updated.
            if (_type == Type.BT_DEAL)
            {
                return msgGetBuilding(this, owner, isDowngrade);
            }
            else if (_type == Type.BT_RESORT) //resort
            {
                if (isFirstClaim)
                {
                    return msgGetResort(this, owner);
                }
                else
                {
                    return msgUpgradeResort(this, owner, amend);
                }
            }
            return null;
        }


        public event Func<object, util.Synchronizer> msgClearOwner;
        /// <summary>
        /// The event fires while Owner and grade still hold the old values, so handlers can see who
        /// lost the block. Only afterwards are they reset to -1 and 0.
        /// </summary>
        public util.Synchronizer ClearOwner()
        {
            util.Synchronizer syncr = msgClearOwner(this);
            Owner = -1;
            _grade = 0;
            return syncr;
        }

        /// <summary>
        /// Grades above _maxGrade are clamped: with _maxGrade 3, SetGrade(5) stores 3. An unchanged
        /// grade returns null with no event. With upgrade false, the value changes silently and
        /// null is returned.
        /// </summary>
        public util.Synchronizer SetGrade(int grade, bool upgrade = true)
        {
            if (_maxGrade < grade)
            {
                grade = _maxGrade;
            }
            if (_grade == grade)
            {
                return null;
            }
            _grade = grade;

            if (upgrade)
            {
                return msgUpgradeBuilding(this, Owner);
            }
            return null;
        }

        public long Owner
        {
            get
            {
                return _owner;
            }
            // Both lookups go through _main, so Init must have run first. A null result from
            // GetPlayInfo is skipped, which covers owners with no play info.
            set
            {

                long old = _owner;
                _owner = value;

                GamePlayer cp = _main.GetPlayInfo(old);
                if (cp != null)
                {
                    cp.RefreshOwnedBlockCount();
                }

                cp = _main.GetPlayInfo(_owner);
                if (cp != null)
                {
                    cp.RefreshOwnedBlockCount();
                }
            }
        }

        public int MaxGrade()
        {
            return _maxGrade;
        }

        public int Grade()
        {
            return _grade;
        }

        public Type BlockType()
        {
            return _type;
        }

        public Type BlockOriginType()
        {
            return _originType;
        }

        /// <summary>
        /// Several actions may share one id; each keeps its own packet parameter.
        /// </summary>
        public void AddBlockAction(long id, System.Action<PACKET_GAME_BASE> action, PACKET_GAME_BASE parameter)
        {
            if (_events.ContainsKey(id) == false)
            {
                _events.Add(id, new List<BlockAction>());
            }
            BlockAction ba = new BlockAction();
            ba.action = action;
            ba.parameter = parameter;
            _events[id].Add(ba);
        }

        /// <summary>
        /// An unknown id does nothing. Otherwise every queued action runs in order, and the list is
        /// then cleared but its key kept, so a second call with the same id runs nothing.
        /// </summary>
        public void CastBlockAction(long id)
        {
            if (_events.ContainsKey(id) == false)
            {
                return;
            }


            foreach (BlockAction ba in _events[id])
            {
                ba.action(ba.parameter);
            }
            _events[id].Clear();
        }

        public int Group()
        {
            return _group;
        }

        public void SetGroup(int g)
        {
            _group = g;
        }

        /// <param name="g">1~6</param>
        public long GetToll(int g)
        {
            return _tolls[g - 1];
        }

        /// <summary>
        /// Builds the multiplier in two passes over the attached buffs. The first pass adds each
        /// listed buff's value as a percentage, so buffs of 50 and 30 give 1 + 0.5 + 0.3 = 1.8. The
        /// second pass multiplies in list order, so a betting buff of value 2 then gives 3.6.
        /// </summary>
        public double GetMultiplyValue()
        {
            double removeValue = 999;

            double plusValue = 1;

            for (int i = 0; i < _buffControl._attachedBuffInfoList.Count; i++)
            {
                BUFF_INFO buffInfo = _buffControl._attachedBuffInfoList[i];

                if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL
                 || buffInfo.buffType == BUFF_TYPE.BFT_BETTING_RESORT
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MAP_ABILITY
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_GOODS
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_BOOST
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TELEPORT
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_POWER_UP
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TWO_SPA
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_FIX_DOUBLE_DICE_BUFF
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_GTT_DOUBLE_TRAP
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BT_SPA_ABILITY
                 || buffInfo.buffType == BUFF_TYPE.BFT_SANDCASTLE
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BUFF_BLOCK
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_PASS_START
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_CHARM_BLOCK                // 캐릭터에 참참이 매달린 블록 통행료 증가
                 || buffInfo.buffType == BUFF_TYPE.BFT_CHARM_BLOCK_GROUP                      // 참 블록 (1,2)번 그룹 오도시 통행료 증가
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_DICE_NUM
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_TAROT_BLOCK
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BANKRUP
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_WIN_MINIBATTLE
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_PERSEVERANCE
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_TRAVLER
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BT_BUFF_SLOT
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_ARRIVE_BFT_CONCERT
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MACT_SPECIFIC_TURN
                 || buffInfo.buffType == BUFF_TYPE.BFT_CONCERT                                        // 비트 콘서트
                 || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_WELCOME //웨카
                 || buffInfo.buffType == BUFF_TYPE.BFT_STACK_BETTING_TYPE_1
                    )
                {
                    plusValue += buffInfo.value * 0.01f;
                }
            }

            bool isUnlimitMaxValue = false;
            for (int i = 0; i < _buffControl._attachedBuffInfoList.Count; i++)
            {
                BUFF_INFO buffInfo = _buffControl._attachedBuffInfoList[i];

                if (buffInfo.buffType == BUFF_TYPE.BFT_BETTING_TYPE_1
                    || buffInfo.buffType == BUFF_TYPE.BFT_BETTING_TYPE_2
                    || buffInfo.buffType == BUFF_TYPE.BFT_GOLD_COW
                    || buffInfo.buffType == BUFF_TYPE.BFT_COLOR_MONOPOLY
                    || buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT
                    || buffInfo.buffType == BUFF_TYPE.BFT_MULTIPLY_BLOCK_TOLL
                    || buffInfo.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_LOSE_MINIBATTLE
                    || buffInfo.buffType == BUFF_TYPE.BFT_GROWTH_PANDA
                    || buffInfo.buffType == BUFF_TYPE.BFT_STACK_BETTING_TYPE_2
                    )
                {
                    plusValue *= buffInfo.value;
                }
                // Colorful monopoly multiplies only when its value is positive, so a zero value
                // leaves the product unchanged instead of zeroing it.
                if (buffInfo.buffType == BUFF_TYPE.BFT_MONOPOLY_COLORFUL && buffInfo.value > 0)
                {
                    plusValue *= buffInfo.value; //더이상 그룹별 추가 통행료를 적용하지 않음. 
                }



                // Holds the product built so far, before this entry's unlimit handling.
                double tempValue = plusValue;

                // An unlimit buff multiplies the product and replaces the default 999 cap with its
                // additionalData. If several are attached, the last one in the list sets the cap.
                // For example, 3.6 times 400 gives 1440, and a cap of 1000 returns 1000.
                if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT)
                {
                    isUnlimitMaxValue = true;
                    plusValue *= buffInfo.value;
                    removeValue = buffInfo.additionalData;
                }
                if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT_COLOR_FUL)
                {
                    isUnlimitMaxValue = true;
                    plusValue = tempValue * buffInfo.value; //기존꺼 곱해지면 안됨.
                    removeValue = buffInfo.additionalData;
                }
            }

            // Negative products are floored at 0. The value passes through float here, so
            // precision beyond float's is lost before rounding.
            plusValue = Mathf.Max(0, (float)plusValue);//곱연산이 -이면 옥수수 되어 버리니까.

            // Without an unlimit buff, the cap is 999, so 1440 would become 999.
            if (isUnlimitMaxValue == false)
            {
                plusValue = Mathf.Min(999f, (float)plusValue);
            }
            else
            {
                plusValue = Mathf.Min((float)removeValue, (float)plusValue);
            }

            // Rounded to three decimal places, so 1.23456 returns 1.235.
            return Math.Round(plusValue, 3);
        }

        /// <summary>
        /// Any one of the following makes the block count as unowned: no owner, the ghost flag, an
        /// owner absent from _main.GetPlayers(), or a bankrupt owner.
        /// </summary>
        public bool IsEmpty()
        {
            if (Owner == -1)
            {
                return true;
            }

            if (IsGhost)
            {
                return true;
            }

            if (_main.GetPlayers().ContainsKey(Owner) == false)
            {
                return true;
            }


            if (_main.GetPlayers()[Owner].Bankruptcy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty blocks are never enemy blocks, even while Owner still holds a player id. Team
        /// membership is decided by _main.IsSameTeam, so a teammate's block is not an enemy block.
        /// </summary>
        public bool IsEnemyBlock(long playerID) //player입장에서, 블록이 적이면 true
        {
            if (IsEmpty())
            {
                return false;
            }

            if (_main.IsSameTeam(playerID, Owner))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Updates both the region's block_link component and _type, leaving _originType alone so
        /// BlockOriginType still reports the Init type. _maxGrade and the toll table are not
        /// recomputed for the new type.
        /// </summary>
        public void ChangeBlockType(Type changeBlockType)
        {
            GameObject regionObject = _main.GetRegion(_id);
            block_link bl = regionObject.GetComponent<block_link>();

            bl.blockType = changeBlockType;

            _type = changeBlockType;
        }
    }
}
