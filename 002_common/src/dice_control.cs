/*
 * Drives the dice-roll interface for each turn: it builds the roll buttons, their lock overlays,
 * the my-turn alert and the dice-number display from the UI root, then reacts to turn changes,
 * pauses, timeouts and throws reported through ingame_main. Init must run before LoadPrefab, and
 * SetupDice or ChangeTurn must pick a current roll button before any method reads it. The current
 * button (main or second dice) is tracked as a pair with its lock. The stored dice count and the
 * consecutive-doubles counter decide which button type, labels and voice clips appear. A timed
 * coroutine throws the dice automatically when a turn runs out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;


public class dice_control : MonoBehaviour {

	/// <summary>
	/// Owner controller set by Init; almost every method dereferences it, so Init has to come
	/// first.
	/// </summary>
	private ingame_main _main;
	private DiceManager _diceManager;
	private GameObject _diceNumRoot;
	private GameObject _myTurnAlert;
	private GameObject _rollBtn;
	private GameObject _btnLock;
	private GameObject _secondRollBtn;
	private GameObject _secondBtnLock;
	private Animation _successControlAni;

	
	/// <summary>
	/// Points at either _rollBtn or _secondRollBtn, and every assignment sets _goCurrentRollLock to
	/// the matching lock in the same step, so showing and locking always act on the same button.
	/// </summary>
	private GameObject _goCurrentRoll;
	private GameObject _goCurrentRollLock; 
	private GameObject _effSkillTurn;


	/// <summary>
	/// -1 until a count is received; assigning through CurrentDiceCount rather than this field also
	/// refreshes the block toll UI.
	/// </summary>
	private int _currentDiceCount = -1;
	/// <summary>
	/// Length of the current run of doubles: -1 means the last throw was not a double, 1 or more
	/// counts consecutive doubles; a turn passing to another player resets it to -1.
	/// </summary>
	private int _diceDoubleCount = -1;
	/// <summary>
	/// Mirrors the last OnPauseTurn flag; while true it freezes the turn timer and makes ButtonLock
	/// do nothing.
	/// </summary>
	private bool _isPausedTurn = false;

	/// <summary>
	/// Timeouts counted by ProcessLimitTime; when it reaches 2, auto play is switched on instead of
	/// throwing. It is not reset in this class.
	/// </summary>
	private int _autoThrowCount = 0;

	public void Init(ingame_main main){
		_main = main;
	}

	/// <summary>
	/// Both roll buttons are created under AnchorBottom and start hidden with their locks hidden;
	/// the second one is flagged through SetSecondDiceInfo(true). Needs _main from Init for the UI
	/// root and the map's roll button prefab path.
	/// </summary>
	public void LoadPrefab(){
		GameObject bottomRoot = util.Find(_main.GetUIRoot() , "AnchorBottom" , false);

		_rollBtn = NGUITools.AddChild(bottomRoot , ResourceManager.Load<GameObject>("Prefab/" + _main.MapBaseInfo.rollBtnPrefabPath));
		_rollBtn.SetActive(false);
		_btnLock = util.FindChildRecursive(_rollBtn.transform , "lock_roll" , false).gameObject;
		_btnLock.SetActive(false);

		_secondRollBtn = NGUITools.AddChild(bottomRoot , ResourceManager.Load<GameObject>("Prefab/INGAME_BTN_ROLL_SECOND"));
		_secondRollBtn.GetComponent<UIMessageRollBTN>().SetSecondDiceInfo(true);
		_secondRollBtn.SetActive(false);
		_secondBtnLock = util.FindChildRecursive(_secondRollBtn.transform , "lock_roll" , false).gameObject;
		_secondBtnLock.SetActive(false);


		_myTurnAlert = util.FindChildRecursive(_main.GetUIRoot().transform , "INGAME_UI_EFFECT_MYTURN" , false).gameObject;
		_myTurnAlert.SetActive(false);

		_diceNumRoot = util.FindChildRecursive(_main.GetUIRoot().transform , "INGAME_DICE_NUM" , false).gameObject;
		_diceNumRoot.SetActive(false); 

		_successControlAni = util.FindChildRecursive(_main.GetUIRoot().transform, "Roll_btn_point", false).gameObject.GetComponent<Animation> ();

		// The DiceManager lives on this same GameObject and handles all dice setup, throwing and
		// hiding for this class.
		_diceManager = gameObject.AddComponent<DiceManager>();

		_effSkillTurn = util.Find(bottomRoot , "Skill_bottom/eff_start_turn" , false); 
	}


	public GameObject EffSkillTurn{
		get{return _effSkillTurn;}
	}


	/// <summary>
	/// The setter has a side effect: every assignment, even of the same value, calls
	/// ShowBlockTollUIByDice(true), so ChangeTurn and ChangeDiceCount both refresh that UI.
	/// </summary>
	public int CurrentDiceCount{
		get{ return _currentDiceCount; }
		set{ 
			_currentDiceCount = value;
			_main.ShowBlockTollUIByDice(true);
		}
	}


	public UIMessageRollBTN GetUIMessageRollBTN(){
		return _goCurrentRoll.GetComponent<UIMessageRollBTN> ();
	}	


	public int DiceDoubleCount{
		get{ return _diceDoubleCount;}
		set{ _diceDoubleCount = value;}
	}

	public int AutoThrowCount{
		get{return _autoThrowCount;}
		set{_autoThrowCount = value;}
	}

	/*인게임*/
	public void ChangeTurn(Int64 from, Int64 to , int diceId , int diceCount , int enableSecondDice){ 

		// Only a real turn change clears the doubles run, so a repeat turn for the same player
		// keeps DoubleDiceAtPrevTurn true; the my-turn alert plays only when the owner now holds
		// the turn and the turn direction is enabled.
		if(from != to){
			_diceDoubleCount = -1;
			if(_main.IsOwnerTurn() && _main.UseMyTurnDirection == true){
				StartCoroutine(VisibleUIMyTurnAlert());
			}
		}

		CurrentDiceCount = diceCount ;


		// GetPlayers returns a dictionary keyed by account id, so an unknown id makes this indexer
		// throw KeyNotFoundException.
		ingame_main.Player pl = _main.GetPlayers()[to];
		pl.EnableSecondDice = enableSecondDice;

		// The current button is chosen only for the local player: the main button by default, the
		// second button when enableSecondDice is -1 and diceId equals a positive equipped
		// second-dice id. Example: equipped second dice 7, diceId 7, enableSecondDice -1, so the
		// second button becomes current.
		if(_main.CurrentMyPlayerID == to){
			_goCurrentRoll = _rollBtn;
			_goCurrentRollLock = _btnLock;
			_rollBtn.GetComponent<UIMessageRollBTN>().EnableChangeButton(enableSecondDice);

			if(enableSecondDice == -1 && pl.EquipInfo.secondDice.iteminfo_dice_ID > 0 && pl.EquipInfo.secondDice.iteminfo_dice_ID == diceId){				
				_goCurrentRoll = _secondRollBtn;
				_goCurrentRollLock = _secondBtnLock;
				_secondRollBtn.GetComponent<UIMessageRollBTN>().EnableChangeButton(enableSecondDice);
			}
				
		}

		// Both buttons end hidden here; the current one is shown later by OnPauseTurn,
		// ButtonEnable or the Change*Dice methods.
		_rollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(false, UIMessageRollBTN.BTN_TYPE.DOUBLE);
		_secondRollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(false, UIMessageRollBTN.BTN_TYPE.DOUBLE);

		_goCurrentRoll.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(false, UIMessageRollBTN.BTN_TYPE.DOUBLE); 
	}

	/// <summary>
	/// Shows the doubles alert over the player whose turn starts when the previous throw was a
	/// double, then forwards to its GamePlayer; returns null.
	/// </summary>
	public util.Synchronizer OnGetTurn(object obj){
		ingame_main.Player player = (ingame_main.Player)obj;
		if(DoubleDiceAtPrevTurn()){
			_main.GetCharAlert(player.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_DICE_DOUBLE" , 2f);
		}
			
		GamePlayer playInfo = _main.GetPlayInfo(player.AccountId());
		playInfo.OnGetTurn ();
		return null;
	}

	public util.Synchronizer OnLostTurn(object obj){
		ingame_main.Player player = (ingame_main.Player)obj;
		GamePlayer playInfo = _main.GetPlayInfo(player.AccountId());
		playInfo.OnLostTurn ();
		return null;
	}

	/// <summary>
	/// Records the pause flag and forwards it. Only on resume does it work out, by turn phase,
	/// whether the locks must be lifted; activeButton becomes false whenever they must.
	/// </summary>
	public util.Synchronizer OnPauseTurn(object obj , bool bIs){
		
		ingame_main.Player player = (ingame_main.Player)obj;
		_isPausedTurn = bIs;

		GamePlayer playInfo = _main.GetPlayInfo (player.AccountId ());
		playInfo.OnPauseTurn (bIs);

		if (bIs == false) {
			bool activeButton = true;

			// Before the skill phase, for a manual owner turn with no skill card visible,
			// activeButton stays true only while a charm activation popup is showing. If the
			// button is not yet active, it is shown, the skill-turn effect is turned on when
			// ProcessSkillCardActive reports true, and the type is picked from the dice count.
			if (_main.CurTurnPhase == ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE) {

				if (_main.IsAutoPlay == false && _main.IsOwnerTurn ()) {

					if (_main.SkillHud.VisibleSkillCard == null) {

						if (_main.UIMsgCharm != null) {
							if (_main.UIMsgCharm.IsShowCharmActivePopup () == false) { 
								activeButton = false;
							}
						} else {
							activeButton = false;
						}

					}

					if (IsActive () == false) {
						if ( _main.SkillHud.ProcessSkillCardActive() == true){
							if(_effSkillTurn.activeSelf == false){
								_effSkillTurn.SetActive(true);
							} 
						}
						_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN(true, UIMessageRollBTN.BTN_TYPE.DOUBLE);
						// Two dice give DOUBLE. One die gives FORTUNE on a good block, MISERY on a
						// bad block and SINGLE otherwise. Other counts keep the type set by
						// VisibleUIRollBTN. ChangeDiceCount, ChangeMainDice and ChangeSecondDice
						// repeat this mapping.
						if (CurrentDiceCount == 2) {
							_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.DOUBLE);
						} else if (CurrentDiceCount == 1) {
							ingame_main.Player myPlayer = _main.GetPlayer (_main.CurrentMyPlayerID);
							if (myPlayer != null) {
								ingame_main.Block myPlayerBlock = _main.GetBlock (myPlayer.CurrentBlockId ());
								if (_main.IsGoodBlock (myPlayerBlock.BlockType ()) == true) {
									_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.FORTUNE);
								} else if (_main.IsBadBlock (myPlayerBlock.BlockType ()) == true) {
									_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.MISERY);
								} else {
									_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.SINGLE);
								}
							}
						} 
					}
				}
					
			} else if(_main.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE){  
				
				// Resuming from the skill phase moves on to BEFORE_DICE_PHASE and re-enables the
				// toll toggle; for the owner the skill card check runs and the locks are lifted
				// unless a charm popup is showing.
				_main.CurTurnPhase = ingame_main.TURN_PHASE.BEFORE_DICE_PHASE;
				_main.UIBtnToggleTolls.isEnabled = true;
				if (_main.IsOwnerTurn () == true) {
				
					_main.SkillHud.ProcessSkillCardActive ();

					if (_main.UIMsgCharm != null) {
						if (_main.UIMsgCharm.IsShowCharmActivePopup () == false) { 
							activeButton = false;
						}
					} else {
						activeButton = false;
					}
				
				}
			
			} else if (_main.CurTurnPhase == ingame_main.TURN_PHASE.BEFORE_DICE_PHASE) {
				// In BEFORE_DICE_PHASE on a manual owner turn, the locks are lifted when no skill
				// card is visible or the visible card is not a character skill.
				if (_main.IsAutoPlay == false && _main.IsOwnerTurn () == true) {
					if (_main.SkillHud.VisibleSkillCard == null) {
						activeButton = false;
					} else if (_main.SkillHud.VisibleSkillCard.GetComponent<UIMessageSkillCard> ().IsCharSkill == false) {
						activeButton = false;
					}
				}
			}
				
			// activeButton false means unlock (ButtonLock(false)) and make sure the toll UI is
			// visible.
			if (activeButton == false) {
				ButtonLock (false); 
				if (_main.IsShowBlockTollUIByDice == false) { 
					_main.ShowBlockTollUIByDice (true);
				}
			}

		}
		return null;
	}

	
	/// <summary>
	/// Locks the roll button while a skill card is visible and vibrates on the first turn after one
	/// auto throw if the Vibration preference (default 1) is on. The timer is stopped before it
	/// starts, so a timer from an earlier turn never runs alongside the new one; the string form is
	/// what lets StopCoroutine find it.
	/// </summary>
	public util.Synchronizer OnOwnerGetTurn(object obj){
		if(_main.SkillHud.VisibleSkillCard != null){
			ButtonLock(true); 
		}


		if(AutoThrowCount == 1 && PlayerPrefs.GetInt("Vibration" ,1) == 1){
			Handheld.Vibrate();
		}


		StopCoroutine("ProcessLimitTime");
		StartCoroutine("ProcessLimitTime");  
			 
		return null;
	}

	public void StopProcessLimitTime(){ 
		StopCoroutine("ProcessLimitTime");   
	}

    /// <summary>
    /// Counts down the map limit plus 0.5 seconds in 0.1 s ticks, subtracting only while neither
    /// the turn nor a skill pauses it; waiting continues during a pause. A limit of 10 starts at
    /// 10.5 and needs roughly 105 unpaused ticks.
    /// </summary>
    public IEnumerator ProcessLimitTime(){
		if(_main.UsePlayerTurnLimiTime == false){
			yield break;
		}

        float limitTime = _main.MapLogicInfo.playerTurnLimiTime + 0.5f;  

        while (limitTime >= 0.0f)
		{
            if (false == _isPausedTurn && false == _main.IsPausedTurnBySkill)
				limitTime -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		// Acts only if the dice were not thrown in time. The first timeout throws through the
		// current button, the second turns on auto play, and later ones throw again because only a
		// count of exactly 2 takes the auto-play branch.
		if(_main.CurTurnPhase != ingame_main.TURN_PHASE.DICE_PHASE){
			// 타임 아웃

			AutoThrowCount++;

			if(AutoThrowCount == 2){
				_main.OnAutoPlay(true);
			}else{
				GetUIMessageRollBTN().ThrowDice(true);  
			} 		
		} 


    }

	/// <summary>
	/// Ignored unless it is the owner's turn and the dice phase has not started. The count is
	/// stored (refreshing the toll UI) before the switch, so an unknown count is kept and only
	/// logged; 3 gives TRIPLE.
	/// </summary>
	public void ChangeDiceCount(int count){ 

		if(_main.IsOwnerTurn() == false || _main.CurTurnPhase == ingame_main.TURN_PHASE.DICE_PHASE){
			return;
		}

		CurrentDiceCount = count; 
		switch(count){

			case 1:
				ingame_main.Player myPlayer = _main.GetPlayer (_main.CurrentMyPlayerID);
				if (myPlayer != null) {
					ingame_main.Block myPlayerBlock = _main.GetBlock (myPlayer.CurrentBlockId ());
					if (_main.IsGoodBlock (myPlayerBlock.BlockType ()) == true) {
						_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.FORTUNE);
					} else if (_main.IsBadBlock (myPlayerBlock.BlockType ()) == true) {
						_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.MISERY);
					} else {
						_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN_Type (UIMessageRollBTN.BTN_TYPE.SINGLE);
					}
				}
			break;
			case 2:
				_goCurrentRoll.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN_Type(UIMessageRollBTN.BTN_TYPE.DOUBLE);
			break;
			case 3:
				_goCurrentRoll.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN_Type(UIMessageRollBTN.BTN_TYPE.TRIPLE);
			break;
			default:
				MLog.Log("ERROR: undefined dice count");
			break;

		}		
	}	


	/// <summary>
	/// Shows or hides whichever button is current; the DOUBLE type is passed regardless of the dice
	/// count.
	/// </summary>
	public void ButtonEnable(bool enable){  
		_goCurrentRoll.GetComponent<UIMessageRollBTN> ().VisibleUIRollBTN(enable, UIMessageRollBTN.BTN_TYPE.DOUBLE);  
	} 


	/// <summary>
	/// Does nothing while paused or in the skill phase; otherwise it sets both buttons' locks as
	/// well as the current one, so they never disagree.
	/// </summary>
	public void ButtonLock(bool isLock){
		if(_isPausedTurn){
			return;
		}

		if(_main.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE){
			return;
		}

		_goCurrentRollLock.SetActive(isLock); 
		_btnLock.SetActive(isLock);
		_secondBtnLock.SetActive(isLock);
	}

	public bool IsActive(){
		return _goCurrentRoll.GetComponent<UIMessageRollBTN> ().IsActive;
	}
		
	/// <summary>
	/// The doubles run is updated first: d1 above zero, d1 equal to d2 and no third die counts as a
	/// double. For example, 4,4,0 after one double gives 2, while 4,3,0 gives -1. The jailbreak
	/// result and VisibleDiceNumAlert read this updated value.
	/// </summary>
	public IEnumerator ThrowDice(Int64 id , int diceId, int d1, int d2, int d3 , int jump , bool successControl){

		if(d1 > 0 && d1 == d2 && d3 == 0){
			if(_diceDoubleCount < 0){
				_diceDoubleCount = 1;
			}else{
				_diceDoubleCount++;
			}
		}else{
			_diceDoubleCount = -1;
		}
		
		ingame_main.Player player = _main.GetPlayers()[id];
		

		// The control or random point animation plays only on a manual owner turn.
		if(_main.IsOwnerTurn() == true && _main.IsAutoPlay == false)
		{
			if(successControl == true){
				_successControlAni.Play("ingame_rollbtn_point_control");
				
			}else{
				_successControlAni.Play("ingame_rollbtn_point_random");
				
			}
		}


		_diceManager.ThrowDice(player , _main.GetHUDIndex(player.AccountId()) , diceId , d1 , d2 , d3); 
		StartCoroutine(VisibleDiceNumAlert(d1 , d2 , d3 , jump , successControl)); 
		_main.GetCharAlert(player.AccountId()).Off("STATUS_ALERT_JAILBREAK_TRY");
		yield return new WaitForSeconds(2.5f);	//임의로 딜레이를 줌.ㅋㅋ
		// After the 2.5 s wait, a player with prison turns left gets a jailbreak result; a double
		// in this throw means success.
		if(player.PrisonRemainedCount() > 0){
			// 탈옥 시도
			if(DoubleDiceAtPrevTurn()){
				// 감옥에서 나옴
				_main.GetCharAlert(id).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_SUCCEEDED" , 2f);
			}else{
				// 감옥에서 못나옴
				_main.GetCharAlert(id).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_FAILED" , 2f);
			}
		}
	}
	

	/// <summary>
	/// True after a double in the latest ThrowDice, unless a turn change to another player reset
	/// the run.
	/// </summary>
	public bool DoubleDiceAtPrevTurn(){
		return _diceDoubleCount > 0;
	}

	/// <summary>
	/// Shows the my-turn effect for exactly the length of its animation, then hides it.
	/// </summary>
	IEnumerator VisibleUIMyTurnAlert(){

		_myTurnAlert.SetActive(true);
		yield return StartCoroutine(util.WaitAnimation( _myTurnAlert.GetComponent<Animation>() , "ingame_my_turn" , null));

		_myTurnAlert.SetActive(false);
	}


	
	/// <summary>
	/// Registers dice for every player and makes the main button current when the local player is
	/// present, so the current button has a value before the first turn.
	/// </summary>
	public void SetupDice(){
		Dictionary<Int64 , ingame_main.Player>.ValueCollection collPlayers = _main.GetPlayers().Values;
		
		foreach(ingame_main.Player player in collPlayers)
		{
			_diceManager.SetupDice(_main , player.AccountId()); 
			if(player.AccountId() == _main.CurrentMyPlayerID){
				_goCurrentRoll = _rollBtn;
				_goCurrentRollLock = _btnLock;
			}
		}
	}

	/// <summary>
	/// Hides the dice at each player's HUD slot.
	/// </summary>
	public void AllHideDice(){
		Dictionary<Int64 , ingame_main.Player>.ValueCollection collPlayers = _main.GetPlayers().Values;
		
		foreach(ingame_main.Player player in collPlayers)
		{
			_diceManager.HideDice(_main.GetHUDIndex(player.AccountId()));
		}
	}
	
	/// <summary>
	/// Switches between the controlled and normal frames and writes the total clamped at zero: dice
	/// 2 and 3 with jump -7 give -2, shown as 0. The label is chosen in order: jump sign, control,
	/// double, single, triple. Two different dice without a jump or control get no label.
	/// </summary>
	IEnumerator VisibleDiceNumAlert(int d1, int d2, int d3 , int jump , bool successControl){
		_diceNumRoot.SetActive(true);

		GameObject diceNumGo = null;
		GameObject diceInfo = util.FindChildRecursive(_diceNumRoot.transform, "dice_number_frame", false).gameObject;
		diceInfo.SetActive(true);

		if(successControl == true){
			util.FindChildRecursive(diceInfo.transform, "img_frame_nomal", false).gameObject.SetActive(false);
			util.FindChildRecursive(diceInfo.transform, "text_nuber_nomal", false).gameObject.SetActive(false);
			util.FindChildRecursive(diceInfo.transform, "img_controller_wing_R", false).gameObject.SetActive(true);
			util.FindChildRecursive(diceInfo.transform, "img_controller_wing_L", false).gameObject.SetActive(true);

			util.FindChildRecursive(diceInfo.transform, "img_frame_controller", false).gameObject.SetActive(true);
			diceNumGo = util.FindChildRecursive(diceInfo.transform, "text_nuber_controller", false).gameObject;
		}else{
			
			util.FindChildRecursive(diceInfo.transform, "text_nuber_controller", false).gameObject.SetActive(false);
			util.FindChildRecursive(diceInfo.transform, "img_frame_controller", false).gameObject.SetActive(false);
			util.FindChildRecursive(diceInfo.transform, "img_controller_wing_R", false).gameObject.SetActive(false);
			util.FindChildRecursive(diceInfo.transform, "img_controller_wing_L", false).gameObject.SetActive(false);
			
			util.FindChildRecursive(diceInfo.transform, "img_frame_nomal", false).gameObject.SetActive(true);
			diceNumGo = util.FindChildRecursive(diceInfo.transform, "text_nuber_nomal", false).gameObject;
		}
		diceNumGo.SetActive(true);
		int sum = d1 + d2 + d3 + jump;
		sum = Mathf.Max(0, sum);
		diceNumGo.GetComponent<UILabel>().text = sum.ToString();
		
		GameObject diceText = null;
		if(jump > 0){
			diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_plus", false).gameObject;
		}else if(jump < 0){
			diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_minus", false).gameObject; 
		}else if(successControl == true){
			diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_controller", false).gameObject;
		}else if(d1 > 0 && d1 == d2 && d3 == 0){
						diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_double", false).gameObject;
		}else if(d1 != 0 && d2 == 0 && d3 == 0){
						diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_single", false).gameObject;
						SoundManager.instance.Play(new SoundInfo() {
								isBGM = false,
								soundName = "Sound/Voice_Ingame_Dice_Single",
								isNext = false,
								waitSecond = 2.5f
						});

		}else if(d1 != 0 && d2 != 0 && d3 != 0){
						diceText = util.FindChildRecursive(_diceNumRoot.transform, "dice_triple", false).gameObject;
						SoundManager.instance.Play(new SoundInfo() {
								isBGM = false,
								soundName = "Sound/Voice_Ingame_Dice_Triple",
								isNext = false,
								waitSecond = 2.5f
						});
		}
		if(diceText != null){
			diceText.SetActive(true);
		}

		// Only totals 0 to 24 have a voice clip; a total of 7 plays Sound/Voice_Ingame_Dice_7. The
		// clamp above already rules out negatives.
		if(sum >= 0 && sum <= 24){
			string sndPath = string.Format("Sound/Voice_Ingame_Dice_{0}", sum);
			SoundManager.instance.Play(new SoundInfo() {
				isBGM = false,
				soundName = sndPath,
				isNext = false,
				waitSecond = 2.0f
			});
			
		}

		// ThrowDice updates the run before starting this coroutine, so the clip counts the current
		// throw; a second double in a row plays the _Double_2 clip.
		if(_diceDoubleCount > 0){
						SoundManager.instance.Play(new SoundInfo() {
							isBGM = false,
							soundName = string.Format( "Sound/Voice_Ingame_Dice_Double_{0}", _diceDoubleCount.ToString()),
							isNext = false,
							waitSecond = 2.5f
						});
		}

		GameObject diceEffect = null;
		if(successControl == true){
			diceEffect = util.FindChildRecursive(_diceNumRoot.transform, "eff_num_controller", false).gameObject;  
		}else{
			diceEffect = util.FindChildRecursive(_diceNumRoot.transform, "eff_num_normal", false).gameObject; 
		}

		diceEffect.SetActive(true);
		// The in and out animations run one after another before everything switched on above is
		// hidden again.
		yield return StartCoroutine(util.WaitAnimation(_diceNumRoot.GetComponent<Animation>() , "ingame_dice_num_in" , null));
		yield return StartCoroutine(util.WaitAnimation(_diceNumRoot.GetComponent<Animation>() , "ingame_dice_num_out" , null));
		
		if(diceText != null){
			diceText.SetActive(false);
		}
		diceEffect.SetActive(false);
		diceInfo.SetActive(false);
		_diceNumRoot.SetActive(false);
	}	


	/// <summary>
	/// Makes the main button current and shows it with a type taken from the dice count (DOUBLE by
	/// default), hiding the second button. The change button follows the player's EnableSecondDice,
	/// or -1 when no local player is found.
	/// </summary>
	public void ChangeMainDice(){
		_goCurrentRoll = _rollBtn;
		_goCurrentRollLock = _btnLock;

		int enableSecondDice = -1;
		UIMessageRollBTN.BTN_TYPE btnType = UIMessageRollBTN.BTN_TYPE.DOUBLE;

		ingame_main.Player pl = _main.GetPlayer(_main.CurrentMyPlayerID);
		if (pl != null) {
			enableSecondDice = pl.EnableSecondDice;
			if (CurrentDiceCount == 1) {
				ingame_main.Block myPlayerBlock = _main.GetBlock (pl.CurrentBlockId ());
				if (_main.IsGoodBlock (myPlayerBlock.BlockType ()) == true) {
					btnType = UIMessageRollBTN.BTN_TYPE.FORTUNE;
				} else if (_main.IsBadBlock (myPlayerBlock.BlockType ()) == true) {
					btnType = UIMessageRollBTN.BTN_TYPE.MISERY;
				} else {
					btnType = UIMessageRollBTN.BTN_TYPE.SINGLE;
				}
			}
		}

		_secondRollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(false, btnType);
		_rollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(true, btnType);
		_rollBtn.GetComponent<UIMessageRollBTN>().EnableChangeButton(enableSecondDice);
	}


	/// <summary>
	/// Mirror of ChangeMainDice for the second button, always passing -1 to EnableChangeButton.
	/// </summary>
	public void ChangeSecondDice(){
		_goCurrentRoll = _secondRollBtn;
		_goCurrentRollLock = _secondBtnLock;
		UIMessageRollBTN.BTN_TYPE btnType = UIMessageRollBTN.BTN_TYPE.DOUBLE;

		if (CurrentDiceCount == 1) {
			ingame_main.Player pl = _main.GetPlayer (_main.CurrentMyPlayerID);
			if (pl != null) {				
				ingame_main.Block myPlayerBlock = _main.GetBlock (pl.CurrentBlockId ());
				if (_main.IsGoodBlock (myPlayerBlock.BlockType ()) == true) {
					btnType = UIMessageRollBTN.BTN_TYPE.FORTUNE;
				} else if (_main.IsBadBlock (myPlayerBlock.BlockType ()) == true) {
					btnType = UIMessageRollBTN.BTN_TYPE.MISERY;
				} else {
					btnType = UIMessageRollBTN.BTN_TYPE.SINGLE;
				}
			}
		}
			

		_rollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(false, btnType);
		_secondRollBtn.GetComponent<UIMessageRollBTN>().VisibleUIRollBTN(true, btnType);
		_secondRollBtn.GetComponent<UIMessageRollBTN>().EnableChangeButton(-1);
	}



}
