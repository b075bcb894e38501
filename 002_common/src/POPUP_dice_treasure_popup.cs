using System.Collections.Generic;
using GodLib;
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a dice's star grade, its treasure rewards and the charge timer, and sends the claim
/// request once the timer runs out.
/// </summary>
public class POPUP_dice_treasure_popup : POPUP_Base
{
	#region VARIABLES
	// 로직 처리를 위한 변수
	private int						_itemInfoID;				// 보면 안되는거 가지고 쓰기
	private USER_ITEM_DICE			_userItemDice;

	private ITEM_DICE				_itemDice;							// 결국 ItemInfo참조하기

	// UI 고정, 컴포넌트 처리
	// 왼쪽 상단
	private UIGrid					_gridStar;
	private TextureGuider			_textureGuider;
	private UITexture[]				_txtrStar							= new UITexture[6];

	private UITexture				_textureImgDice;
	private UILabel					_lblDiceName;
	private UILabel					_lblOpenCondition;					// 개방조건

	// 오른쪽 타이머 관련 UI
	private UITexture[]				_textureRewardItem					= new UITexture[MAX_ITEM_COUNT];
	private UILabel[]				_lblRewardName						= new UILabel[MAX_ITEM_COUNT];
	private const int MAX_ITEM_COUNT								= 4;
	private UILabel					_lblTimeReward;

	private UIButton[]				_btnClaim;
	private UILabel					_lblClaimLabel;
	private UnityEngine.GameObject	_goEff_btn_active;

	private UIEventListener			_uiEventClaim;
	#endregion VARIABLES

	#region COMPONENT
	/// <summary>
	/// 컴포넌트 할당 함수
	/// Prefab내부 오브젝트들을 할당해주는 함수
	/// </summary>
	private void InitComponent()
	{
		// 왼쪽
		_gridStar							= util.GetComponent<UIGrid>(					gameObject, "LeftInfo/StarInfo/Stars",			false	);
		_textureGuider						= util.GetComponent<TextureGuider>(				gameObject, "LeftInfo/StarInfo/Stars",			false	);
		// Six star textures are looked up by two-digit names, 01 through 06.
		for (int i = 0; i < 6; ++i)
			_txtrStar[i]					= util.GetComponent<UITexture>(					gameObject, string.Format("LeftInfo/StarInfo/Stars/{0:00}", i + 1),			false	);

		_textureImgDice						= util.GetComponent<UITexture>(					gameObject, "LeftInfo/Dice/img_dice",			false	);
		_lblDiceName						= util.GetComponent<UILabel>(					gameObject, "LeftInfo/DiceName/lblDiceName",	false	);
		_lblOpenCondition					= util.GetComponent<UILabel>(					gameObject, "RightInfo/tit_bg/lblOpenCondition",	false	);

		// 오른쪽
		for(int i = 0; i < MAX_ITEM_COUNT; ++i)
		{
			_textureRewardItem[i]			= util.GetComponent<UITexture>(gameObject,		string.Format("RightInfo/RewardItems/Reward{0}/textureItem", i),		false);
			_lblRewardName[i]				= util.GetComponent<UILabel>(gameObject,		string.Format("RightInfo/RewardItems/Reward{0}/name/Label", i),			false);
		}
		_lblTimeReward						= util.GetComponent<UILabel>(					gameObject, "RightInfo/Timer/lblTime",			false	);

		_btnClaim							= util.GetComponents<UIButton>(					gameObject, "btnClaim");
		_lblClaimLabel						= util.GetComponent<UILabel>(					gameObject, "btnClaim/label",					false	);
		_goEff_btn_active					= util.Find(gameObject, "eff_btn_active",										false	);

		_uiEventClaim						= UIEventListener.Get(util.Find(gameObject, "btnClaim")									);

		UIEventListener.Get(util.Find(gameObject, "btnClose")			).onClick				= OnButton_btnClose;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");

		_cbClickBackBoard						= OnButton_btnClose;

	}
	#endregion COMPONENT

