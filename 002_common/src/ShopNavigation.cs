/*
 * Bottom navigation bar that links the shop screens. Create instantiates the prefab and adds this
 * component, and Initialize must follow. Initialize records the highlighted state, fills _dicBtn
 * and the click handlers, and checks once whether any topaz mall items exist. It then hides the
 * bar and starts CoWaitAndPlay, which shows the bar after the delay and refreshes the highlight
 * and both locks. Each button starts a DirectMoveManager move tagged SHOP_NAVIGATION, except
 * topaz, which shows a toast when no topaz items existed at initialisation.
 */
using GodLib;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopNavigation : MonoBehaviour
{
	/// <summary>
	/// Maps each navigation state to its button object; it stays empty until InitComponent runs, so
	/// RefreshBtnOn does nothing before Initialize.
	/// </summary>
	public	Dictionary< GUIManager.SHOP_NAVI_STATE, GameObject >	_dicBtn	= new Dictionary< GUIManager.SHOP_NAVI_STATE, GameObject >();
	private GUIManager.SHOP_NAVI_STATE	_state;

	private GameObject 				_goPivot;
	private GameObject				_goBtn;
	private UIAnchor				_anchor;
	private bool					_isExistTopazItem;

	public static ShopNavigation Create( Transform trParent )
	{
		GameObject go	= ResourceManager.Load( "Prefab/SHOP_NAVIGATION" ) as GameObject;
		GameObject inst	= ResourceManager.Instantiate( go, trParent, trParent.gameObject.layer, false );
		return inst.AddComponent< ShopNavigation >();
	}


	void InitComponent()
	{
		_goPivot		= util.Find( gameObject, "AnchorBottom/pivot" );
		_goBtn			= util.Find( _goPivot, "menu" );
		_anchor			= util.GetComponent< UIAnchor >( gameObject, "AnchorBottom" );

		// Cleared first because Add throws on a duplicate key; this keeps a repeated InitComponent
		// from failing here.
		_dicBtn.Clear();
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.JOYMALL		   , util.Find( _goBtn, "btn_joymall"	 	, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.CHARACTER	   , util.Find( _goBtn, "btn_character"	 	, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.SKILL		   , util.Find( _goBtn, "btn_skillcard" 	, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.DICE_DUST	   , util.Find( _goBtn, "btn_dicedust"		, false ) );

		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.SHOP_CASH	   , util.Find( _goBtn, "btn_shop"			, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.GOODS		   , util.Find( _goBtn, "btn_goods"			, false ) );

		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.POWDER_MALL	   , util.Find( _goBtn, "btn_flourshop"		, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.LUXURY		   , util.Find( _goBtn, "btn_luxury"		, false ) );
		_dicBtn.Add( GUIManager.SHOP_NAVI_STATE.SHOP_TOPAZ	   , util.Find( _goBtn, "btn_topaz"			, false ) );

		UIEventListener.Get( util.Find( _goBtn, "btn_joymall"	 	, false ) ).onClick		= OnButton_btn_joymall;
		UIEventListener.Get( util.Find( _goBtn, "btn_character"	 	, false ) ).onClick		= OnButton_btn_character;
		UIEventListener.Get( util.Find( _goBtn, "btn_skillcard" 	, false ) ).onClick		= OnButton_btn_skillcard;
		UIEventListener.Get( util.Find( _goBtn, "btn_dicedust"		, false ) ).onClick		= OnButton_btn_dicedust;

		UIEventListener.Get( util.Find( _goBtn, "btn_shop"			, false ) ).onClick		= OnButton_btn_shop;
		UIEventListener.Get( util.Find( _goBtn, "btn_goods"			, false ) ).onClick		= OnButton_btn_goods;

		UIEventListener.Get( util.Find( _goBtn, "btn_flourshop"		, false ) ).onClick		= OnButton_btn_mystic_powder;
		UIEventListener.Get( util.Find( _goBtn, "btn_luxury"		, false ) ).onClick		= OnButton_btn_luxury_mall;
		UIEventListener.Get( util.Find( _goBtn, "btn_topaz"			, false ) ).onClick		= OnButton_btn_topaz_mall;

		List< MALL_INFO > listMallInfo	= GameGlobal.Instance().AllMall.GetMallInfoList( Define.MALL_TYPE.MALL_TYPE_TOPAZ, 0 );
		// Read only here, so the topaz lock and toast reflect the mall list at initialisation, not
		// later changes.
		_isExistTopazItem				= 0 < listMallInfo.Count;
	}

	public void Initialize( float waitSec, GUIManager.SHOP_NAVI_STATE state )
	{
		_state			= state;
		InitComponent();

		util.RedepthPanel( GetComponent< UIPanel >(), 5 );
		// The pivot stays hidden until CoWaitAndPlay has waited waitSec; stopping first keeps a
		// second Initialize from running two coroutines.
		_goPivot.SetActive( false );
		StopCoroutine( "CoWaitAndPlay" );
		StartCoroutine( "CoWaitAndPlay", waitSec );
	}

	// 레터박스 동글도 SmoothSpring을 쓰고있어 의도하지 않는 동작을 할 수 있기 때문에
	// 보통 이동 끝나는 시점 체크가 되었을 시 호출이 되는데.
	// 네비게이션은 레터박스 이동 없이 버튼 클릭해서 바로 들어오기때문에 에니메이션 끌올리는게 불가능.
	// 약간 딜레이를 줬다가 올려주도록 처리.
	IEnumerator CoWaitAndPlay( float waitSec )
	{
		// 1) 우선 기존 애니메이션 끝 지점에서 끌어 내리기.
		_anchor.enabled			= false;
		yield return null;
		// The anchor ends this step disabled and stays that way through the wait, until the pivot
		// is shown and it is enabled again in step 3.
		_anchor.enabled			= true;
		_anchor.enabled			= false;

		// 2) 일정 시간 대기
		yield return new WaitForSeconds( waitSec );

		// 3) 다시 끌어올리기
		_goPivot.SetActive( true );
		_anchor.enabled			= false;
		_anchor.enabled			= true;


		// The highlight and locks are refreshed only after the delay, once the bar is visible.
		RefreshBtnOn();
		RefreshLevelLock();
		RefreshTopazLock();

		SoundManager.instance.PlayEffect("FX_Tray_On");
	}

	// 켜진 버튼 표시
	public void SetNavigationBtnOn( GUIManager.SHOP_NAVI_STATE state )
	{
		_state			= state;
		RefreshBtnOn();
	}

	public void RefreshBtnOn()
	{
		var iter = _dicBtn.GetEnumerator();
		while( iter.MoveNext() )
		{
			// Each button's on child is active only for the current state, so exactly one button
			// is highlighted when the state is in the map.
			util.Find( iter.Current.Value, "on", false ).SetActive( _state == iter.Current.Key );
		}
	}


	// 레벨 락 표시
	void RefreshLevelLock()
	{
		GameObject goLock		= util.Find( _dicBtn[ GUIManager.SHOP_NAVI_STATE.GOODS ], "level_lock" );

		if( goLock != null )
		{
			ContentLevelLimitInfo info	= DataManager.instance.GetContentLevelLimitInfo( Define.CONTENT_LEVEL_LIMIT.LL_GOODS );

			// Without limit data, the lock object is left as it was.
			if( info == null )
				return;

			// The active state comes from util.IsUserLevelLocked, while the level shown comes from
			// the limit info.
			goLock.SetActive( util.IsUserLevelLocked( GameGlobal.SCENE.SCENE_GOODS ) );
			util.SetLevelLock( goLock, info.limitLevel );
		}
		else
			MLog.LogError( "RefreshLevelLock goLockGoods null" );
	}

	// 보유테블릿 체크 락 표시
	void RefreshTopazLock()
	{
		GameObject goLock		= util.Find( _dicBtn[ GUIManager.SHOP_NAVI_STATE.SHOP_TOPAZ ], "level_lock" );

		if( goLock != null )
		{
			// Locked exactly when no topaz mall item was found at initialisation.
			goLock.SetActive( !_isExistTopazItem );
		}
		else
			MLog.LogError( "RefreshLevelLock goLockTopaz null" );
	}

	/// <summary>
	/// The handlers below differ only in the DIRECT_MOVE_TYPE target they pass.
	/// </summary>
	void OnButton_btn_joymall( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.JOY_MALL ); 
	}
	void OnButton_btn_character( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.CHARACTER_DRAW ); 
	}
	void OnButton_btn_skillcard( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_DRAW ); 
	}
	void OnButton_btn_dicedust( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.DICE_DRAW ); 
	}

	void OnButton_btn_shop( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.SHOP ); 
	}
	void OnButton_btn_goods( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.GOODS_DRAW ); 
	}

	void OnButton_btn_mystic_powder( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.POWDER_MALL ); 
	}

	void OnButton_btn_luxury_mall( GameObject go )
	{
		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.LUXURY_SHOP ); 
	}

	void OnButton_btn_topaz_mall( GameObject go )
	{
		// The button stays clickable while locked, so the empty case shows the shop_0795 toast
		// instead of moving.
		if( _isExistTopazItem == false )
		{
			PopupManager.ShowToastID( "shop_0795" );
			return;
		}

		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.SHOP_TOPAZ ); 
	}
}
