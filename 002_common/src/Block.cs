/*
 * Models one board space: its kind, owner, upgrade grade, per-grade base tolls, links to
 * neighbouring spaces and the buffs attached to it. SetPrices fills the toll table and caps the
 * grade from it. SetOwner starts grade tracking, and Upgrade or SetGrade then move the grade
 * within that cap. CurrentToll combines the toll for the current grade with the buff multiplier
 * from GetMultiplyValue. UpdateBuff counts buffs down per player and drops expired ones, so the
 * toll can change between turns without any grade change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Block {
    /*
     * 버프 정보 리스트
     */
    public List<BUFF_INFO>      _attachedBuffInfoList;

    public int _id;
    public enum Type
    {
        BT_NONE, BT_START, BT_DEAL, BT_RESORT, BT_PRISON, //0
        BT_MINI_BATTLE, BT_GOOD_CROSS, BT_BAD_CROSS, BT_TAX, BT_REWARD, //5
        BT_GET_ACQUIRING, BT_GET_BLOCK, BT_LOTTO, BT_GO_TAX, BT_DONATE_BLOCK, //10
        BT_TORNADO, BT_GOLD_COW //15
    };

    public Type _type;

    public long     _owner;
    public int      _prevId;
    public Block    _prev;
    public int      _nextId;
    public Block    _next;
    public int      _byId;
    /// <summary>
    /// When _by is set, NextAtFirst prefers it over _next. Its id field uses -1 for none, like the
    /// other link ids.
    /// </summary>
    public Block    _by;
    public int      _group;
    /// <summary>
    /// Base toll per grade, indexed by _grade. Four slots are allocated here, so grades 0 to 3 can
    /// have a toll.
    /// </summary>
    public long[]   _tolls;
    public int      _playMoney;
    /// <summary>
    /// Starts at 4, but SetPrices lowers it to the highest index holding a positive toll.
    /// </summary>
    public int      _maxGrade;
    public int      _grade;
    public long     _bettingFee;
    /*
     * 배율과 지속횟수
     */
    public int      _multipleLimitCycle;
    public int      _multipleValue;

    public Block()
    {
        _tolls = new long[4];

        _id             = -1;
        _nextId         = -1;
        _prevId         = -1;
        _byId           = -1;
        _type           = Type.BT_NONE;
        _owner          = -1;
        _maxGrade       = 4;
        // -1 means unowned. Upgrade refuses to act and CurrentToll returns 0 while it stays there.
        _grade          = -1;
        _group          = -1;
        _playMoney      = 0;
        _prev           = null;
        _next           = null;
        _by             = null;

        /*
         * 초기값 설정
         */
        _multipleValue = 0;
        _multipleLimitCycle = -1;

        _attachedBuffInfoList = new List<BUFF_INFO>();
    }

    public Block Next()
    {
        return _next;
    }

    /// <summary>
    /// The first step of a move takes the branch in _by when present, otherwise the normal next
    /// block.
    /// </summary>
    public Block NextAtFirst()
    {
        if (_by != null)
        {
            return _by;
        }

        return _next;
    }

    public int GetId()
    {
        return _id;
    }

    /// <summary>
    /// The id can be set only once; later calls keep the existing id and return it.
    /// </summary>
    public int SetId( int id )
    {
        if( _id != -1 )
        {
            return _id;
        }

        _id = id;
        return _id;
    }

    public Type GetBlockType()
    {
        return _type;
    }
     
    public long GetOwner( )
    {
        return _owner;
    }

    /// <summary>
    /// Grade resets to 0 only on the unowned-to-owned change, so handing a block to another owner
    /// keeps its grade.
    /// </summary>
    public void SetOwner( long id )
    {
        if( _owner == -1  )
        {
            _grade = 0;
        }
        _owner = id;
    }

    public void Clear()
    {
        _owner = -1;
        _grade = -1;
        
        /*
         * 배율값도 어짜피 소유가 사라지면 의미 업슴
         */
        _multipleValue = 0;
        _multipleLimitCycle = -1;
    }
    
    public bool Upgrade()
    {
        if( _grade < 0 )
        {
            return false;
        }

        // Example: tolls {100, 200, 0, 0} give _maxGrade 1. From grade 1 this step makes 2, which
        // is clamped back to 1 and returns false.
        _grade++;
        
        if (_grade > _maxGrade)
        {
            _grade = _maxGrade;
            return false;
        }

        // Rolls back when the new grade yields no toll, such as a zero base toll or a buff
        // multiplier of 0.
        if (CurrentToll() <= 0)
        {
            _grade--;
            return false;
        }

        return true;
    }

    public int GetGrade()
    {
        return _grade;
    }

    public bool SetGrade( int g )
    {
        if( g > _maxGrade)
        {
            _grade = _maxGrade;
            return false;
        }

        // A negative g is still stored, which makes the block act as unowned, but the call returns
        // false.
        _grade = g;

        if (CurrentToll() <= 0 || g < 0)
            return false;

        return true;
    }

    public long CurrentToll()
    {
        if (_grade < 0 || _grade >= _tolls.Length)
        {
            return 0;
        }

        // The cast truncates toward zero: a base of 150 with multiplier 1.25 gives 187.
        return (long)(_tolls[_grade] * GetMultiplyValue());
    }

    /*
     * 블럭의 버프효과 리턴해
     */
    public double GetMultiplyValue()
    {
        //복리
        double rtValue = 1f;
        // Additive buffs treat value as a percent; 20 and 30 give 1 + 0.2 + 0.3 = 1.5.
        for (int i = 0; i < _attachedBuffInfoList.Count; i++)
        {
            BUFF_INFO temp = _attachedBuffInfoList[i];
            if (temp.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL ||
                temp.buffType == BUFF_TYPE.BFT_BETTING_RESORT ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MAP_ABILITY ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_GOODS ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TELEPORT ||
                temp.buffType == BUFF_TYPE.BFT_STACK_BETTING_TYPE_1)
            {
                rtValue = rtValue + temp.value * 0.01f;
            }
        }

        //할인은 구분하여 적용
        for (int i = 0; i < _attachedBuffInfoList.Count; i++)
        {
            BUFF_INFO temp = _attachedBuffInfoList[i];
            // Multiplicative buffs apply after the additive sum, using value as a raw factor. A
            // factor of 2 on 1.5 gives 3.0, so a base of 100 becomes 300. The colorful monopoly
            // buff counts only when positive.
            if (temp.buffType == BUFF_TYPE.BFT_BETTING_TYPE_1 ||
                temp.buffType == BUFF_TYPE.BFT_BETTING_TYPE_2 ||
                temp.buffType == BUFF_TYPE.BFT_GOLD_COW ||
                temp.buffType == BUFF_TYPE.BFT_COLOR_MONOPOLY ||
                temp.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT ||
                temp.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_LOSE_MINIBATTLE ||
                temp.buffType == BUFF_TYPE.BFT_MULTIPLY_BLOCK_TOLL ||
                temp.buffType == BUFF_TYPE.BFT_STACK_BETTING_TYPE_2 ||
                (temp.buffType == BUFF_TYPE.BFT_MONOPOLY_COLORFUL && temp.value > 0))
            {
                rtValue = rtValue * temp.value;
            }
        }
        // A negative factor would otherwise produce a negative toll.
        if (rtValue < 0f)
            rtValue = 0f;
        return rtValue;
    }

    public void SetPrices( long[] tolls, long bettingFee )
    {
        // Throws if tolls has more than four elements. A shorter array leaves the remaining slots
        // unchanged.
        tolls.CopyTo( _tolls, 0 );

        _bettingFee = bettingFee;

        for (int i = 0; i < _tolls.Length; ++i)
        {
            if (_tolls[i] <= 0)
            {
                continue;
            }

            // The index of the last positive toll wins. If none is positive, _maxGrade keeps its
            // previous value.
            _maxGrade = i;
        }
    }

    public int GetGroup()
    {
        return _group;
    }

    /*
     * 버프인포를 리스트에추가
     */
    public void AddBuff(BUFF_INFO info)
    {
        _attachedBuffInfoList.Add(info);
    }

    public void RemoveBuff(BUFF_TYPE buffType)
    {
        for (int i = 0; i < _attachedBuffInfoList.Count; i++)
        {
            BUFF_INFO temp = _attachedBuffInfoList[i];

            if (temp.buffType == buffType)
            {
                // Only the first buff of this type is removed.
                _attachedBuffInfoList.RemoveAt(i);
                break;
            }
        }
    }

    public BUFF_INFO GetBuff(BUFF_TYPE buffType)
    {
        for (int i = 0; i < _attachedBuffInfoList.Count; i++)
        {
            BUFF_INFO temp = _attachedBuffInfoList[i];
            if (temp.buffType == buffType)
            {
                // Returns the stored entry itself, so changes to it change the block's buff.
                // Yields null when no buff matches.
                return _attachedBuffInfoList[i];
            }
        }
        return null;
    }

    /*
     * 턴수 -1
     */
    public void UpdateBuff(long triggerPlayerId)
    {
        int i = 0;
        while(i < _attachedBuffInfoList.Count)
        {
            BUFF_INFO temp = _attachedBuffInfoList[i];
            if (temp.triggerPlayerId == triggerPlayerId)
            {
                // Only buffs triggered by this player count down, but expired buffs from any
                // player are removed below.
                temp.remainTurnCount--;
            }
            if (temp.remainTurnCount <= 0)
            {
                // i is not advanced here because the next entry shifts into slot i.
                _attachedBuffInfoList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

}
