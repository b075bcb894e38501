using System;using System.IO;using GodLib;

/// <summary>
/// 동료 강화할 때 얻는 정보.
/// </summary>
public class CHARACTER_MIX_INFO
{
    public int active;                  // 활성화
    public int char_probID;             // 등급을 발급받기 위해 필요한 확률테이블에 대한 아이디
    public int price_itemType;          // 가격 타입
    /// <summary>
    /// This is a long, so prices beyond int range fit; the item type stays an int.
    /// </summary>
    public long price_itemValue;        // 가격 값
}
