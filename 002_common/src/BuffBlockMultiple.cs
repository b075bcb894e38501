/*
 * Shows an integer multiplier of up to three digits on the buff block and drives the block's
 * charge effects. SetMultiplyValue only records the new and previous values, and
 * UpdateMultiplyValue then draws them, playing an appear, change or grow animation and switching
 * buff-tile effects by threshold. Awake caches the sprites, starts the value at 2 and hides the
 * object, so the first update counts as a first show.
 */
using UnityEngine;

public class BuffBlockMultiple : MonoBehaviour {

	private GameObject[,] _digitNums = new GameObject[3, 10];
	public int CurMultiplyValue = 1;
    private int _prevMultiplyValue = 1;
    private GameObject _goMultipleEffect;

	private void Awake()
	{
		for(int i = 0; i < 3; i++)
		{
			string pos = string.Format("number_position_{0}", i);
			GameObject container = util.FindChildRecursive(gameObject.transform, pos, true).gameObject;
			for(int j = 0; j < 10; j++)
			{
				string digitName = string.Format("number_{0}", j);
				// The 2-i reversal puts number_position_0 at index 2 (hundreds) and
				// number_position_2 at index 0 (ones).
				_digitNums[2-i, j] = util.FindChildRecursive(container.transform, digitName, false).gameObject;
				_digitNums[2-i, j].SetActive(false);
			}
		}

		CurMultiplyValue = 2;

		gameObject.SetActive(false);
	}

	private int GetCipherCount(int value)
	{
		if(value / 100 != 0)
			return 3;
		else if(value / 10 != 0)
			return 2;
		else
			return 1;
	}

	public void SetMultiplyValue(int multiplyValue)
	{
        // An equal value is ignored, so _prevMultiplyValue keeps the value from before the last
        // real change.
        if(CurMultiplyValue == multiplyValue)
            return;
        
        _prevMultiplyValue = CurMultiplyValue;
        CurMultiplyValue = multiplyValue;
	}

    public void UpdateMultiplyValue()
    {
        bool firstShow = !gameObject.activeSelf;
        if(firstShow)
        {
            // Event_ChangeMultiplyValue takes 1-based positions, hence 1 to 3. This method swaps
            // digit sprites only on first show; later calls only play animations.
            for(int i = 1; i < 4; i++)
                Event_ChangeMultiplyValue(i);

            gameObject.SetActive(true);

            gameObject.GetComponent<Animation>().Play("ingame_minibattle_multiple_number_apear");
        }

        int curCipherCount = GetCipherCount(CurMultiplyValue);
        int preCipherCount = GetCipherCount(_prevMultiplyValue);

        // A drop in digit count plays no animation.
        if(!firstShow && curCipherCount == preCipherCount)
        {
            gameObject.GetComponent<Animation>().Play(string.Format("ingame_minibattle_multiple_number_change_{0}", curCipherCount));
        }
        else if(!firstShow && preCipherCount < curCipherCount)
        {
            gameObject.GetComponent<Animation>().Play(string.Format("ingame_minibattle_multiple_number_grow_{0}to{1}", preCipherCount, curCipherCount));
        }

        ingame_main ingameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        GameObject buffTile = ingameMain.GetRegion(ingame_main.Block.Type.BT_BUFF_BLOCK);
        // Above 16 the second charge effect replaces the first, once; 9 to 16 turns the first on;
        // 8 or less leaves both as they are.
        if(CurMultiplyValue > 8 && null != buffTile)
        {
            if(CurMultiplyValue > 16)
            {
                GameObject tmpObj = util.Find(buffTile, "block_ani/eff_minigame_burf_2");
                if(null != tmpObj && false == tmpObj.activeSelf)
                {            
                    GameObject bak_tmpObj = util.Find(buffTile, "block_ani/eff_minigame_burf_1");
                    if(null != bak_tmpObj)
                    {
                        util.Find(buffTile, "block_ani/eff_minigame_burf_1").SetActive(false);
                    }
                    tmpObj.SetActive(true);
                }
            }
            else
            {
                GameObject tmpObj = util.Find(buffTile, "block_ani/eff_minigame_burf_1");
                if(null != tmpObj)
                {
                    util.Find(buffTile, "block_ani/eff_minigame_burf_1").SetActive(true);
                }
            }
        }

        if(null != buffTile)
        {            
            // The charge effect is created once under block_ani and then handed to
            // DelayDeactiveByEffectAlive on each update.
            if(null == _goMultipleEffect)
            {
                _goMultipleEffect = util.AddChild(util.Find(buffTile, "block_ani", false), ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_lostcity_burf_charge"));
				_goMultipleEffect.SetActive(false);
            }
            buffTile.GetComponent<Animation>().Play("ingame_blocks_bounce_lostcity_multyple");
        }
				
		if(_goMultipleEffect != null)
		{
			StartCoroutine(util.DelayDeactiveByEffectAlive(_goMultipleEffect, false));
        }
    }

    public void Event_ChangeMultiplyValue(int digitNum)
    {
        digitNum -= 1;
        // For example, with previous 8, current 16 and digitNum 2, position 1 hides its 0 sprite
        // and shows 1, since 8 / 10 % 10 = 0 and 16 / 10 % 10 = 1.
        int prevNum = _prevMultiplyValue / (int)(System.Math.Pow(10, digitNum)) % 10;
        int curNum = CurMultiplyValue / (int)(System.Math.Pow(10, digitNum)) % 10;
        
        _digitNums[digitNum, prevNum].SetActive(false);
        _digitNums[digitNum, curNum].SetActive(true);
    }
}
