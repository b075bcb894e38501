/*
 * Shows a user portrait with sex and frame overlays and a national flag, and can react to clicks
 * on the frame. Initialize must run first, because it fills the private Comp with the child
 * references that every other method reads. Refresh loads the textures for a user sequence and
 * stores it in _userSeq. The click handler later passes that value either to _cbClick or to a user
 * info popup. SetEmpty and ShowUserInfoPopupFlag switch the frame collider on and off, and that
 * collider is what gates clicking.
 */
using UnityEngine;

// 이미지와 국적 표시 성별 표시 구성 
public class ITEM_UserPic : MonoBehaviour
{
	// 메커니즘별 구분 분기 처리를 위한. 참고용으로 된 타입.
	public enum TYPE
	{
		FRIEND, RANK, GUILD, ETC, MERCENARY, INTERLEAGUE
	}

	/// <summary>
	/// Child references looked up once by path under the item's root; the collider comes from the
	/// frame child and starts disabled.
	/// </summary>
	private struct Comp
	{
		public UITexture	_texImg;
		public UITexture	_texSex;
		public UITexture	_texFrame;
		public UITexture	_texNationalFlag;
		public GameObject	_goNationalFlag;
		public BoxCollider	_boxCollider;

		public void Initialize( GameObject go )
		{
			_texImg				= util.GetComponent< UITexture >( go, "Texture", false );
			_texSex				= util.GetComponent< UITexture >( go, "frame/sex", false );
			_texFrame			= util.GetComponent< UITexture >( go, "frame/frame", false );
			_texNationalFlag	= util.GetComponent< UITexture >( go, "national_flag/flag", false );
			_goNationalFlag		= util.Find( go, "national_flag", false );

			GameObject goFrame = util.Find( go, "frame", false );
			_boxCollider	= goFrame.GetComponent< BoxCollider >();

			if( _boxCollider != null )
				_boxCollider.enabled = false;
		}
	}

	private Comp		_c;

	[System.NonSerialized]
	public System.Action< long >	_cbClick;

	[System.NonSerialized]
	public long						_userSeq;

	public void Initialize()
	{
		_c = new Comp();
		_c.Initialize( gameObject );

		// SetEmpty turns the click collider off, so it is switched back on right after; a freshly
		// initialised item is clickable.
		SetEmpty();
		ShowUserInfoPopupFlag( true );
	}

	public void Refresh( long userSeq, int mcc )
	{
		_userSeq				= userSeq;

		// A sequence of -1 clears all four textures and returns, leaving the flag object's active
		// state as it was.
		if( userSeq == -1 )
		{
			_c._texImg.mainTexture					= null;
			_c._texNationalFlag.mainTexture			= null;
			_c._texFrame.mainTexture				= null;
			_c._texSex.mainTexture					= null;

			return;
		}

		util.SetUserPicFromCache( _c._texImg, _c._texSex, _c._texFrame, userSeq );

		// An mcc of -1 hides the flag object; any other value shows it and loads the matching
		// flag.
		_c._goNationalFlag.SetActive( mcc != -1 );

		if( mcc != -1 )
			util.SetNationalFlag( _c._texNationalFlag, mcc, false );
	}

	// 화살표 표시 및 성별에 따른 표시 설정.
	public void SetArrow( bool enable, bool isLeft, int sex )
	{
		GameObject go_arrow				= util.Find( gameObject, "arrow", true );

		if( go_arrow == null )
			return;

		GameObject go_arrow_left		= util.Find( go_arrow, "left", false );
		GameObject go_arrow_right		= util.Find( go_arrow, "right", false );

		go_arrow_left.SetActive( isLeft == false );
		go_arrow_right.SetActive( isLeft == true );

		// The arrow object that is shown (right when isLeft is true) is the one whose sex icons
		// are set; a sex value outside the three listed types hides all three icons.
		GameObject arrow				= isLeft ? go_arrow_right : go_arrow_left;
		GameObject go_Neutral_icon		= util.Find( arrow, "arrow", false );
		GameObject go_Male				= util.Find( arrow, "arrow_male", false );
		GameObject go_Female			= util.Find( arrow, "arrow_female", false );
		go_Neutral_icon.SetActive( sex == (int)Define.SEX_TYPE.SEX_TYPE_PRIVATE );
		go_Male.SetActive( sex == (int)Define.SEX_TYPE.SEX_TYPE_MALE );
		go_Female.SetActive( sex == (int)Define.SEX_TYPE.SEX_TYPE_FEMALE );
	}

	// 유저정보 팝업 표시 유무
	public void ShowUserInfoPopupFlag( bool flag )
	{
		if( _c._boxCollider == null )
			return;
		
		if( flag == false )
		{
			_c._boxCollider.enabled = false;
		}
		else
		{
			_c._boxCollider.enabled = true;

			UIEventListener.Get( _c._boxCollider.gameObject ).onClick = OnButton_btn_click;
		}		
	}

	private void OnButton_btn_click( GameObject go )
	{
		// A set _cbClick replaces the default user info popup; both receive the sequence stored by
		// the last Refresh.
		if( _cbClick == null )
		{
			PopupInfo	info	= new PopupInfo();
			info.popupType		= PopupManager.POPUPTYPE.USER_INFO;
			info.arg			= _userSeq;

			PopupManager.Instance.ShowPopup( info );
		}
		else
			_cbClick( _userSeq );
	}

	// 빈 상태를 표시하는 경우.
	public void SetEmpty()
	{
		UtilForNGUI.SetTexture2( _c._texImg, "Sprite/ingame_portrait/ingame_Img_user_00" );
		UtilForNGUI.SetTexture2( _c._texNationalFlag, "Sprite/natinal_flag/f_Global" );
		_c._texFrame.mainTexture			= null;
		_c._texNationalFlag.mainTexture		= null;
		_c._texSex.mainTexture				= null;
		ShowUserInfoPopupFlag( false );
	}

	public void SetNationalFlagOnOff( bool isOn )
	{
		_c._goNationalFlag.SetActive( isOn );
	}
}
