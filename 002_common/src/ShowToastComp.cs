/*
 * Drives a lock marker and a toast from a range condition. IsLock reports locked when the chosen
 * user value falls inside the inclusive range in _info, and OnEnable applies that result to
 * _goLock each time the object is enabled.
 */
using UnityEngine;

public class ShowToastComp : MonoBehaviour 
{
	public string 			ToastKey	= "ShowToastCompDefaultKEY";
	public CONDITION_INFO	_info;
	public GameObject		_goLock;

	// 온에이블 될때마다 잠금 표시. 그렇게 해서 다른곳에서 계속 표시 갱신될 때 해당 오브젝트가 사용될 때만 갱신이 가능함.
	void OnEnable()
	{
		if( Application.isPlaying == false )
			return;

		if( _goLock == null )
			return;

		_goLock.SetActive( IsLock() );
	}

	public void ShowToast()
	{
		if( false == ResourceManager.IsReady() || string.IsNullOrEmpty( ToastKey ) )
			return;

		long minVal		= _info._minVal;
		// A minimum of 2 or more is shown as is; otherwise the value is one above the maximum, so
		// a range of 0 to 29 shows 30.
		long val		= minVal >= 2 ? minVal : _info._maxVal + 1;

		PopupManager.ShowToastID( ToastKey, val );
	}

	public bool IsLock()
	{
		// Outside play mode, without an info object, or for ALWAYS, the result is locked;
		// unmatched types and values outside the range are unlocked.
		if( Application.isPlaying == false )
			return true;

		if( _info == null )
			return true;

		switch( _info._type )
		{
		case CONDITION_TYPE.ALWAYS:
			return true;

		case CONDITION_TYPE.LEVEL_LIMIT:
			{
				long curVal		= util.GetUserLevel( GameGlobal.Instance().OwnerInfo.exp );
				if( _info._minVal <= curVal && curVal <= _info._maxVal )
					return true;
			}
			break;

		case CONDITION_TYPE.LP_LIMIT:
			{
				long curVal	= FriendManager.instance._RankInfoLadder.curWeekLadderPoint;
				if( _info._minVal <= curVal && curVal <= _info._maxVal )
					return true;
			}
			break;

		case CONDITION_TYPE.JOY_LIMIT:
			{
				// The joy amount is integer-divided by 100000000 before comparing, so the range is
				// given in those units.
				long curVal		= GameGlobal.Instance().WalletInfo.joy_value / 100000000;
				if( _info._minVal <= curVal && curVal <= _info._maxVal )
					return true;
			}
			break;

		case CONDITION_TYPE.VIP_LIMIT:
			{
				long curVal		= GameGlobal.Instance().curUserVipInfo.grade;
				if( _info._minVal <= curVal && curVal <= _info._maxVal )
					return true;
			}
			break;
		}

		return false;
	}
	
	
	public enum CONDITION_TYPE : int
	{
		ALWAYS,
		LEVEL_LIMIT,
		LP_LIMIT,
		JOY_LIMIT,
		VIP_LIMIT
	}
	
	[ System.Serializable ]
	public class CONDITION_INFO
	{
		public CONDITION_TYPE	_type;
		// ALWAYS 일경우 사용 안함.
		public long				_minVal;
		public long				_maxVal;
	}
}
