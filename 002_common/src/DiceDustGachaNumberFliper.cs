/*
 * Animates one rolling digit of the gacha counter using two labels, the shown digit and the one
 * after it, plus either a looping flip clip or a single end clip. Init sets the count, the goal
 * and three callbacks. Each OnFlipNumber call advances the digit and reports wraps past 9 and the
 * running count; the units type also ends on reaching the goal. The tens digit is set only from
 * outside, through Play_EndNumber or SetImmediateNumber.
 */
using UnityEngine;
using System;

public class DiceDustGachaNumberFliper : MonoBehaviour {
	public enum DIGIT_TYPE
	{
		DIGIT_NUMBER_1,
		DIGIT_NUMBER_2,
	}

	//Paramters
	public DIGIT_TYPE	_digitType;
	public int _number;

	//Component links
	private UILabel _lblNumber;
	private UILabel _lblNumberNext;

	//Anim Clip Names
	const string PLAY_ANI = "dice_piece_gacha_number_change";
	const string END_ANI = "dice_piece_gacha_number_change_last";

	private Action _cbFinish;
	private Action _cbZeroPassed;
	private Action<int> _cbNumberChange;
	private int _goalNumber;
	/// <summary>
	/// Steps counted since Init, including the final Play_EndNumber. This count, not the shown
	/// digit, goes to the number-change callback.
	/// </summary>
	private int _countedNumber = 0;
	public int _numberNext = 1;

	void Awake()
	{
		_lblNumber = util.GetComponent<UILabel>(gameObject, "number");
		_lblNumberNext = util.GetComponent<UILabel>(gameObject, "number_next");
	}

	public void Init(Action cbZeroPassed, Action cbFinish, Action<int> cbNumberChange, int goalNumber)
	{
		_countedNumber = 0;
		_number = 0;
		_numberNext = 1;
		_cbZeroPassed = cbZeroPassed;
		_cbFinish = cbFinish;
		_cbNumberChange = cbNumberChange;
		_goalNumber = goalNumber;
	}

	/// <summary>
	/// Goals of 0 and 1 end on the first call. Otherwise, for a goal of 3, the first call counts 1.
	/// The second counts 2, sees 2 + 1 &gt;= 3 and calls Play_EndNumber(2), which counts 3, puts 3
	/// in the next label and finishes. When the goal is a multiple of ten, the end also reports a
	/// wrap so the tens digit advances; for example, 10 ends on 0 with a tens of 1.
	/// </summary>
	void OnFlipNumber()
	{
		if(_goalNumber == 0)
		{
			Play_EndNumber(9, true);
			return;
		}
		
		if(_goalNumber == 1)
		{
			Play_EndNumber(0, true);
			return;
		}
		
		_countedNumber++;
		_number++;
		// Computed before the wrap below; for 10 it gives 1, which is still the digit after 0.
		_numberNext = (_number + 1) % 10;
		
		if(_number > 9)
		{
			_number = 0;
			CallbackZeroPassed();
		}

		RefreshNumber();
		CallbackNumberChange();

		//Check Finish.
		if(_digitType == DIGIT_TYPE.DIGIT_NUMBER_1)
		{
			if(_countedNumber + 1 >= _goalNumber)
			{
				Play_EndNumber(_number, true);
				if(_goalNumber % 10 == 0)
					CallbackZeroPassed();
			}
		}
	}

	void CallbackZeroPassed()
	{
		if(_cbZeroPassed != null)
			_cbZeroPassed();
	}
	void CallbackFinish()
	{
		if(_cbFinish != null)
			_cbFinish();
	}
	void CallbackNumberChange()
	{
		if(_cbNumberChange != null)
			_cbNumberChange(_countedNumber);
	}

	void RefreshNumber()
	{
		_lblNumber.text = _number.ToString();
		_lblNumberNext.text = _numberNext.ToString();
	}

	/// <summary>
	/// Only the loop clip's speed changes; the end clip keeps its own speed.
	/// </summary>
	public void SetPlaySpeed(float val)
	{
		GetComponent<Animation>()[PLAY_ANI].speed = val;
	}

	public void Play_LoopNumber()
	{
		_number = 0;
		_numberNext = 1;
		RefreshNumber();
		GetComponent<Animation>().Play(PLAY_ANI);
	}

	/// <summary>
	/// PlayQueued with QueueMode.PlayNow starts the end clip at once.
	/// </summary>
	public void Play_EndNumber(int number, bool isFinish = false)
	{
		_countedNumber++;
		_number = number;
		_numberNext = (number + 1) % 10;
		RefreshNumber();
		CallbackNumberChange();
		GetComponent<Animation>().PlayQueued(END_ANI, QueueMode.PlayNow);
		if(isFinish)
		{
			CallbackFinish();
		}
	}

	/// <summary>
	/// Sets the labels to 9 rolling to 0 and plays the end clip from a stop.
	/// </summary>
	public void ResetAni()
	{
		_number = 9;
		_numberNext = 0;
		RefreshNumber();
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play(END_ANI);
	}

	/// <summary>
	/// Puts the target digit in the next label and its predecessor in the current one, with 0
	/// wrapping back to 9.
	/// </summary>
	public void SetImmediateNumber(int number)
	{
		int prevNumber = number - 1;
		if(prevNumber < 0)
			prevNumber = 9;
		_number = prevNumber;
		_numberNext = number;
		RefreshNumber();
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play(END_ANI);
	}
}
