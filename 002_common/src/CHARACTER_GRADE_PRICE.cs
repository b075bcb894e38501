using System;using System.IO;using GodLib;

/// <summary>
/// 동료 강화, 판매 정보.
/// </summary>
public class CHARACTER_GRADE_PRICE
{
    /// <summary>
    /// All four fields start at zero when a row leaves them unset.
    /// </summary>
    public int enchant_itemType = 0;           // 강화시 필요한 아이템 타입
    public long enchant_priceValue = 0;        // 강화시 필요한 재료 캐릭터 등급
    public int resell_itemType = 0;            // 판매시 획득되어지는 아이템 타입
    public long resell_priceValue = 0;         // 판매시 획득되어지는 금액
}
