/*
 * Plays the dice dust gacha reveal. A two-digit counter rolls up to the amount of dust gained, a
 * ten-segment gauge fills alongside it, and a result popup follows. Play computes the gain and
 * prepares the popup, then Init resets the gauge and both digit flippers and hands the units
 * flipper three callbacks. From then on the units flipper drives everything: each wrap past 9
 * calls OnZeroPassed to advance the tens flipper, each count calls OnNumberChange to move the
 * gauge, and reaching the goal calls OnFinish, which runs the ShowGachaResult coroutine.
 * OnGacahAniStep sets the roll speed, banner text and sound for each stage, and a full-screen skip
 * button jumps straight to the end.
 */
using UnityEngine;
using System.Collections;
using System;
using GodLib;

// Dice Dust Gacha Animation
//	START -> GOOD -> GREAT -> FANTASTIC -> END

public class DiceDustGachaAnimationControl : AniControlSequence
{
	//Component Links.
	private DiceDustGachaNumberFliper _numberFliper1;
	/// <summary>
	/// _numberFliper1 holds the units digit, which does the counting and calls back. This tens
	/// flipper is only moved by OnZeroPassed and ImmediatelyEnd.
	/// </summary>
	private DiceDustGachaNumberFliper _numberFliper2;
	private Animation _aniTextEffect;
	private GameObject _goTextGood;
	private GameObject _goTextGreat;
	private GameObject _goTextFantastic;
	private DiceDustGachaGaugeControl _gaugeControl;
	private GameObject _goGachaResult;
	private GameObject _goDustUp;
	private UILabel _lblDustUp;
	private Animation _aniGachaResult;
	private UITexture _txtrDiceDust;
	private UILabel _lblDiceDustCount;
	private UIButton _btnGachaClose;
	private UILabel _lblDiceDustName;
	/// <summary>
	/// Full-screen button built in InitComponent. It is active only while the counter rolls, and a
	/// tap on it calls DoSkipPlay.
	/// </summary>
	private GameObject _goSkipPlay;
	/// <summary>
	/// How many times the units digit has wrapped past 9 in this run. OnZeroPassed shows this value
	/// on the tens digit, then adds one; Init resets it to 0.
	/// </summary>
	private int _countZeroPassed = 0;

	//Paramters.
	public int _itemInfoID_DiceDust = 1;
	/// <summary>
	/// Amount the counter rolls up to. Play overwrites it with the dust gained, while Initialize
	/// uses the value set on the component.
	/// </summary>
	public int _goalNumber = 10;

	// Play Speed Params.
	public float PLAY_SPEED_START = 1.11f;
	public float PLAY_SPEED_GOOD = 2.5f;
	public float PLAY_SPEED_GREAT = 5.0f;
	public float PLAY_SPEED_FANTASTIC = 8.5f;
	/// <summary>
	/// Speed of the current stage, and 1 for ON and END. OnGacahAniStep sets it from the
	/// PLAY_SPEED_ fields, and OnNumberChange turns it into the gauge fill rate.
	/// </summary>
	private float _playSpeed = 1;

	/// <summary>
	/// Stages passed to OnGacahAniStep. ON and END match no case there, so they leave the speed at
	/// 1 and the banner texts unchanged.
	/// </summary>
	public enum DUST_GACHA_ANI_STEP
	{
		ON,
		START,
		GOOD,
		GREAT,
		FANTASTIC,
		END,
	}

	void Awake()
	{
		InitComponent();
	}


