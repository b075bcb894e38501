/*
 * Shows one line of the siege result popup: a user's nickname and game points. A user not found in
 * SiegeManager's cache gets an empty name, and the points are still shown.
 */
using UnityEngine;

public class ITEM_siege_popup_result_list : MonoBehaviour
{
	// CacheComponent
	private class Comp
	{
		public UILabel _lblName;
		public UILabel _lblPoint;
	}
	private Comp _c = new Comp();
	private bool _initComponent = false;

	void InitComponent()
	{
		_c._lblName = util.GetComponent<UILabel>(gameObject, "my/label_name");
		_c._lblPoint = util.GetComponent<UILabel>(gameObject, "my/siege_point/label");
	}

	public void Initialize(common.dto.siege_result data)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		UserInfo userInfo = SiegeManager.instance._dicUserInfo.Get(data.user_seq);
		
		_c._lblName.text = (userInfo == null) ? string.Empty : userInfo.nickname;
		_c._lblPoint.text = StringManager.Instance().GetStringThousandMarking(data.game_point);
	}
}
