/*
 * A member list row showing the picture, level, nickname, donation points, grade icons, a stamp
 * mark, and either the online state or the time since last login. The components are gathered into
 * a Comp holder on the first Initialize. Every later call overwrites the fields from the given
 * member, while a null member only hides the stamp and leaves the other fields as the previous
 * member set them.
 */
using UnityEngine;

public class ITEM_guild_member_list : MonoBehaviour
{
	/// <summary>
	/// Groups the looked-up child components so all of them are reached through _c.
	/// </summary>
	class Comp
	{
		public UILabel _lblLevel = null;
		public UILabel _lblNickName = null;
		public UILabel _lblLastConnectedTime = null;
		public MojitoLocalize _mllDonatePoint = null;
		public GameObject _goConnectOn = null;
		public GameObject _goIcoMaster = null;
		public GameObject _goIcoAdmin = null;
		public ITEM_UserPic _itemUserPic = null;
		public GameObject _goStamp = null;
	}

	private GuildUserInfo _userInfo = null;
	private bool _initialized = false;
	private Comp _c = new Comp();

	private void InitComponent()
	{
		_c._goStamp = util.Find(this.gameObject, "stamp");
		// The stamp starts hidden and appears only when a member's stamp is still valid.
		_c._goStamp.SetActive(false);

		PrefabInstance piBasic = util.GetComponent<PrefabInstance>(this.gameObject, "PI_IMG");
		_c._itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(piBasic.Instance);
		_c._itemUserPic.Initialize();

		_c._lblLevel = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		_c._lblNickName = util.GetComponent<UILabel>(gameObject, "lv_name/name");
		_c._lblNickName.UseArial = true;
		_c._lblLastConnectedTime = util.GetComponent<UILabel>(gameObject, "label_time");
		_c._mllDonatePoint = util.GetComponent<MojitoLocalize>(gameObject, "lv_name/donate_point");
		_c._goConnectOn = util.Find(gameObject, "label_time_on");
		_c._goIcoMaster = util.Find(gameObject, "lv_name/ico_master");
		_c._goIcoAdmin = util.Find(gameObject, "lv_name/ico_admin");
	}

	public void Initialize(GuildUserInfo info)
	{
		if (false == _initialized)
		{
			InitComponent();
			_initialized = true;
		}

		_userInfo = info;

		if (null == _userInfo)
		{
			_c._goStamp.SetActive(false);
			return;
		}

		_c._itemUserPic.Refresh(_userInfo.account_seq, _userInfo.mcc);
		// The stamp shows only while stamp_time is later than TimeManager.NowDayTime(); an equal
		// value hides it.
		_c._goStamp.SetActive(_userInfo.stamp_time > TimeManager.NowDayTime());

		int level = DataManager.instance.ExpToUserLevel(_userInfo.exp);
		_c._lblLevel.text = level.ToString();
		_c._lblNickName.text = _userInfo.nickname;
		// Donation points are given thousand marks before being passed to the localized label.
		var point = StringManager.Instance().GetStringThousandMarking(_userInfo.donate_point);
		_c._mllDonatePoint.Set(point);
		_c._goIcoMaster.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
		_c._goIcoAdmin.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);

		// Exactly one of the on marker and the last-connected label is visible. The elapsed text
		// is only computed when the member is offline, so an online member's hidden label keeps
		// its earlier text.
		var isOn = _userInfo.IsOn();
		_c._goConnectOn.SetActive(isOn);
		_c._lblLastConnectedTime.gameObject.SetActive(false == isOn);
		if (isOn == false)
		{
			var dirfMsec = TimeManager.GetCurrntUTCTime() - _userInfo.login_time;
			dirfMsec = System.Math.Max(0, dirfMsec);
			var lastConnect = StringManager.Instance().TimeToStrMinBefore(dirfMsec);
			_c._lblLastConnectedTime.text = StringManager.Instance().GetSpecialString("COMMUNITY_LAST_CONNECTED_TIME", lastConnect);
		}
	}
}
