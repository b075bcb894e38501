/*
 * Holds the bracket lines for all three bracket sizes and plays their reveal. InitComponent maps
 * each line enum value to its object under the line_red or line_blue container of the matching
 * root. It also groups the lines' Animation components into four layers: backgrounds, first-win
 * lines, second-win lines and red/blue lines. The owner clears everything with SetDeactive and
 * turns on winners through the SetActive overloads. StartingDirection then replays only the lines
 * that ended up on, one layer at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GUILeagueTournamentMatch : UIRootEx
{
    public class LineManager
    {
        /// <summary>
        /// Line indices for the 2-player root; the same values are the inner keys of
        /// _goLineTable[0].
        /// </summary>
        public enum LINE_BY_2
        {
            WIN_1P = 0,
            WIN_2P = 1,

            COUNT
        }
        /// <summary>
        /// For the 4-player root: four first-round lines plus one line per half for the second win.
        /// </summary>
        public enum LINE_BY_4
        {
            WIN_1P = 0,
            WIN_2P = 1,
            WIN_3P = 2,
            WIN_4P = 3,

            WIN_1G = 4,
            WIN_2G = 5,

            COUNT
        }
        /// <summary>
        /// For the 8-player root. The values run 0..13 in declaration order: eight P lines, four G
        /// lines, then RED and BLUE.
        /// </summary>
        public enum LINE_BY_8
        {
            WIN_1P,
            WIN_2P,
            WIN_3P,
            WIN_4P,
            WIN_5P,
            WIN_6P,
            WIN_7P,
            WIN_8P,

            WIN_1G,
            WIN_2G,
            WIN_3G,
            WIN_4G,

            WIN_RED,
            WIN_BLUE,

            COUNT
        }

        private GameObject[] _goRoot;
        /// <summary>
        /// The outer key is the STATE_TYPE value (0 final, 1 four-player, 2 eight-player); the
        /// inner key is the line enum value cast to int.
        /// </summary>
        private Dictionary<int, Dictionary<int, GameObject>> _goLineTable = new Dictionary<int, Dictionary<int, GameObject>>();

        /// <summary>
        /// Animation layers 0..3, played in order by StartingDirection: line backgrounds, first-win
        /// lines, second-win lines and the red/blue lines.
        /// </summary>
        private Dictionary<int, List<Animation>> _animationList = new Dictionary<int, List<Animation>>();

        public LineManager(GameObject[] goRoot)
        {
            _goRoot = goRoot;
        }

        /// <summary>
        /// Must run once before any other call; a second run throws because Add rejects keys that
        /// already exist.
        /// </summary>
        public void InitComponent()
        {
            //8키 라인
            _goLineTable.Add(2, new Dictionary<int, GameObject>());
            int mainKey = 2;
            GameObject gameObjectTemp = _goRoot[mainKey];
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_1P, util.Find(gameObjectTemp, "line_red/1p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_2P, util.Find(gameObjectTemp, "line_red/2p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_3P, util.Find(gameObjectTemp, "line_red/3p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_4P, util.Find(gameObjectTemp, "line_red/4p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_1G, util.Find(gameObjectTemp, "line_red/1g_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_2G, util.Find(gameObjectTemp, "line_red/2g_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_RED, util.Find(gameObjectTemp, "line_red/red_win"));

            // Blue side of the 8-player root: the 3G/4G lines and players 5–8.
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_3G, util.Find(gameObjectTemp, "line_blue/3g_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_4G, util.Find(gameObjectTemp, "line_blue/4g_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_5P, util.Find(gameObjectTemp, "line_blue/5p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_6P, util.Find(gameObjectTemp, "line_blue/6p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_7P, util.Find(gameObjectTemp, "line_blue/7p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_8P, util.Find(gameObjectTemp, "line_blue/8p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_8.WIN_BLUE, util.Find(gameObjectTemp, "line_blue/blue_win"));

            //4키 라인
            _goLineTable.Add(1, new Dictionary<int, GameObject>());
            mainKey = 1;
            gameObjectTemp = _goRoot[mainKey];
            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_1P, util.Find(gameObjectTemp, "line_red/1p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_2P, util.Find(gameObjectTemp, "line_red/2p_win"));
            // In the 4-player root, the second-win lines are the side-wide red_win and blue_win
            // objects.
            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_1G, util.Find(gameObjectTemp, "line_red/red_win"));

            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_3P, util.Find(gameObjectTemp, "line_blue/3p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_4P, util.Find(gameObjectTemp, "line_blue/4p_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_4.WIN_2G, util.Find(gameObjectTemp, "line_blue/blue_win"));

            //2키 라인
            _goLineTable.Add(0, new Dictionary<int, GameObject>());
            mainKey = 0;
            gameObjectTemp = _goRoot[mainKey];
            // In the final root, each player's win line is the whole red or blue side line.
            _goLineTable[mainKey].Add((int)LINE_BY_2.WIN_1P, util.Find(gameObjectTemp, "line_red/red_win"));
            _goLineTable[mainKey].Add((int)LINE_BY_2.WIN_2P, util.Find(gameObjectTemp, "line_blue/blue_win"));

            
            _animationList.Clear();
            _animationList.Add(0, new List<Animation>());
            _animationList[0].Clear();
            for (int i = 0; i < (int)STATE_TYPE.COUNT; ++i)
            {
                _animationList[0].Add(util.GetComponent<Animation>(_goRoot[i], "line_bg"));
            }

            _animationList.Add(1, new List<Animation>());
            _animationList[1].Clear();
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_1P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_2P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_3P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_4P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_5P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_6P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_7P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[2][(int)LINE_BY_8.WIN_8P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[1][(int)LINE_BY_4.WIN_1P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[1][(int)LINE_BY_4.WIN_2P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[1][(int)LINE_BY_4.WIN_3P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[1][(int)LINE_BY_4.WIN_4P].GetComponent<Animation>());
            // The final's two lines join layer 1 with the first-win lines, since a single win
            // decides the final.
            _animationList[1].Add(_goLineTable[0][(int)LINE_BY_2.WIN_1P].GetComponent<Animation>());
            _animationList[1].Add(_goLineTable[0][(int)LINE_BY_2.WIN_2P].GetComponent<Animation>());

            _animationList.Add(2, new List<Animation>());
            _animationList[2].Clear();
            _animationList[2].Add(_goLineTable[2][(int)LINE_BY_8.WIN_1G].GetComponent<Animation>());
            _animationList[2].Add(_goLineTable[2][(int)LINE_BY_8.WIN_2G].GetComponent<Animation>());
            _animationList[2].Add(_goLineTable[2][(int)LINE_BY_8.WIN_3G].GetComponent<Animation>());
            _animationList[2].Add(_goLineTable[2][(int)LINE_BY_8.WIN_4G].GetComponent<Animation>());
            _animationList[2].Add(_goLineTable[1][(int)LINE_BY_4.WIN_1G].GetComponent<Animation>());
            _animationList[2].Add(_goLineTable[1][(int)LINE_BY_4.WIN_2G].GetComponent<Animation>());

            _animationList.Add(3, new List<Animation>());
            _animationList[3].Clear();
            _animationList[3].Add(_goLineTable[2][(int)LINE_BY_8.WIN_RED].GetComponent<Animation>());
            _animationList[3].Add(_goLineTable[2][(int)LINE_BY_8.WIN_BLUE].GetComponent<Animation>());
        }

        /// <summary>
        /// Hides the three containers on every root and every individual line, so later SetActive
        /// calls start from a clean state.
        /// </summary>
        public void SetDeactive()
        {
            this.SetActiveLine(false);

            for (int validType = (int)STATE_TYPE.FINAL; validType < (int)STATE_TYPE.COUNT; ++validType)
            {
                int count = 0;
                if (validType == (int)STATE_TYPE.FINAL)
                {
                    count = (int)LINE_BY_2.COUNT;
                }
                else if (validType == (int)STATE_TYPE.SEMI_FINAL)
                {
                    count = (int)LINE_BY_4.COUNT;
                }
                else if (validType == (int)STATE_TYPE.OTHER)
                {
                    count = (int)LINE_BY_8.COUNT;
                }

                for (int i = 0; i < count; ++i)
                {
                    _goLineTable[validType][i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Turns a line on but never back off. The G, RED and BLUE lines are checked for several
        /// players, and a later false check must not undo an earlier win. A call with false on a
        /// hidden line leaves it hidden.
        /// </summary>
        public void SetActive(LINE_BY_8 win, bool flag)
        {
            if (_goLineTable[(int)STATE_TYPE.OTHER][(int)win].activeSelf == true)
            {
                return;
            }

            _goLineTable[(int)STATE_TYPE.OTHER][(int)win].SetActive(flag);
        }

        public void SetActive(LINE_BY_4 win, bool flag)
        {
            if (_goLineTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].activeSelf == true)
            {
                return;
            }

            _goLineTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].SetActive(flag);
        }

        public void SetActive(LINE_BY_2 win, bool flag)
        {
            if (_goLineTable[(int)STATE_TYPE.FINAL][(int)win].activeSelf == true)
            {
                return;
            }

            _goLineTable[(int)STATE_TYPE.FINAL][(int)win].SetActive(flag);
        }

        /// <summary>
        /// Toggles the line_red, line_blue and line_bg containers on all three roots, not the
        /// individual lines.
        /// </summary>
        public void SetActiveLine(bool flag)
        {
            for (int i = 2; i > -1; i--)
            {
                util.Find(_goRoot[i], "line_red").SetActive(flag);
                util.Find(_goRoot[i], "line_blue").SetActive(flag);
                util.Find(_goRoot[i], "line_bg").SetActive(flag);
            }
            
        }

        /// <summary>
        /// Shows the containers, then snapshots which animated lines are currently on in each layer
        /// and hides them. A second pass re-enables and plays them layer by layer, waiting 0.6 s
        /// after each non-empty layer unless immediate. Because line_bg was just turned on, layer 0
        /// always picks up all three backgrounds, while layers with no lit line add no delay.
        /// </summary>
        public IEnumerator StartingDirection(bool immediately)
        {
            this.SetActiveLine(true);

            Dictionary<int, List<Animation>> possiblelList = new Dictionary<int, List<Animation>>();
            int depth = 0;


            var iter = _animationList.GetEnumerator();

            while(iter.MoveNext())
            {
                possiblelList.Add(depth, new List<Animation>());

                var i = iter.Current.Value.GetEnumerator();
                while (i.MoveNext())
                {
                    Animation animation = i.Current;

                    if (animation.gameObject.activeSelf)
                    {
                        possiblelList[depth].Add(animation);
                        animation.gameObject.SetActive(false);
                    }
                }
                depth++;
            }

            // Replays the snapshot, turning each line on just before playing its animation.
            iter = possiblelList.GetEnumerator();
            while (iter.MoveNext())
            {
                var animationIter = iter.Current.Value.GetEnumerator();
                while (animationIter.MoveNext())
                {
                    Animation animation = animationIter.Current;

                    animation.gameObject.SetActive(true);
                    animation.Play();
                }

                if (!immediately)
                {
                    if (0 < iter.Current.Value.Count)
                    {
                        yield return new WaitForSeconds(0.6f);
                    }
                }
            }

            yield return null;
        }
    }
}
