/*
 * Draws one row of the siege match list: either a waiting-line marker, or a defender slot on the
 * left and an attacker slot on the right. Initialize looks up child objects only once, stores the
 * owner and UI data, and hides the row when the data is null. Refresh works out, for each slot,
 * whether it is empty, AI or matching, and passes those flags to the nested Item. The observer and
 * history buttons read the same stored _data to join the last match or open a user's match
 * history.
 */
using UnityEngine;

public class ITEM_siege_match_list : MonoBehaviour
{
	// CacheComponent
	private GUIsiegematch _owner;
	/// <summary>
	/// Set after the first InitComponent, so child lookups and click bindings are not repeated when
	/// Initialize runs again on the same row.
	/// </summary>
	private bool _initComponent = false;
	private Comp _c = new Comp();

	/// <summary>
	/// Cached objects for one user slot; InitComponent must run before Refresh, because Refresh
	/// uses every field without a null check.
	/// </summary>
	private class Item
	{
		public GameObject _go;
		public GameObject _goInfo;
		public GameObject _goUserAi;
		public GameObject _goUserPlayer;
		public GameObject _goDie;
		public GameObject _goBtnHistory;
		public GameObject _goBgMatch;
		public GameObject _goBgWait;
		public ITEM_UserPic _userPic;
		public UILabel _lblPoint;
		public UILabel _lblName;

		/// <summary>
		/// Child paths are fixed under pivot/front. The user picture lives in a PrefabInstance,
		/// which must be initialized before its Instance is read.
		/// </summary>
		public void InitComponent(GameObject go)
		{
			_go = go;
			_goInfo = util.Find(_go, "pivot/front");
            _goBgMatch = util.Find(_go, "pivot/front/bg_match");
            _goBgWait = util.Find(_go, "pivot/front/bg_waiting");
            
			_goUserAi = util.Find(_go, "pivot/front/ai");
			_goUserPlayer = util.Find(_go, "pivot/front/player_info");
			_goDie = util.Find(_go, "pivot/front/lose");
			_goBtnHistory = util.Find(_go, "pivot/front/btn_history");

			PrefabInstance pi = util.GetComponent<PrefabInstance>(_goUserPlayer, "PI_User");
			pi.Initialize();
			_userPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
			_userPic.Initialize();
			_lblPoint = util.GetComponent<UILabel>(_goUserPlayer, "lb_score");
			_lblName = util.GetComponent<UILabel>(_goUserPlayer, "lb_name");
		}

		/// <summary>
		/// isEmpty hides the whole info block. isAi shows the AI block and hides the player info
		/// and the history button. isMatch switches between the match and waiting backgrounds. The
		/// lose mark appears only for a non-null user who is not alive.
		/// </summary>
		public void Refresh(GUIsiegematch.USER_DATA userData, bool isAi, bool isMatch, bool isEmpty)
		{
			_goInfo.SetActive(!isEmpty);
			_goUserAi.SetActive(isAi);
			_goUserPlayer.SetActive(!isAi);
			_goBgMatch.SetActive(isMatch);
			_goBgWait.SetActive(!isMatch);
			_goDie.SetActive((userData != null && !userData.IsAlive()));
			_goBtnHistory.SetActive(!isAi);

			// A null user stops after the visibility flags, so the labels keep whatever text they
			// had before.
			if (userData == null)
			{
				return;
			}

			// The nickname and picture come from SiegeManager's user cache, looked up by _userSeq.
			// If that user is not cached, the labels also keep their old text.
			UserInfo userInfo = SiegeManager.instance._dicUserInfo.Get(userData._userSeq);
			if (userInfo == null)
			{
				return;
			}

			_userPic.Refresh(userInfo.userkey, userInfo.mcc);

			_lblName.text = userInfo.nickname;
			_lblPoint.text = StringManager.Instance().GetStringThousandMarking(userData._point);
		}
	}

	private class Comp
	{
		public GameObject _goBtnObserver;
		public GameObject _goLine;
		public Item _itemLeft = new Item();
		public Item _itemRight = new Item();
	}
	///////////////////////////////////////////////////////////////////////////////////////////
	public GUIsiegematch.UI_DATA _data { get; private set; }