	void InitComponent()
	{
		_numberFliper1 = util.GetComponent<DiceDustGachaNumberFliper>(gameObject, "Gacha_machine/Count/num_01_ani");
		_numberFliper2 = util.GetComponent<DiceDustGachaNumberFliper>(gameObject, "Gacha_machine/Count/num_02_ani");
		_aniTextEffect = util.GetComponent<Animation>(gameObject, "text_eff");
		_goTextGood = util.Find(gameObject, "text_eff/main/good");
		_goTextGreat = util.Find(gameObject, "text_eff/main/great");
		_goTextFantastic = util.Find(gameObject, "text_eff/main/fantastic");
		_gaugeControl = util.GetComponent<DiceDustGachaGaugeControl>(gameObject, "Gacha_machine/Gauge");
		_goGachaResult = util.Find(gameObject, "gacha_result");
		_goDustUp = util.Find(gameObject, "gacha_result/dust_up");
		// The dust-up notice starts hidden; after this, only PrepareUI_GachaResult switches it.
		_goDustUp.SetActive(false);
		_lblDustUp = util.GetComponent<UILabel>(gameObject, "gacha_result/dust_up/Label");
		_aniGachaResult = util.GetComponent<Animation>(gameObject, "gacha_result");
		_txtrDiceDust = util.GetComponent<UITexture>(gameObject, "gacha_result/pop/img_piece");
		_lblDiceDustCount = util.GetComponent<UILabel>(gameObject, "gacha_result/pop/piece_count/num");
		UtilForNGUI.ButtonEventSet(this, "gacha_result/TouchArea", OnClick_CloseGachaResult);
		_btnGachaClose = util.GetComponent<UIButton>(gameObject, "gacha_result/TouchArea");
		_lblDiceDustName = util.GetComponent<UILabel>(gameObject, "gacha_result/pop/name_box/dice_piece_label");

		// Add Skip Play Button
		_goSkipPlay = new GameObject();
		// The skip target is a 3000 by 3000 widget at depth 1000 with a collider of the same size
		// and a UIButton. It therefore covers the screen above the other widgets and takes any tap
		// while active. It starts inactive.
		_goSkipPlay.layer = LayerMask.NameToLayer("DEPTH1");
		_goSkipPlay.name = "SkipPlay";
		_goSkipPlay.transform.parent = this.transform;
		UIWidget widget = _goSkipPlay.AddComponent<UIWidget>();
		widget.width = 3000;
		widget.height = 3000;
		widget.depth = 1000;
		BoxCollider box = _goSkipPlay.AddComponent<BoxCollider>();
		box.size = new Vector3(3000, 3000, 1);
		_goSkipPlay.AddComponent<UIButton>();
		_goSkipPlay.SetActive(false);
		UIEventListener.Get(_goSkipPlay).onClick = OnClick_SkipPlay;
	}


	/// <summary>
	/// Restarts the sequence using the item ID and goal set on the component rather than a real
	/// result.
	/// </summary>
	public override void Initialize()
	{
		Init(_itemInfoID_DiceDust, _goalNumber);
	}

	/// <summary>
	/// Resets the gauge, the wrap count and both digits, then stores the item and goal. If the item
	/// lookup fails, it returns before the units flipper is given the new callbacks and goal.
	/// </summary>
	void Init(int itemInfoID_DiceDust, int goalNumber)
	{
		_gaugeControl.Init();
		_countZeroPassed = 0;
		_numberFliper1.ResetAni();
		_numberFliper2.ResetAni();
		_itemInfoID_DiceDust = itemInfoID_DiceDust;
		_goalNumber = goalNumber;

		// Refresh info.
		ITEM_DICE_DUST itemDiceDust;
		if(DataManager.instance.GetItemInfo(_itemInfoID_DiceDust, out itemDiceDust) == false)
		{
			MLog.LogError("Invalid ItemDust:" + _itemInfoID_DiceDust);
			return;
		}
		_lblDiceDustName.text = StringManager.Instance().GetString(itemDiceDust.nameIndex);

		// Only the units flipper gets callbacks and the goal; it reports wraps, each count and the
		// end.
		_numberFliper1.Init(OnZeroPassed, OnFinish, OnNumberChange, _goalNumber);
	}

