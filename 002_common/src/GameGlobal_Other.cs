/*
 * Defines story-mode progress bookkeeping and the SCENE and shop-slot enumerations used across
 * GameGlobal. GG_STORYMODE_INFO collects story entries in _lstUserStoryMode, and
 * SetCompleteStoryModePhase folds them into the highest completed sub-phase per main phase, which
 * GetCompletedStoryModePhase then reads. SCENE values are the keys that ChangeScene maps to Unity
 * scene names and SceneMessage component names.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using System.Security.Cryptography;
using SimpleJSON;

public partial class GameGlobal
{
    public class GG_STORYMODE_INFO
    {
        public int _maxStoryCount;
        public int _selectedMainPhase = 1;
        public int _selectedSubPhase = 1;
        public List<USER_STORYMODE_INFO> _lstUserStoryMode = new List<USER_STORYMODE_INFO>();
        public Dictionary<int, int> _dicCompletedStoryModePhase = new Dictionary<int, int>();
        public STORYMODE_KEY _unlockDirectionStorymodeKey = new STORYMODE_KEY(-1, 0);

        /// <summary>
        /// Merges rather than rebuilds: entries (1,2), (1,5) and (2,1) leave {1: 5, 2: 1}, and a
        /// lower sub-phase never replaces a higher one already stored. Phases from earlier calls
        /// remain until Clear.
        /// </summary>
        public void SetCompleteStoryModePhase()
        {
            for (int i = 0; i < _lstUserStoryMode.Count; ++i)
            {
                int mainPhase = _lstUserStoryMode[i].mainPhase;
                int subPhase = _lstUserStoryMode[i].subPhase;

                if (_dicCompletedStoryModePhase.ContainsKey(mainPhase) == false)
                {
                    _dicCompletedStoryModePhase.Add(mainPhase, subPhase);
                }
                else if (_dicCompletedStoryModePhase[mainPhase] < subPhase)
                {
                    _dicCompletedStoryModePhase[mainPhase] = subPhase;
                }
            }
        }

        /// <summary>
        /// A main phase with no stored entry returns 0.
        /// </summary>
        public int GetCompletedStoryModePhase(int mainPhase)
        {
            int subPhase;
            if (_dicCompletedStoryModePhase.TryGetValue(mainPhase, out subPhase) == false)
                return 0;

            return subPhase;
        }

        /// <summary>
        /// Leaves _selectedMainPhase and _selectedSubPhase unchanged and resets the unlock key to
        /// (-1, 0).
        /// </summary>
        public void Clear()
        {
            _lstUserStoryMode.Clear();
            _dicCompletedStoryModePhase.Clear();
            _unlockDirectionStorymodeKey = new STORYMODE_KEY(-1, 0);
            _maxStoryCount = 0;
        }
    }

    public enum SCENE
    {
        SCENE_NONE = 0,
        SCENE_LOGIN,
        SCENE_CHARCREATE,
        SCENE_LOBBY,
        SCENE_CHARACTER,
        SCENE_DICE,
        SCENE_SKILL,
        SCENE_CHANNEL,
        SCENE_GUILD_CREATE,
        SCENE_ROOM,
        SCENE_SHOP,
        SCENE_GAME,
        SCENE_COMPLETE,
        SCENE_GOODS,
        SCENE_GOODS_old,
        SCENE_COLLECT,
        SCENE_PROMOTION_CHARACTER_SHOP,
        SCENE_TIMEBOX,
        SCENE_TOURNAMENT_LOBBY,
        SCENE_TOURNAMENT_MATCH,
        SCENE_TOURNAMENT_ROOM,
        SCENE_TOURNAMENT_REWARD,
        SCENE_MINIGAME,
        SCENE_GUILD_AGIT,
        SCENE_STORYMODE,
        SCENE_MYCARD_PACK,
        SCENE_STORYMODE_SUB,
        SCENE_LEAGUE_TOURNAMENT_LOBBY,
        SCENE_LEAGUE_TOURNAMENT_MATCH,
        SCENE_LEAGUE_TOURNAMENT_ROOM,
        SCENE_LEAGUE_TOURNAMENT_REWARD,
        SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH,
        SCENE_INTERLEAGUE,
        SCENE_SIEGE,
        SCENE_SIEGE_MATCH,
        SCENE_NUM,
        SEMD_HASE_1ST,	// no scene loads it (SceneMessageEx only tests it); kept past SCENE_NUM
        SCENE_MODE, SCENE_MODE_FREE, SCENE_MODE_RANKING, SCENE_MODE_EVENT, SCENE_MODE_ADVENTURE,	// the Mode*SceneMessage screens; no scene change names them
    }

    public enum SHOP_SLOT_TYPES
    {
        INAP = 0,
        GOLD,
        IAP_SPECIAL,
        TOPAZ,
        RECOMMEND,
        WALLET,
    }
}
