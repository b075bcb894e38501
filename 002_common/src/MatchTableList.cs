/*
 * Wraps one player card in the bracket. Initialize resolves the picture, labels and markers once;
 * SetDate loads a player and resets the red, blue and off markers; SetRedBlue and SetOff then
 * restyle the card. On each redraw the calls must follow that order, because SetDate undoes what
 * the other two set.
 */
using UnityEngine;

public partial class GUILeagueTournamentMatch : UIRootEx
{
    public class MatchTableList
    {
        public UnityEngine.Animation Animation { get; set; }
        private GameObject gameObject;
        /// <summary>
        /// The player last passed to SetDate; the owner reads it to find cards and to compare
        /// stages.
        /// </summary>
        public USER_TOURNAMENT_PLAYER_INFO _tournamentPlayerInfo;

        private ITEM_UserPic _item_user_pic;

        private GameObject _goAbstain;
        private GameObject _goRedLine;
        private GameObject _goBlueLine;
        private GameObject _goOff;
        private UILabel _lblName;
        private UILabel _lblGuild;

        public MatchTableList(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        /// <summary>
        /// True when the loaded player's accountSeq is positive. An empty slot shows the abstain
        /// marker, and SetOff shrinks it in every case.
        /// </summary>
        private bool _isSetPlayer = false;

        public void Initialize()
        {
            PrefabInstance piUser = util.GetComponent<PrefabInstance>(gameObject, "pivot/front/PI_User");
            _item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(piUser.Instance);
            _item_user_pic.Initialize();

            _goAbstain = util.Find(gameObject, "pivot/front/abstain");

            _goRedLine = util.Find(gameObject, "pivot/front/line_red");
            _goRedLine.SetActive(true);
            _goBlueLine = util.Find(gameObject, "pivot/front/line_blue");
            _goBlueLine.SetActive(true);
            _goOff = util.Find(gameObject, "pivot/front/off");

            _lblName = util.GetComponent<UILabel>(gameObject, "pivot/front/Name_Label");
            _lblGuild = util.GetComponent<UILabel>(gameObject, "pivot/front/Guild_Label");

            Animation = util.GetComponent<Animation>(gameObject);
        }

        public void SetDate(USER_TOURNAMENT_PLAYER_INFO tournamentPlayerInfo)
        {
            _tournamentPlayerInfo = tournamentPlayerInfo;

            _isSetPlayer = (0 < _tournamentPlayerInfo.accountSeq) ? true : false;

            if (_isSetPlayer)
            {
                _item_user_pic.Refresh(_tournamentPlayerInfo.accountSeq, _tournamentPlayerInfo.mcc);
            }
            else
            {
                _item_user_pic.SetEmpty();
            }


            _goAbstain.SetActive(!_isSetPlayer);

            _goRedLine.SetActive(false);
            _goBlueLine.SetActive(false);
            _goOff.SetActive(false);

            // The text is a prefix string, the level derived from exp, a space, and then the
            // nickname decoded from bytes.
            _lblName.text = StringManager.Instance().GetString("s1130") + DataManager.instance.ExpToUserLevel(_tournamentPlayerInfo.exp) + " " +
                Utility.ByteToString(_tournamentPlayerInfo.nickName);
            _lblGuild.text = Utility.ByteToString(_tournamentPlayerInfo.guildName);
        }

        public void SetRedBlue(bool isRed)
        {
            _goRedLine.SetActive(isRed == true);
            _goBlueLine.SetActive(!(isRed == true));
        }

        /// <summary>
        /// 상대방의 스테이지와 비교하여 스테이지 작으면 DISABLE 보이게 함.
        /// </summary>
        /// <param name="opponentStage"></param>
        public void SetOff(int opponentStage)
        {
            // A stage falls as a player wins, so a lower opponent stage means the opponent won.
            // With own stage 3 and opponent stage 2, the card is marked off and shrunk to 0.8; an
            // equal or higher opponent stage restores full size.
            if (!_isSetPlayer)
            {
                _goRedLine.SetActive(false);
                _goBlueLine.SetActive(false);

                _item_user_pic.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else if (opponentStage < _tournamentPlayerInfo.stage)
            {
                _goOff.SetActive(true);
                _goRedLine.SetActive(false);
                _goBlueLine.SetActive(false);

                _item_user_pic.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else
            {
                _goOff.SetActive(false);

                _item_user_pic.gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