	/// <summary>
	/// The gain is the difference of the two totals cast to int; for example, 40 before and 52
	/// after rolls the counter to 12. The popup is prepared first, then Init sets that gain as the
	/// goal. _Play is inherited from AniControlSequence.
	/// </summary>
	public void Play(int itemInfoID_DiceDust, long updatedDiceDustCount, long beforeDiceDustCount)
	{
		int increasedDustCount = (int)(updatedDiceDustCount - beforeDiceDustCount);

		//set up first ui.
		PrepareUI_GachaResult(itemInfoID_DiceDust, updatedDiceDustCount, beforeDiceDustCount);

		Init(itemInfoID_DiceDust, increasedDustCount);
		_goSkipPlay.SetActive(true);
		_Play = true;
	}

	/// <summary>
	/// Chooses the dust-up label and shows the notice only when this gain crosses the dust needed
	/// for the owning dice's next step. When the owner ID is 0, it logs and leaves the notice as it
	/// was.
	/// </summary>
	private void PrepareUI_GachaResult(int itemInfoID_DiceDust, long updatedDiceDustCount, long beforeDiceDustCount)
	{
		int diceInfoID = DataManager.instance.GetDiceDustOwnerDiceInfoID(itemInfoID_DiceDust);
		if(diceInfoID == 0)
		{
			MLog.Log("PrepareUI_GachaResult Error at itemInfoID_DiceDust:" + itemInfoID_DiceDust);
			return;
		}
			
		USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(diceInfoID);
		// A dice missing from the inventory picks the label s2172; an owned dice picks s2173.
		if(userItemDice == null)
		{
			_lblDustUp.text = StringManager.Instance().GetString("s2172");
		}
		else
		{
			_lblDustUp.text = StringManager.Instance().GetString("s2173");
		}

		//check is it possible to enchant
		int diceEnchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(diceInfoID);
		// For an owned dice, the threshold is the one for the grade above its current enchant
		// grade.
		if(userItemDice != null)
		{
			diceEnchantGrade++;
		}

		long diceEnchantDustNeedValue = DataManager.instance.GetDiceEnchantDustNeedValue(diceInfoID, diceEnchantGrade);
		// The notice is shown only when the need is nonzero and before < need <= updated. With a
		// need of 50, going from 45 to 52 shows it, while 50 to 60 or 40 to 48 hides it.
		if(diceEnchantDustNeedValue == 0 || beforeDiceDustCount >= diceEnchantDustNeedValue || updatedDiceDustCount < diceEnchantDustNeedValue)
		{
			_goDustUp.SetActive(false);
		}
		else
		{
			_goDustUp.SetActive(true);
		}
	}

	void StartFlipNumber()
	{
		_numberFliper1.Play_LoopNumber();
	}
	
	/// <summary>
	/// Plays the tens digit's end clip with the wrap count as its base digit. As in
	/// SetImmediateNumber, the following digit goes in the next label, so the first wrap passes 0
	/// and the next label reads 1.
	/// </summary>
	void OnZeroPassed()
	{
		_numberFliper2.Play_EndNumber(_countZeroPassed);
		_countZeroPassed++;
	}

	/// <summary>
	/// Reached from the units flipper at the goal, or from ImmediatelyEnd. The coroutine is started
	/// by name so that StopCoroutine by name can first cancel one already running, which keeps two
	/// popups from playing at once.
	/// </summary>
	void OnFinish()
	{
		MLog.Log("OnFinish!!!");
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("dice_piece_gacha_end");
		_goSkipPlay.SetActive(false);

		StopCoroutine("ShowGachaResult");
		StartCoroutine("ShowGachaResult");
	}

	/// <summary>
	/// Fills the popup with the dust texture and gained count and plays its intro. After one second
	/// it shows the popup, enables its touch area and turns UI camera input back on, then plays the
	/// completion sound and a voice line.
	/// </summary>
	IEnumerator ShowGachaResult()
	{
		ITEM_DICE_DUST itemDiceDust;
		if(DataManager.instance.GetItemInfo(_itemInfoID_DiceDust, out itemDiceDust))
		{
			string texturename = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, itemDiceDust.prefabName);
			UtilForNGUI.SetTexture2 (_txtrDiceDust, texturename);
		}	

