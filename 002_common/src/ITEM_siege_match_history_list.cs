/*
 * Fills one siege match history row: the match number, the opponent's nickname or an AI label, and
 * a win or lose mark.
 */
using UnityEngine;

public class ITEM_siege_match_history_list : MonoBehaviour
{
	#region component
	class Comp
	{
		public MojitoLocalize _mllNum;
		public UILabel _lblName;
		public GameObject _goNameAi;
		public GameObject _goWin;
		public GameObject _goLose;
	}
	#endregion
	#region private
	Comp _c = new Comp();
	bool _initComponent = false;
	#endregion

	#region method
	private void InitComponent()
	{
		_c._mllNum = util.GetComponent<MojitoLocalize>(gameObject, "lb_num");
		_c._lblName = util.GetComponent<UILabel>(gameObject, "lb_name");
		_c._goNameAi = util.Find(gameObject, "lb_name_ai");
		_c._goWin = util.Find(gameObject, "win");
		_c._goLose = util.Find(gameObject, "lose");
	}

	public void Initialize(POPUP_siege_popup_match_history.DATA data, int matchNum)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		// An opponent counts as AI when missing or when its user_seq is not positive; AI rows show
		// the AI label instead of a name.
		bool bAi = !(data._enemy != null && data._enemy.user_seq > 0);
		_c._mllNum.Set(matchNum);
		_c._goNameAi.SetActive(bAi);
		_c._lblName.gameObject.SetActive(!bAi);
		// win 1 shows the win mark, 0 the lose mark, and any other value neither.
		_c._goWin.SetActive(data._user.win == 1);
		_c._goLose.SetActive(data._user.win == 0);

		if (!bAi)
		{
			UserInfo userInfo = SiegeManager.instance._dicUserInfo.Get(data._enemy.user_seq);
			// The nickname comes from the siege user dictionary and is empty when the user is not
			// found.
			_c._lblName.text = (userInfo == null) ? string.Empty : userInfo.nickname;
		}
	}
	#endregion
}