	#region OVERRIDE

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// 로직에 필요한 준비 -준비캡
		_itemInfoID							= (int)_PopupInfo.arg;

		Refresh();
	}
	#endregion
	public void Refresh()
	{
		_userItemDice						= GameGlobal.Instance().Inventory.GetDice(_itemInfoID);

		// 왼쪽 UI 세팅 - 주사위 이미지, 주사위 이름
		_itemDice							= DataManager.instance._itemDiceMap[_itemInfoID];
		if (_itemDice == null)
			return;
		SetUI_Title();
		_lblDiceName.text					= StringManager.Instance().GetString(_itemDice.nameIndex);


		// 컨테이너에서 얻음 일단은 shop에서 가져옴.
		string texName						= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, _itemDice.prefabName);
		UtilForNGUI.SetTexture2(_textureImgDice, texName);
				
		// 왼쪽 UI - 별 갯수 및 이름/
		// 여기서 보유하고 있는 기보유 인포를 가지고오는게 아니라, 해당 클래스에서 보유하고 있는 정보를 가지고 오는 것으로 해야함
		int grade							= GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID);
		SetUI_StarCount(grade);

		// 오른쪽 UI - 보상 관련
		SetUI_RightInfo();

		// 보상 타이머
		SetUI_ClaimTimer();


	}

	#region SetUI
	private void SetUI_Title()
	{
		_lblOpenCondition.text				= StringManager.Instance().GetSpecialString(																										// 구분값
																"DICE_TREASURECUBE",																															// 기본 string - DICE_TREASURECUBE
																DataManager.instance._itemDiceMap[_itemInfoID].rewardUnlockGrade	/* 이건 로직 처리 */																		);
	}
	private void SetUI_RightInfo()
	{
		// 보상정보를 받아 세팅한다.
		List<DICE_REWARD_INFO> rewardItemInfoList					= DataManager.instance.GetDiceTreasureRewardItem(_itemDice.rewardIndex);
		for(int i = 0; i < rewardItemInfoList.Count; ++i)
		{
			UtilForNGUI.SetTexture2(									_textureRewardItem[i],		rewardItemInfoList[i].displayResource							);

			string itemCountString = rewardItemInfoList[i].rewardItemInfo.reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo());
			// Reward type 4 uses the short money format; every other type uses culture-formatted
			// "N0" grouping.
			if (rewardItemInfoList[i].rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
				itemCountString = StringManager.Instance().GetSimpleStringFromMoney(rewardItemInfoList[i].rewardItemInfo.reward_iteminfo_value);
			_lblRewardName[i].text					= itemCountString;
		}		
	}
	
	/// <summary>
	/// Set Claim Timer 
	/// 주사위 보상 타이머 세팅 함수
	/// </summary>
	private void SetUI_ClaimTimer()
	{
		// 구매한 주사위 기간이 지났어도 타이머가 보여질 수 있도록 _userItemDice.getTime은 체크하지 않음
		if(_userItemDice == null)
		{
			SetUI_ClaimButton(false,false);
		}
		else
		{
			// 보상 무한 등록하는 문제를 해결하기 위해 Clmaim버튼을 잠시 추가
			if (_userItemDice.enchant_value +  1L <  _itemDice.rewardUnlockGrade)
			{
				SetUI_ClaimButton(false, false);
			}
			else
			{
				// 타이머는 항상 돌아감.
				// 코루틴을 다시 시작해주어야 타이머가 갱신됨.
				if( _userItemDice.reward_limittime <= 0 )
				{
					SetUI_ClaimButton( true );
				}
				else
				{
					// Time left is limittime plus the charge time, minus the VIP discount, minus
					// now; this test is its negation, so a positive value here means the charge
					// has run out.
					if (TimeManager.GetCurrntUTCTime() - _userItemDice.reward_limittime + (_itemDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice) > 0)
					{
						SetUI_ClaimButton(false);
						// Stopped by name, so a timer that is already running ends before the new one
						// starts.
						StopCoroutine("TimeReward_Timer");	// 로직용이라 계속 돌려두는게 안좋을 수 있음
						StartCoroutine("TimeReward_Timer");
					}
					else
					{
						SetUI_ClaimButton( true );
					}
				}
			}
		}
	}

	private IEnumerator TimeReward_Timer()
	{
		while(true)
		{
			// Recomputed each second from the current UTC time so the label tracks the clock; at 0
			// or below the claim is enabled and the loop ends.
			long remainTime			= _userItemDice.reward_limittime + (_itemDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice) - TimeManager.GetCurrntUTCTime();
			_lblTimeReward.text		= StringManager.Instance().TimeToStrHMS(remainTime);
			if(remainTime <= 0L)
			{
				SetUI_ClaimButton( true );
				yield break;
			}

			yield return new WaitForSeconds(1f);
		}
	}
	/// <summary>
	/// Enable true이면 받기 가능, false이면 받기 불가능 상태
	/// </summary>
	private void SetUI_ClaimButton(bool val, bool isRewardUnLock = true)
	{
		if(val)
		{
			_lblTimeReward.text					="00:00:00";
			UtilForNGUI.SetButtonEnable(		_btnClaim,				true															);						// 받기 버튼
			_uiEventClaim.onClick				= OnButton_btnClaim;
			_lblClaimLabel.text					= StringManager.Instance().GetString("b1083");
			_goEff_btn_active.SetActive(		true															);						// 이펙트
		}
		// 구매한 주사위 타이머 보여지도록 - 기간 1년이라 6개월 내에 보상받을 수 없기 때문
		else if(!val && !isRewardUnLock)
		{
			// Shown when there is no dice or the grade is too low: no timer, a disabled button
			// whose tap closes the popup, and a different label.
			_lblTimeReward.text					="--:--:--";
			UtilForNGUI.SetButtonEnable(		_btnClaim,				false														);						// 못받기 버튼
			_uiEventClaim.onClick				= OnButton_btnClose;
			_lblClaimLabel.text					= StringManager.Instance().GetString("b1216");
			_goEff_btn_active.SetActive(				false														);						// 이펙트
		}
		else
		{
			UtilForNGUI.SetButtonEnable(		_btnClaim,				false														);						// 못받기 버튼
			_uiEventClaim.onClick				= OnButton_btnClose;
			_lblClaimLabel.text					= StringManager.Instance().GetString("b1083");
			_goEff_btn_active.SetActive(				false														);						// 이펙트
		}
	}
	/// <summary>
	/// set user star count
	/// 주사위 별 갯수 세팅 함수
	/// </summary>
	private void SetUI_StarCount(int grade)
	{
		// Assumes the current scene root is GUIdice; any other root makes this null and the next
		// line throws.
		GUIdice guiDice = GameGlobal.Instance().currentSceneMsg._CurrentRoot as GUIdice;
		guiDice.SetUIFormat_StarCount(grade, _textureGuider, _txtrStar, _gridStar);
	}
	#endregion SetUI

	#region EVENTS
	public void OnButton_btnClose(GameObject btnobj)
	{
		if(_PopupInfo.okAction != null)
			_PopupInfo.okAction();

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btnClaim(GameObject btnObj)
	{
		if(_userItemDice == null)
		{
			GodLib.MLog.LogError("없는데 보내면 안되지..");
		}
		else
		{
			// Saves the claimed dice seq in the game-wide state before sending the reward request.
			GameGlobal.Instance()._lasgTreasureSeq	= _userItemDice.seq;
			NetworkProcess.Instance().Send_CG_REWARD_DICE(_userItemDice.seq);
		}
	}
	#endregion
}