		_lblDiceDustCount.text = _goalNumber.ToString();
		_aniGachaResult.Play("dice_piece_gacha_result_popup_in");

		yield return new WaitForSeconds(1.0f);
		_goSkipPlay.SetActive(false);
		_goGachaResult.SetActive(true);
		_btnGachaClose.isEnabled = true;
		GameGlobal.Instance().SetActiveUICameraInput(true);

		SoundManager.instance.StopEffect();
		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/FX_dice_complete"});
		PlayResultVoice();

		// Polls each frame until the intro clip reaches its end or stops. It then holds for 3
		// seconds, plays the outro and waits for it the same way before hiding the popup.
		for(; ; )
		{
						yield return new WaitForEndOfFrame();
			if(_aniGachaResult == null)		break;
						AnimationState aniState = _aniGachaResult["dice_piece_gacha_result_popup_in"];
						if(aniState.normalizedTime >= 1 || aniState.enabled == false)		break;
		}

		yield return new WaitForSeconds(3f);
		_aniGachaResult.Play("dice_piece_gacha_result_popup_out");

		for(; ; )
		{
			yield return new WaitForEndOfFrame();
			if(_aniGachaResult == null)		break;
			AnimationState aniState = _aniGachaResult["dice_piece_gacha_result_popup_out"];
			if(aniState.normalizedTime >= 1 || aniState.enabled == false)		break;
		}
		
