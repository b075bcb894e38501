/*
 * Manages the current room, its user slots and the owner's account-level data, and provides the
 * re-initialization entry point. Assigning RoomInfo replaces the slot array with fresh GameUser
 * objects sized by maxUserCount; UserAccountSetting later fills those slots and ClearRoom drops
 * them again. Init resets inventory, the data load flag, league and siege managers, coroutines and
 * session flags once a live instance exists. Most other members are plain property wrappers over
 * fields declared in GameGlobal_Info.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using Welmeza;
using ObveVik;
using Ev;

public partial class GameGlobal
{

	public GameUser[] Users
	{
		get { return _users; }
	}

	GameUser[]  _users = null;
	/// <summary>
	/// Replacing the owner object does not update room slots that UserAccountSetting already
	/// pointed at the old one.
	/// </summary>
	public USER_INFO OwnerInfo
	{
		get { return this._ownerInfo; }
		set { this._ownerInfo = value; }
	}

	public bool IsOwner(long playerId)
	{
		if( this._ownerInfo.accountSeq == playerId )
		{
			return true;
		}

		return false;
	}

	public ROOM_INFO RoomInfo
	{
		get { return this._roomInfo; }
		// Each assignment discards the previous slot array, so slot data set through
		// UserAccountSetting has to be applied again. Outside the tutorial it sets
		// IapPackageHelper's previous-match flag to true and inside it to false; with no current
		// scene message the flag is left as is.
		set
		{
			this._roomInfo = value;
			this._users = new GameUser[this._roomInfo.maxUserCount];

			for( int i = 0 ; i < this._roomInfo.maxUserCount ; ++i )
			{
				this._users[i] = new GameUser();
			}

            if( currentSceneMsg != null )
            {
                if( currentSceneMsg.IsPlayingTutorial() )
                {
                    // 튜토리얼에서는
                    IapPackageHelper._isPrevMatchPlayedForLimitInAppPackage = false;
                }
                else
                {
                    // 일반 플레이일 경우
                    IapPackageHelper._isPrevMatchPlayedForLimitInAppPackage = true;
                }
            }
		}
	}

	long _serverTime = 0L;
	long _resetTimeGift = 0L;	long _resetTimeJoyShield = 0L;

    public long _account_Seq = 0;
    public string _profileImage;
    public int _checkSum = 0;
    public string _ip;
    public int _port = 0;
    public int _gameDBNo = 0;
    public int connectedGameServerID;
    public bool _dbgAutoCreateUser = false;

    public float _total_billing_value = 0;
    public long _last_billing_date;

    public int  _observeTournamentID;
    public bool _check_target_ad;
    public bool _check_misc_ad;
    
    public long ServerTime
    {
        get { return this._serverTime; }
        set { this._serverTime = value; }
    }
    
    public long ResetTime_Gift
    {
        get { return this._resetTimeGift; }
        set { this._resetTimeGift = value; }
    }
    
    public long ResetTime_JoyShield
	{
		get { return this._resetTimeJoyShield; }
		set { this._resetTimeJoyShield = value; }
	}

    public WALLET_INFO WalletInfo
	{
		get { return _walletInfo; }
		set { this._walletInfo = value; }
    }

    public WALLET_INFO PrevWalletInfo
	{
		get { return this._prevWalletInfo; }
		set { this._prevWalletInfo = value; }
    }
    
    public USER_EQUIP_INFO EquipInfo
    {
        get { return _equipInfo; }
        set { _equipInfo = value; }
    }

    public USER_EQUIP_ITEM_SKILL_LIST_DECK SkillDeckInfo
    {
        get { return _skillDeckInfo; }
        set { _skillDeckInfo = value; }
    }

    public List<USER_INTER_LEAGUE_DATA> UserInterleagueDatas
    {
        get { return _userInterleagueDatas; }
        set { _userInterleagueDatas = value; }
    }


    public bool IsGuildHired()
    {
        if( _mercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED )
            return true;

        return false;
    }


    USER_MERCENARY_INFO _mercenaryInfo = new USER_MERCENARY_INFO();
    public USER_MERCENARY_INFO MercenaryInfo
    {
        get { return _mercenaryInfo; }
        set { _mercenaryInfo = value; }
    }




    USER_INVENTORY_COUNT _inventoryCount = new USER_INVENTORY_COUNT();
    public USER_INVENTORY_COUNT InventoryCount
    {
        get { return _inventoryCount; }
        set { _inventoryCount = value; }
    }

    Inventory _inventory = new Inventory();
    public Inventory Inventory
    {
        get { return this._inventory; }
        set { this._inventory = value; }
    }


    AllMall _allMall = new AllMall();
	public AllMall AllMall
	{
		get { return this._allMall; }
		set { this._allMall = value; }
	}

    /// <summary>
    /// Searches the singleton's slots for a matching account sequence. It needs RoomInfo to have
    /// been set, because the slot array is null before that and after ClearRoom.
    /// </summary>
    public bool IsRoomUser(long seq)
    {
        for (int i = 0; i < GameGlobal.Instance().Users.Length; i++)
        {
            GameUser user = GameGlobal.Instance().Users[i];

            if( user._userInfo.accountSeq == seq )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Zeroes only the counts, state and play type; mapID and the other room fields keep their
    /// values. Users returns null afterwards.
    /// </summary>
    public void ClearRoom()
    {
        this._roomInfo.nowUserCount = 0;
        this._roomInfo.maxUserCount = 0;
        this._roomInfo.state        = 0;
        this._roomInfo.playType     = 0;

        //이전에 클래스를 만들수 있으니 null로 강제 초기화
        if( this._users != null )
        {
            for( int i = 0; i < this._users.Length; ++i )
            {
                this._users[i] = null;
            }

            this._users = null;
        }
    }

	/// <summary>
	/// Returns at once while _instance is unset; otherwise it clears the listed managers and flags
	/// and finishes with stopping the ping watchdog and ClearVariables.
	/// </summary>
	public void Init()
	{
		if( GameGlobal._instance == null )
		{
			return;
		}
        
		if( this.Inventory != null )
		{
			this.Inventory.InitInventory();
		}

		if (DataManager.instance != null)
		{
			DataManager.instance.isLoad = false;
		}


        if (this._completeItemManager != null)
        {
            this._completeItemManager.Clear();
        }


		InterleagueManager.instance.ClearAll();
		SiegeManager.instance.ClearAll();

		util.ClearSingleCoroutine();

        // The whole league object is set to null only when both info and timeInfo are present;
        // partly filled data is kept.
        if (_leagueTournamentInfo != null && _leagueTournamentInfo.info != null && _leagueTournamentInfo.timeInfo != null)
        {
            GameGlobal.Instance()._leagueTournamentInfo = null;       // 시즌 데이터 초기화 - 로그아웃시 현재 시즌 정보가 보이는걸 방지
        }

		StopWaitNextPing( );
        ClearVariables();
	}
    
    void ClearVariables()
    {
        // Assigning _PopupCnt ignores the value. Its setter only asks GUIManager to disable empty
        // popup pivots, and only outside the game scene once resources are ready.
        _PopupCnt = 0;
        lastDisplayedBuffEvent = Define.DAY_BUFF_EVENT.DAY_BUFF_BEGIN;
        _lackPropertyPreviousSequence = LACK_PROPERTY_PREVIOUS_SEQUENCE.NONE;
		_IsImageNoticeShowed = false;
        _RestoreItemExcuted = false;

        _skillMixFeverData.Clear();
        _QuickMatch._Use = false;

		_BegginerMatchGuideState = BEGGINER_MATCH_GUIDE_STATE.NONE;

		_storymodeInfo.Clear();
		StorymodeManager.Instance.StopAllCoroutines();

		_isShowDismissMercenary = false;
    }
}//end class
