/*
 * Draws a block's toll multiplier, rounded to one decimal, with digit sprites in five positions:
 * index 0 holds tenths and 1 to 4 hold ones up to thousands. Start caches the sprites and hides
 * the object. Show(true) draws every position through Event_ChangeMultiplyValue and plays an
 * appear or grow animation; Show(false) plays the disappear animation and may reset; a Show(true)
 * while already shown goes to OnChangeMultiplyBlockToll. _prevMultiplyValue holds the last value
 * drawn, so a position can hide its old sprite and animations can compare digit counts.
 */
using UnityEngine;
using System.Collections;

public class BlockMultipleToll : MonoBehaviour {
	private ingame_main.Block _owner;
	private GameObject[,] _digitNums = new GameObject[5, 10];
	private double _prevMultiplyValue;
	private double _curMultiplyValue;
	private GameObject _dotObj;
	private bool _isShow = false;
	public ingame_main.Block Owner { set { _owner = value; } get { return _owner; } }

	// Use this for initialization
	void Start () {
		for(int i = 0; i < 5; i++)
		{
			string pos = string.Format("number_position");
            if(i != 0)
                pos = string.Format("number_position_{0}", i - 1);
            GameObject container = util.FindChildRecursive(gameObject.transform, pos, true).gameObject;
			for(int j = 0; j < 10; j++)
			{
				string childName = string.Format("number_{0}", j);
				// The 4-i reversal puts number_position (the first container) at index 4, the
				// thousands, and number_position_3 at index 0, the tenths.
				_digitNums[4-i, j] = util.FindChildRecursive(container.transform, childName, false).gameObject;
				_digitNums[4-i, j].SetActive(false);
			}
		}
		
		_dotObj = util.FindChildRecursive(gameObject.transform, "number_dot").gameObject;
		
		gameObject.SetActive(false);
	}
	