		_goGachaResult.SetActive(false);
	}

	/// <summary>
	/// A tap on the popup's touch area closes it early through HideGachaResult.
	/// </summary>
	public void OnClick_CloseGachaResult(GameObject btnObj)
	{
		StopCoroutine("HideGachaResult");
		StartCoroutine("HideGachaResult");
	}

	public void OnClick_SkipPlay(GameObject btnObj)
	{
		DoSkipPlay();
	}

	/// <summary>
	/// Disables the close button before replaying the outro, so further taps are ignored. The popup
	/// is hidden once util.WaitAnimation returns.
	/// </summary>
	IEnumerator HideGachaResult()
	{
		_btnGachaClose.isEnabled = false;
		_aniGachaResult.Stop();
		_aniGachaResult.Play("dice_piece_gacha_result_popup_out");
		yield return util.WaitAnimation(GetComponent<Animation>(), "dice_piece_gacha_result_popup_out");

		_goGachaResult.SetActive(false);
	}

	/// <summary>
	/// Each stage resets the speed to 1 and then sets its own speed. It shows only that stage's
	/// banner (START shows none), replays the text effect for the other stages, and swaps the sound
	/// effect. Only the units flipper's loop clip receives the new speed.
	/// </summary>
	void OnGacahAniStep(DUST_GACHA_ANI_STEP step)
	{
		_playSpeed = 1;
		switch(step)
		{
		case DUST_GACHA_ANI_STEP.START:
			_playSpeed = PLAY_SPEED_START;
			_goTextGood.SetActive(false);
			_goTextGreat.SetActive(false);
			_goTextFantastic.SetActive(false);
			SoundManager.instance.StopEffect();
			SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/FX_dice_normal"});
			break;
			
		case DUST_GACHA_ANI_STEP.GOOD:
			_playSpeed = PLAY_SPEED_GOOD;
			_goTextGood.SetActive(true);
			_goTextGreat.SetActive(false);
			_goTextFantastic.SetActive(false);
			_aniTextEffect.Play();

			SoundManager.instance.StopEffect();
			SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/FX_dice_good"});
			break;
			
			
		case DUST_GACHA_ANI_STEP.GREAT:
			_playSpeed = PLAY_SPEED_GREAT;
			_goTextGood.SetActive(false);
			_goTextGreat.SetActive(true);
			_goTextFantastic.SetActive(false);
			_aniTextEffect.Play();

			SoundManager.instance.StopEffect();
			SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/FX_dice_great"});
			break;
			
		case DUST_GACHA_ANI_STEP.FANTASTIC:
			_playSpeed = PLAY_SPEED_FANTASTIC;
			_goTextGood.SetActive(false);
			_goTextGreat.SetActive(false);
			_goTextFantastic.SetActive(true);
			_aniTextEffect.Play();

			SoundManager.instance.StopEffect();
			SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/FX_dice_Fantastic"});
			break;
		}

		if(_numberFliper1 != null)
		{
			_numberFliper1.SetPlaySpeed(_playSpeed);
		}
	}

	/// <summary>
	/// number is the units flipper's running count. The gauge has ten segments of ten counts, and w
	/// is the fill within the current segment, with multiples of ten filling it fully. For example,
	/// 13 gives index 1 and w 0.3, and 20 gives index 1 and w 1. Every count above 90 uses segment
	/// 9.
	/// </summary>
	void OnNumberChange(int number)
	{
		int slider = number / 10;
		float w = (float)number / 10;
		w -= slider;
		if(w == 0)	w = 1;

		// The rate passed on is 1 / t, so the gauge fills at a quarter of the play speed; for
		// example, 2.125 at the FANTASTIC speed of 8.5.
		float t = 4.0f / _playSpeed;

		int index = 0;
		if(number <= 10)	index = 0;
		else if(number <= 20)	index = 1;
		else if(number <= 30)	index = 2;
		else if(number <= 40)	index = 3;
		else if(number <= 50)	index = 4;
		else if(number <= 60)	index = 5;
		else if(number <= 70)	index = 6;
		else if(number <= 80)	index = 7;
		else if(number <= 90)	index = 8;
		else	index = 9;

		float speed = 1.0f / t;
		_gaugeControl.SetSliderSmooth(index, w, speed);
	}

	/// <summary>
	/// UI camera input is turned off after ImmediatelyEnd. The ShowGachaResult coroutine that
	/// ImmediatelyEnd starts turns it back on one second later.
	/// </summary>
	public void DoSkipPlay()
	{
		MLog.Log("DoSkipPlay");
		ImmediatelyEnd();
		GameGlobal.Instance().SetActiveUICameraInput(false);
	}

	/// <summary>
	/// Sets both digits straight to the goal (for example, 37 shows 7 and 3), stops the gauge where
	/// it is, and then finishes as if the count had completed.
	/// </summary>
	void ImmediatelyEnd()
	{
		MLog.Log("Stop:" + _goalNumber);
		_numberFliper1.SetImmediateNumber(_goalNumber % 10);
		_numberFliper2.SetImmediateNumber(_goalNumber / 10);
		_gaugeControl.Stop();
		OnFinish();
	}

	/// <summary>
	/// Picks a random voice line by the gained amount, in four bands: up to 12 (five clips), 13–25,
	/// 26–48, and above 48 (two clips each). Random.Range with int arguments excludes its upper
	/// bound, giving 0–4 and 0–1.
	/// </summary>
	void PlayResultVoice()
	{
		if(_goalNumber <= 12)
		{
			int rand = UnityEngine.Random.Range(0, 5);
			if(rand == 0)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_8"});
			else if(rand == 1)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_9"});
			else if(rand == 2)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_10"});
			else if(rand == 3)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_11"});
			else SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_3"});
		}
		else if(_goalNumber <= 25)
		{
			int rand = UnityEngine.Random.Range(0, 2);
			if(rand == 0)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_4"});
			else SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_6"});
		}
		else if(_goalNumber <= 48)
		{
			int rand = UnityEngine.Random.Range(0, 2);
			if(rand == 0)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_1"});
			else SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_7"});
		}
		else
		{
			int rand = UnityEngine.Random.Range(0, 2);
			if(rand == 0)		SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_2"});
			else SoundManager.instance.Play(new SoundInfo() {isBGM = false, soundName = "Sound/Voice_Dice_Talk_5"});
		}
	}
}
