/*
 * Manages the VS marks and observer buttons between paired players on all three bracket roots.
 * InitComponent builds one VSInfo per pairing, binding a mark, an observer button and the two
 * account numbers the pairing last showed. The owner hides everything with SetDeactive and then
 * calls a SetActive overload for each pairing. That call stores the two account numbers and
 * decides whether the mark, the button or neither is shown, while SetActiveVSRoot toggles the
 * whole vs layer. Pressing an observer button sets fields on the shared tournament info that
 * SetMatchList_Observer reads on its next run.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GUILeagueTournamentMatch : UIRootEx
{
    public class VSManager
    {
        public enum VS_BY_2
        {
            VS_1P_2P = 0,

            COUNT
        }
        /// <summary>
        /// Pairings of the 4-player root: two first-round pairs and the pair of their winners.
        /// </summary>
        public enum VS_BY_4
        {
            VS_1P_2P = 0,
            VS_3P_4P = 1,
            VS_1G_2G = 2,

            COUNT
        }
        /// <summary>
        /// Pairings of the 8-player root: four first-round pairs, one second-round pair per half,
        /// and RED_BLUE for the two half winners.
        /// </summary>
        public enum VS_BY_8
        {
            VS_1P_2P,
            VS_3P_4P,
            VS_5P_6P,
            VS_7P_8P,
            VS_1G_2G,
            VS_3G_4G,
            VS_RED_BLUE,

            COUNT
        }

        /// <summary>
        /// One pairing's mark and observer button, plus the two players it last showed.
        /// </summary>
        public class VSInfo
        {
            public GameObject _vsMark;
            public GameObject _ObserverBtn;
            /// <summary>
            /// Starts at -1 so Observer refuses until SetActive has stored real account numbers.
            /// </summary>
            public long[] playersSeq = new long[2];

            public VSInfo(GameObject gameObject, GameObject obBtn)
            {
                _vsMark = gameObject;
                _ObserverBtn = obBtn;

                for(int i = 0; i < playersSeq.Length; ++i)
                {
                    playersSeq[i] = -1;
                }

                // The button is wired once here. The handler reads playersSeq at click time, so
                // later SetActive calls need no rewiring.
                UIEventListener.Get(_ObserverBtn).onClick = Observer;
            }

            public GameObject GameObject
            {
                get
                {
                    return _vsMark;
                }
            }

            /// <summary>
            /// Shows a toast if either account number is negative. Otherwise it asks for
            /// confirmation and, on OK, marks the next match update as immediate, targets the first
            /// player and requests the latest group table. SetMatchList_Observer consumes both
            /// fields on its next run.
            /// </summary>
            public void Observer(GameObject go)
            {
                for (int i = 0; i < playersSeq.Length; ++i)
                {
                    if (playersSeq[i] < 0)
                    {
                        PopupManager.ShowToastID("Tournament_14");
                        return;
                    }
                }

                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                    message = StringManager.Instance().GetString("Tournament_55"),
                    okAction = () =>
                    {
                        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
                        tournamentInfo.IsImmediatelyMatchUpdate = true;
                        tournamentInfo.observerTargetAccountSeq = playersSeq[0];
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
                    }
                });
            }
        }

        private GameObject[] _goRoot;
        /// <summary>
        /// Keys follow LineManager's scheme: the STATE_TYPE value, then the VS enum value as int.
        /// </summary>
        private Dictionary<int, Dictionary<int, VSInfo>> _goVSTable = new Dictionary<int, Dictionary<int, VSInfo>>();

        public VSManager(GameObject[] goRoot)
        {
            _goRoot = goRoot;
        }

        /// <summary>
        /// Runs once; each VSInfo constructor also wires its observer button, and a second run
        /// would throw on the duplicate keys.
        /// </summary>
        public void InitComponent()
        {
            _goVSTable.Add(2, new Dictionary<int, VSInfo>());
            int mainKey = 2;
            GameObject gameObjectTemp = _goRoot[mainKey];
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_1P_2P, new VSInfo(util.Find(gameObjectTemp, "vs/1p2pObj/1p_vs_2p"), util.Find(gameObjectTemp, "vs/1p2pObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_3P_4P, new VSInfo(util.Find(gameObjectTemp, "vs/3p4pObj/3p_vs_4p"), util.Find(gameObjectTemp, "vs/3p4pObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_5P_6P, new VSInfo(util.Find(gameObjectTemp, "vs/5p6pObj/5p_vs_6p"), util.Find(gameObjectTemp, "vs/5p6pObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_7P_8P, new VSInfo(util.Find(gameObjectTemp, "vs/7p8pObj/7p_vs_8p"), util.Find(gameObjectTemp, "vs/7p8pObj/btn_observer")));

            _goVSTable[mainKey].Add((int)VS_BY_8.VS_1G_2G, new VSInfo(util.Find(gameObjectTemp, "vs/1g2gObj/1g_vs_2g"), util.Find(gameObjectTemp, "vs/1g2gObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_3G_4G, new VSInfo(util.Find(gameObjectTemp, "vs/3g4gObj/3g_vs_4g"), util.Find(gameObjectTemp, "vs/3g4gObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_8.VS_RED_BLUE, new VSInfo(util.Find(gameObjectTemp, "vs/redblueObj/red_vs_blue"), util.Find(gameObjectTemp, "vs/redblueObj/btn_observer")));


            _goVSTable.Add(1, new Dictionary<int, VSInfo>());
            mainKey = 1;
            gameObjectTemp = _goRoot[mainKey];
            _goVSTable[mainKey].Add((int)VS_BY_4.VS_1P_2P, new VSInfo(util.Find(gameObjectTemp, "vs/1p2pObj/1p_vs_2p"), util.Find(gameObjectTemp, "vs/1p2pObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_4.VS_3P_4P, new VSInfo(util.Find(gameObjectTemp, "vs/3p4pObj/3p_vs_4p"), util.Find(gameObjectTemp, "vs/3p4pObj/btn_observer")));
            _goVSTable[mainKey].Add((int)VS_BY_4.VS_1G_2G, new VSInfo(util.Find(gameObjectTemp, "vs/1g2gObj/1g_vs_2g"), util.Find(gameObjectTemp, "vs/1g2gObj/btn_observer")));

            _goVSTable.Add(0, new Dictionary<int, VSInfo>());
            mainKey = 0;
            gameObjectTemp = _goRoot[mainKey];
            _goVSTable[mainKey].Add((int)VS_BY_2.VS_1P_2P, new VSInfo(util.Find(gameObjectTemp, "vs/1p2pObj/1p_vs_2p"), util.Find(gameObjectTemp, "vs/1p2pObj/btn_observer")));
        }

        /// <summary>
        /// Hides the vs layer on every root and each mark and button, so only pairings passed to
        /// SetActive afterwards can reappear.
        /// </summary>
        public void SetDeactive()
        {
            this.SetActiveVSRoot(false);

            for (int validType = (int)GUILeagueTournamentMatch.STATE_TYPE.FINAL; validType < (int)STATE_TYPE.COUNT; ++validType)
            {
                int count = 0;
                if (validType == (int)GUILeagueTournamentMatch.STATE_TYPE.FINAL)
                {
                    count = (int)VS_BY_2.COUNT;
                }
                else if (validType == (int)GUILeagueTournamentMatch.STATE_TYPE.SEMI_FINAL)
                {
                    count = (int)VS_BY_4.COUNT;
                }
                else if (validType == (int)GUILeagueTournamentMatch.STATE_TYPE.OTHER)
                {
                    count = (int)VS_BY_8.COUNT;
                }

                for (int i = 0; i < count; ++i)
                {
                    _goVSTable[validType][i]._vsMark.SetActive(false);
                    _goVSTable[validType][i]._ObserverBtn.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Toggles only the container; the individual marks keep their state, so StartingDirection
        /// can reveal the prepared marks in one step.
        /// </summary>
        public void SetActiveVSRoot(bool flag)
        {
            for (int i = 2; i > -1; i--)
            {
                util.Find(_goRoot[i], "vs").SetActive(flag);
                util.Find(_goRoot[i], "vs").SetActive(flag);
                util.Find(_goRoot[i], "vs").SetActive(flag);
            }
        }

        /// <summary>
        /// The pairing is live only when both players sit at the current tournament stage. The mark
        /// then shows when neither player is in a game, and the observer button when both are; if
        /// only one is playing, neither shows. The account numbers are stored even when both stay
        /// hidden.
        /// </summary>
        public void SetActive(VS_BY_8 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
        {
            bool isMatchingDone = true;

            _goVSTable[(int)STATE_TYPE.OTHER][(int)win].playersSeq[0] = player1.accountSeq;
            _goVSTable[(int)STATE_TYPE.OTHER][(int)win].playersSeq[1] = player2.accountSeq;

            // Example: both players at stage 2 while the tournament is at stage 2, both with
            // playingGame true, gives the button only.
            if (player1.stage == player2.stage &&
                player1.stage == GameGlobal.Instance()._leagueTournamentInfo.stage)
            {
                _goVSTable[(int)STATE_TYPE.OTHER][(int)win]._vsMark.SetActive(!player1.playingGame && !(player2.playingGame == isMatchingDone));
                _goVSTable[(int)STATE_TYPE.OTHER][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame == isMatchingDone));
            }
            else
            {
                _goVSTable[(int)STATE_TYPE.OTHER][(int)win]._vsMark.SetActive(false);
                _goVSTable[(int)STATE_TYPE.OTHER][(int)win]._ObserverBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Same rule as the 8-player overload, applied to the 4-player root's table.
        /// </summary>
        public void SetActive(VS_BY_4 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
        {
            bool isMatchingDone = true;

            _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].playersSeq[0] = player1.accountSeq;
            _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].playersSeq[1] = player2.accountSeq;

            if (player1.stage == player2.stage &&
                player1.stage == GameGlobal.Instance()._leagueTournamentInfo.stage)
            {
                _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._vsMark.SetActive(!player1.playingGame && !(player2.playingGame == isMatchingDone));
                _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame == isMatchingDone));
            }
            else
            {
                _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._vsMark.SetActive(false);
                _goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._ObserverBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Same rule, applied to the final's single pairing.
        /// </summary>
        public void SetActive(VS_BY_2 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
        {
            bool isMatchingDone = true;

            _goVSTable[(int)STATE_TYPE.FINAL][(int)win].playersSeq[0] = player1.accountSeq;
            _goVSTable[(int)STATE_TYPE.FINAL][(int)win].playersSeq[1] = player2.accountSeq;

            if (player1.stage == player2.stage &&
                player1.stage == GameGlobal.Instance()._leagueTournamentInfo.stage)
            {
                _goVSTable[(int)STATE_TYPE.FINAL][(int)win]._vsMark.SetActive(!player1.playingGame && !(player2.playingGame == isMatchingDone));
                _goVSTable[(int)STATE_TYPE.FINAL][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame == isMatchingDone));
            }
            else
            {
                _goVSTable[(int)STATE_TYPE.FINAL][(int)win]._vsMark.SetActive(false);
                _goVSTable[(int)STATE_TYPE.FINAL][(int)win]._ObserverBtn.SetActive(false);
            }
        }
    }
}