	public bool IsEnableActive()
    {
        // Inactive only when the multiplier is 1 or the block has no owner (-1) and none of the
        // three toll buffs applies; any one of those buffs keeps it active.
        if(_owner.GetMultiplyValue() == 1 || _owner.Owner == -1)
        {
            if(_owner.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER) == null &&
               _owner.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_INCRESE_TOLL_BY_TRAVLER) == null &&
               _owner.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_MACT_SPECIFIC_TURN) == null)
            {
                return false;
            }
        }

        return true;
	}

	public IEnumerator Show(bool isShow)
	{
		if(_isShow != isShow)
		{
			_isShow = isShow;
			if(isShow)
			{
				_curMultiplyValue = System.Math.Round(_owner.GetMultiplyValue(), 1);
				// Counts down so that index 0 runs last: that call copies the current value into
				// _prevMultiplyValue, and the higher positions still need the old value to find
				// the sprite to hide.
				for(int i = 4; i >= 0; i--)
					Event_ChangeMultiplyValue(i);

                gameObject.SetActive(true);
				
				int curCipherCount = GetCipherCount((int)_curMultiplyValue);
				if(curCipherCount != 1)
					gameObject.GetComponent<Animation>().Play(string.Format("ingame_effect_multiple_price_position_grow_1to{0}", curCipherCount));
				else
					gameObject.GetComponent<Animation>().Play("ingame_effect_multiple_price_appear");

				StopCoroutine(util.DelayDeactiveByAnimation(util.Find(gameObject, "eff_price_up", false), "ingame_effect_multiple_price_img_txt"));
				StartCoroutine(util.DelayDeactiveByAnimation(util.Find(gameObject, "eff_price_up", false), "ingame_effect_multiple_price_img_txt"));
			}
			else
			{
				// _isShow is checked again after the wait because Show(true) may have run in the
				// meantime.
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_effect_multiple_price_disappear"));

                if(!IsEnableActive() && !_isShow)
                {                
				    gameObject.SetActive(false);

				    // Resetting to 0 with every position showing its 0 sprite keeps the sprites in
				    // step with _prevMultiplyValue, so the next Event_ChangeMultiplyValue hides
				    // the right ones.
				    _prevMultiplyValue = 0;

				    for(int i = 0; i < 5; i++)
				    {
					    _digitNums[i, 0].SetActive(true);
					    for(int j = 1; j < 10; j++)
						    _digitNums[i, j].SetActive(false);
				    }
                }
			}
		}
        else if(isShow)
        {
            StartCoroutine(OnChangeMultiplyBlockToll());
        }
	}

	/// <summary>
	/// Counts integer digits: 0 to 9 give 1, 250 gives 3, and 1000 or more gives 4.
	/// </summary>
	private int GetCipherCount(int value)
	{
		if(value / 1000 != 0)
			return 4;
		else if(value / 100 != 0)
			return 3;
		else if(value / 10 != 0)
			return 2;
		else
			return 1;
	}

	public IEnumerator OnChangeMultiplyBlockToll()
	{
		_curMultiplyValue = System.Math.Round(_owner.GetMultiplyValue(), 1);
		
		int curCipherCount = GetCipherCount((int)_curMultiplyValue);
		int preCipherCount = GetCipherCount((int)_prevMultiplyValue);

		// Digit counts pick the transition: the same count plays number_change, more digits play a
		// grow and fewer digits a grow_less; a rise also replays the price-up effect.
		if(_curMultiplyValue != _prevMultiplyValue)
		{
			if(_prevMultiplyValue < _curMultiplyValue)
				StartCoroutine(util.DelayDeactiveByAnimation(util.Find(gameObject, "eff_price_up", false), "ingame_effect_multiple_price_img_txt"));
			
			if(curCipherCount == preCipherCount)
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), string.Format("ingame_effect_multiple_price_number_change_0{0}", curCipherCount)));
			else if(preCipherCount < curCipherCount)
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), string.Format("ingame_effect_multiple_price_position_grow_{0}to{1}", preCipherCount, curCipherCount)));
			else
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), string.Format("ingame_effect_multiple_price_position_grow_less_{0}to{1}", preCipherCount, curCipherCount)));
		}
			
		gameObject.GetComponent<Animation>().Play(string.Format("ingame_effect_multiple_price_stand_0{0}", curCipherCount));
					
		// Unlike Event_ChangeMultiplyValue, this redraw clears every sprite and rebuilds from
		// scratch, and it leaves the dot and _prevMultiplyValue as they are.
		for(int i = 0; i < 5; i++)
			for(int j = 0; j < 10; j++)
				_digitNums[i, j].SetActive(false);
        
		curCipherCount = GetCipherCount((int)_curMultiplyValue);
		for(int i = 0; i <= curCipherCount; i++)
		{
			int digit = 0;
			if(i == 0)
			{
				// Tenths: 12.5 gives 125 % 10 = 5; a zero tenth shows no sprite.
				digit = (int)(_curMultiplyValue * 10) % 10;
				if(digit != 0)
				{
                    if(i > curCipherCount || digit >= 10)
                    {
                        GodLib.MLog.LogCritical("OnChangeMultiplyBlockToll"+i+" : "+digit+" : "+_curMultiplyValue);
                    }

					_digitNums[i, digit].SetActive(true);
				}
			}
			else
			{
				// Position i is integer digit i-1 counted from the ones: for 12.5 and i=2, 12 / 10
				// % 10 = 1.
				digit = (int)_curMultiplyValue / (int)(System.Math.Pow(10, i-1)) % 10;

                if(i > curCipherCount || digit >= 10)
                {
                    GodLib.MLog.LogCritical("OnChangeMultiplyBlockToll"+i+" : "+digit+" : "+_curMultiplyValue);
                }

				_digitNums[i, digit].SetActive(true);
			}
		}
	}

	public void Event_ChangeMultiplyValue(int digitNum)
	{
		int prevNum = 0;
		int curNum = 0;
		if(digitNum == 0)
		{
			// Only the tenths call advances _prevMultiplyValue, so higher positions must be
			// updated before it.
			prevNum = (int)(_prevMultiplyValue * 10) % 10;
			curNum = (int)(_curMultiplyValue * 10) % 10;

			_prevMultiplyValue = _curMultiplyValue;
		}
		else
		{
			prevNum = (int)_prevMultiplyValue / (int)(System.Math.Pow(10, digitNum - 1)) % 10;
			curNum = (int)_curMultiplyValue / (int)(System.Math.Pow(10, digitNum - 1)) % 10;
		}

        if(digitNum > 4 || prevNum > 9 || curNum > 9)
        {
            GodLib.MLog.LogCritical("Event_ChangeMultiplyValue"+digitNum+" : "+prevNum+" : "+curNum+" : "+_prevMultiplyValue+" : "+_curMultiplyValue);
        }
		
		_digitNums[digitNum, prevNum].SetActive(false);
		
		if(digitNum == 0)
		{
			// The tenths digit and dot appear only when the tenth is nonzero and the integer part
			// has at most two digits; 123.5 shows just 123.
			if(curNum == 0 || GetCipherCount((int)_curMultiplyValue) > 2)
			{
				_dotObj.SetActive(false);
				_digitNums[digitNum, curNum].SetActive(false);
			}
			else
			{
				_dotObj.SetActive(true);
				_digitNums[digitNum, curNum].SetActive(true);
			}
		}
		else
		{
			_digitNums[digitNum, curNum].SetActive(true);
		}
	}
}
