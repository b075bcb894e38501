/*
 * Shows a multiplier using three digit slots, each with ten number objects of which one is active.
 * Awake caches these objects, hides all of them and then hides this object. SetMultiplyValue
 * stores the previous and new values, lights every slot on first show and plays a change or grow
 * animation keyed to the digit count. Event_ChangeMultiplyValue switches one slot's digit. Values
 * above 8 also turn on buff effects in the mini-battle region.
 */
using UnityEngine;

public class MiniBattleMultiple : MonoBehaviour
{
	public int CurMultiplyValue = 1;
	int _prevMultiplyValue = 1;
	GameObject[,] _digitNums = new GameObject[3,10];
	
	void Awake()
	{
		for (int i = 0; i < 3; i++)
		{
			string positionObjName = string.Format("number_position_{0}", i);
			GameObject positionObj = util.FindChildRecursive(this.gameObject.transform, positionObjName, true).gameObject;
			for (int j = 0; j < 10; j++)
			{
				string nObjName = string.Format("number_{0}", j);
				// Reverses the order, so number_position_0 fills slot 2 (hundreds) and
				// number_position_2 fills slot 0 (ones).
				_digitNums[2-i, j] = util.FindChildRecursive(positionObj.transform, nObjName).gameObject; 
				_digitNums[2-i, j].SetActive(false);
			}
		}
		CurMultiplyValue = 1;
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns the digit count for 0 to 999: 125 gives 3, 40 gives 2, and 7 or 0 gives 1.
	/// </summary>
	int GetCipherCount(int value)
	{
		if ((value/100) != 0)
			return 3;
		else if ((value/10) != 0)
			return 2;
		
		return 1;
	}
	public void SetMultiplyValue(int multiplyValue)
	{
		// The value starts at 1, so setting 1 while hidden returns here and the object stays
		// hidden.
		if (CurMultiplyValue == multiplyValue)
		{
			return;
		}
		else
		{
			_prevMultiplyValue = CurMultiplyValue;
			CurMultiplyValue = multiplyValue;
		}
		
		bool firstShow = gameObject.activeSelf == false;
		if (firstShow)
		{
			// Passes 1-based slot numbers. Going from 1 to 12 turns off digit 1 and turns on 2 in
			// the ones slot, and turns off 0 and turns on 1 in the tens slot.
			for (int i = 1; i < 4; i++)
				Event_ChangeMultiplyValue(i);
			
			gameObject.SetActive(true);
			gameObject.GetComponent<Animation>().Play("ingame_minibattle_multiple_number_apear");
		}
		
		int newCipherCount = GetCipherCount(CurMultiplyValue);
		int prevCipherCount = GetCipherCount(_prevMultiplyValue);
		// A change that keeps the digit count plays change_N, a longer count plays grow_AtoB, and
		// a shorter count plays neither.
		if (!firstShow && newCipherCount == prevCipherCount){
			gameObject.GetComponent<Animation>().Play(string.Format("ingame_minibattle_multiple_number_change_{0}", newCipherCount));
		}
		else if(!firstShow && prevCipherCount < newCipherCount)
		{
			gameObject.GetComponent<Animation>().Play(string.Format("ingame_minibattle_multiple_number_grow_{0}to{1}", prevCipherCount, newCipherCount));
		}

		if (8 < CurMultiplyValue)
		{
            ingame_main ingame_main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
            GameObject obj_uiRoot = ingame_main.GetRegion(ingame_main.Block.Type.BT_MINI_BATTLE);

            if (obj_uiRoot != null)
			{
				// Above 16, burf_1 is swapped for burf_2, but only when burf_2 is inactive. From 9
				// to 16, burf_1 is turned on.
				if(16 < CurMultiplyValue)
				{
					GameObject uiEffectObj = util.Find(obj_uiRoot, "block_ani/eff_minigame_burf_2");
					if (uiEffectObj != null)
					{
						if (!uiEffectObj.activeSelf)
						{
							GameObject uiEffectObj_before = util.Find(obj_uiRoot, "block_ani/eff_minigame_burf_1");
							
							if (uiEffectObj_before != null)
								util.Find(obj_uiRoot, "block_ani/eff_minigame_burf_1").SetActive(false);
							
							uiEffectObj.SetActive(true);
						}
					}
				}
				else
				{
					GameObject uiEffectObj = util.Find(obj_uiRoot, "block_ani/eff_minigame_burf_1");
					if (uiEffectObj != null)
						util.Find(obj_uiRoot, "block_ani/eff_minigame_burf_1").SetActive(true);
				}
			}
		}
	}
	
	public void Event_ChangeMultiplyValue(int digitNum)
	{
		digitNum -= 1;
		// Divides by a power of ten, then takes the remainder by ten. For slot 2, going from 35 to
		// 47 turns off 3 and turns on 4.
		int prevMultiplyValue = _prevMultiplyValue / ((int)System.Math.Pow(10, (double)digitNum)) % 10;
		int newMultiplyValue = CurMultiplyValue / ((int)System.Math.Pow(10, (double)digitNum)) % 10;
		
		_digitNums[digitNum, prevMultiplyValue].SetActive(false);
		_digitNums[digitNum, newMultiplyValue].SetActive(true);
	}
}
