using GodLib;

/// <summary>
/// 강화에 필요한 정보.
/// </summary>
public class GOODS_ENCHANT_INFO_TEMP
{
    public int itemInfoID;     // 아이템 고유 id    
    public long[] exp;         // 강화할 때 필요한 경험치
    public long[] materialExp; // 재료로 사용될 경우 주는 경험치

    /// <summary>
    /// exp and materialExp each start with 10 zeroed slots, indexes 0 to 9.
    /// </summary>
    public GOODS_ENCHANT_INFO_TEMP()
    {
        exp = new long[10];
        materialExp = new long[10];
    }
}