	/// <summary>
	/// The history buttons are found again under each item's root so each one can get its own
	/// side's click handler.
	/// </summary>
	void InitComponent()
	{
		_c._itemLeft.InitComponent(util.Find(gameObject, "left_user"));
		_c._itemRight.InitComponent(util.Find(gameObject, "right_user"));

		_c._goBtnObserver = util.Find(gameObject, "observer/btn_observer");
		_c._goLine = util.Find(gameObject, "waite");

		UIEventListener.Get(_c._goBtnObserver).onClick = OnButton_btn_ovserver;
		UIEventListener.Get(util.Find(_c._itemLeft._go, "pivot/front/btn_history")).onClick = OnButton_btn_left;
		UIEventListener.Get(util.Find(_c._itemRight._go, "pivot/front/btn_history")).onClick = OnButton_btn_right;
	}

	public void Initialize(GUIsiegematch owner, GUIsiegematch.UI_DATA data)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		_owner = owner;
		_data = data;
        
		// A null data hides the row and skips Refresh, so Refresh never sees a null _data.
		gameObject.SetActive((data == null) ? false : true);
		if (data != null)
		{
			Refresh();
		}
	}

	/// <summary>
	/// Everything is switched off first and then turned back on as needed, so a reused row never
	/// shows slots left over from earlier data.
	/// </summary>
	void Refresh()
	{
		_c._goBtnObserver.SetActive(_data.IsMatching());

		_c._goLine.SetActive(false);
		_c._itemLeft._go.SetActive(false);
		_c._itemRight._go.SetActive(false);

		// A line row shows only the marker and returns before any slot logic runs.
		if (_data._isLine)
		{
			_c._goLine.SetActive(true);
			return;
		}

		_c._itemLeft._go.SetActive(true);
		_c._itemRight._go.SetActive(true);

		bool l_isEmpty__l = false;
		bool l_isAi__l = false;
		bool l_isMach__l = false;

		// The left slot is empty only when there is no defender and the attacker exists but is not
		// matching. It is flagged AI and matching when there is no defender and the attacker is
		// matching. Example: defender null and attacker matching gives the left slot the AI block
		// on the match background.
		l_isEmpty__l = _data._userDefense == null && _data._userOffense != null && _data._userOffense.IsMatching() == false;
		l_isAi__l = _data._userDefense == null && _data._userOffense != null && _data._userOffense.IsMatching() == true;
		l_isMach__l = _data._userDefense == null && _data._userOffense != null && _data._userOffense.IsMatching() == true;
		_c._itemLeft.Refresh(_data._userDefense, l_isMach__l, l_isAi__l, l_isEmpty__l);
        
        
		// The right slot mirrors the left: its flags depend on whether the attacker is missing and
		// on the defender's matching state.
		l_isEmpty__l = _data._userOffense == null && _data._userDefense != null && _data._userDefense.IsMatching() == false;
		l_isAi__l = _data._userOffense == null && _data._userDefense != null && _data._userDefense.IsMatching() == true;
		l_isMach__l = _data._userOffense == null && _data._userDefense != null && _data._userDefense.IsMatching() == true;
		_c._itemRight.Refresh(_data._userOffense, l_isMach__l, l_isAi__l, l_isEmpty__l);
        
	}

	/// <summary>
	/// Watches the first entry of _lstRecord for whichever side has a user, checking the defender
	/// first. With no record, nothing happens.
	/// </summary>
	void OnButton_btn_ovserver(GameObject go)
	{
		if (_data.IsMatching() == false)
		{
			return;
		}

		GUIsiegematch.USER_DATA userData = _data._userDefense == null ? _data._userOffense : _data._userDefense;
		common.dto.match_record lastMatch = userData._lstRecord.Get(0);
		if (lastMatch == null)
		{
			return;
		}

		ObserverHelper.JoinForObserver(ObserverHelper.TYPE.SIEGE, lastMatch.server_id, lastMatch.game_start_time, lastMatch.room_id);
	}

	/// <summary>
	/// The left history button opens the history for the defender's seq, and the right button does
	/// the same for the attacker.
	/// </summary>
	void OnButton_btn_left(GameObject go)
	{
		if (_data._userDefense == null)
		{
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SIEGE_MATCH_HISTORY, arg = _data._userDefense._userSeq });
	}

	void OnButton_btn_right(GameObject go)
	{
		if (_data._userOffense == null)
		{
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SIEGE_MATCH_HISTORY, arg = _data._userOffense._userSeq });
	}
}
