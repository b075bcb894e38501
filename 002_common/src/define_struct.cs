/*
 * Defines shared enums for advertising types, mall banner slots, ad settings and block betting
 * modes.
 */
using UnityEngine;

public enum ADVERTISING_TYPE
{
    ADVERTISING_TYPE_BEGIN,
    ADVERTISING_TYPE_CHARACTER,
    ADVERTISING_TYPE_SKILLCARD,
    ADVERTISING_TYPE_GOODS,
    ADVERTISING_TYPE_DAILY,
    ADVERTISING_TYPE_IAP_AD,
    ADVERTISING_TYPE_END,
}

public enum BANNER_MALL_INDEX
{
    BANNER_MALL_INDEX_BEGIN,
    /// <summary>
    /// LIMIT is set to 0 and so shares its value with BEGIN, which makes VIP equal 1 and END equal
    /// 2.
    /// </summary>
    BANNER_MALL_INDEX_LIMIT = 0,
    BANNER_MALL_INDEX_VIP,    
    BANNER_MALL_INDEX_END,
}

public enum AD_SETTING
{
    NONE = 0,
    AD_VIEW,
    SHARE,
}

public enum BLOCK_BETTING_TYPE
{
    /// <summary>
    /// Numbering starts at 1, so STACK equals 2 and no member has the value 0.
    /// </summary>
    BBT_DEFAULT = 1,
    BBT_STACK,
}
