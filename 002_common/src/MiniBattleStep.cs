/*
 * Shows the mini battle multiplier as up to three digit objects and drives its animations. Awake
 * caches ten digit objects for each decimal place and hides the whole object. SetStep turns a step
 * into the multiplier 2^(step-1), chooses an appear, change or grow animation, and at larger
 * multipliers toggles buff effects on the mini battle block. Event_ChangeMultiplyValue swaps one
 * place from its old digit to its new one.
 */
using UnityEngine;

public class MiniBattleStep : MonoBehaviour
{
    public int                  CurStep = 1;
    private int                 _prevMultiplyValue = 2;
    private int                 _curMultiplyValue = 2;
    /// <summary>
    /// Indexed as [place, digit]: row 0 holds the ones, row 1 the tens and row 2 the hundreds.
    /// </summary>
    private GameObject[ , ]     _digitNums = new GameObject[3, 10];

    ////////////////////
	void Awake()
	{
        // 자릿수 순차 초기화
        for (int cipherIndex = 0; cipherIndex < 3; cipherIndex++)
        {
            string posStr               = string.Format("number_position_{0}", cipherIndex);
            GameObject cipherParent   = util.FindChildRecursive(gameObject.transform, posStr, true).gameObject;
            
            // 개개별 폰트의 위치 정보 읽어오기
            for (int fontIndex = 0; fontIndex < 10; fontIndex++)
            {
                string numberStr = string.Format("number_{0}", fontIndex);
                // 여기에 거꾸로 집어넣음. 내가 햇갈리니까... 예를들어 1의 자릿수가 0이었으면 _digitNumes[0, 0]이고 십의 자릿수가 9이면 _digitNums[1, 9]가 된다.
                _digitNums[2 - cipherIndex, fontIndex] = util.FindChildRecursive(cipherParent.transform, numberStr, false).gameObject;
            }
        }

        CurStep = 1;
        // It starts hidden, so the first SetStep to a different step takes the appear path.
        gameObject.SetActive(false);
	}

    int GetCipherCount( int value )
    {
        // 16 gives 16/100 = 0 and 16/10 = 1, so it has 2 digits; values of 1000 or more still
        // count as 3.
        if( value / 100 != 0 ) { return 3; }
        else if( value / 10 != 0)    { return 2; }
        else { return 1;  }
    }

    ////////////////////
    /// <summary>
    /// step에 해당하는 숫자로 이펙트를 변경한다.
    /// </summary>
    public void SetStep(int step )
    {
        // 현재 스탭과 같으면
        if( CurStep == step ) { return;  }

        CurStep = step;

        _prevMultiplyValue  = _curMultiplyValue;
        // Step 4 gives 8 and step 6 gives 32. The old value is kept so the digit swap and the
        // animation choice can compare old with new.
        _curMultiplyValue   = (int)System.Math.Pow(2, step-1);

        // 만약 off상태라면
        if (gameObject.activeSelf == false)
        {
            // 배율 변경을 진행한다...
            for (int digitNum = 1; digitNum < 3 + 1; digitNum++) { Event_ChangeMultiplyValue(digitNum);  }
            // Places 1 to 3 are switched before the object is shown, so the appear animation
            // starts with the new digits.
            gameObject.SetActive(true);

            gameObject.animation.Play("ingame_minibattle_multiple_number_apear");
        }
        else    // 이전 상태
        {
            // This branch swaps no digit objects itself; for example, going from 8 to 16 plays
            // grow_1to2 and going from 16 to 32 plays change_2.
            int curCipherCount  = GetCipherCount(_curMultiplyValue);
            int prevCipherCount = GetCipherCount(_prevMultiplyValue);
            if (curCipherCount == prevCipherCount)
            {
                gameObject.animation.Play(string.Format("ingame_minibattle_multiple_number_change_{0}", curCipherCount));
            }
            else
            {
                // When the digit count drops, as from 16 to 8, no animation is played.
                if (prevCipherCount < curCipherCount)
                {
                    gameObject.animation.Play(string.Format("ingame_minibattle_multiple_number_grow_{0}to{1}", prevCipherCount, curCipherCount));
                }
            }
        }

        // 특정 값 이상이면
        if ( 8 < _curMultiplyValue)
        {
            // For powers of two this means 16 and up, that is step 5 or higher.
            ingame_main IngameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
            GameObject miniBattleBlockGroup = IngameMain.GetRegion(ingame_main.Block.Type.BT_MINI_BATTLE);

            // From 32 up, the second buff replaces the first, but only while the second is still
            // off; a multiplier of 16 just turns on the first.
            if (16 < _curMultiplyValue)
            {
                GameObject secondBurf = util.Find(miniBattleBlockGroup, "block_ani/eff_minigame_burf_2", false);
                // 새롭게 on되는 경우 처리
                if( secondBurf.activeSelf == false )
                {
                    util.Find(miniBattleBlockGroup, "block_ani/eff_minigame_burf_1", false).SetActive(false);
                    util.Find(miniBattleBlockGroup, "block_ani/eff_minigame_burf_2", false).SetActive(true);
                }
            }
            else
            {
                util.Find(miniBattleBlockGroup, "block_ani/eff_minigame_burf_1", false).SetActive(true);
            }
        }
    }

    // Step을 증가시킨다.
    public void IncreaseStep()
    {
        SetStep(CurStep + 1);
    }

    ////////////////////
    public void Event_ChangeMultiplyValue(int digitNum)
    {
        // The place comes in one-based (1 is ones, 3 is hundreds) and becomes the row index.
        digitNum--;

        // 자릿수를 구한다.
        int prevDigitVal    = (_prevMultiplyValue / (int)System.Math.Pow(10, digitNum)) % 10;
        int curDigitVal     = (_curMultiplyValue / (int)System.Math.Pow(10, digitNum)) % 10;
            
        // 이전을 off하고 현재를 on
        _digitNums[digitNum, prevDigitVal].SetActive(false);
        // The old digit goes off before the new one comes on, so an unchanged digit stays shown.
        _digitNums[digitNum, curDigitVal ].SetActive(true);
    }
}
