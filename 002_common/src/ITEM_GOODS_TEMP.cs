using System;
using GodLib;

public class ITEM_GOODS_TEMP
{
    public int itemInfoID;                  // 아이템 고유 id
    public int type;                        // 타입
    public int equip_flag;                  // 착용 여부
    public int grade;                       // 아이템 등급
    public string[] script;                 // 스크립트
    public int[] value;                     // 값
    public int abilityValue;                // 전투력

    public string nameStrID;                // 아이템 이름 string 테이블 아이디
    public string descStrID;                // 아이템 설명 string 테이블 아이디
    public string mail_DisplayResource;
    public string mail_NameStringIndex;
    public string nameStringIndex; // 아이템 이름(StringTableContentEntity의 Index)

    /// <summary>
    /// Both arrays always start with 10 slots, indexes 0 to 9. Script entries start null and value
    /// entries start at 0.
    /// </summary>
    public ITEM_GOODS_TEMP()
    {
        script = new string[10];
        value = new int[10];
    }
}
