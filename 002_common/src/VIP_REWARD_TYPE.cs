using UnityEngine;
// 로그인시 들어오는 패킷에 의해 생성되는 VIP 정보를 쓸 수 있음
public enum VIP_REWARD_TYPE
{
    //vip_system_type.tsv 의 change_paramtype 와 일치 함
    FREE_CHARGE_JOY = 0,
    /// <summary>
    /// The members from here on are numbered by position: FREE_CHARGE_JOY is 0, SHIELD_JOY is 1,
    /// and VIP_GOODS_DRAW_RELEASE_LOCK is 22. Inserting or removing a member shifts every value
    /// after it, so add new members only at the end.
    /// </summary>
    SHIELD_JOY,
    GIFT_POINT,
    DAYILY_REWARD,
    DAYILY_STAMP,
    GEM_PURCHASE_BONUS,
    TRESURE_CUBE,
    DICE_ENCHANT_DISCOUNT,
    JOYMALL,
    START_ITEM_RELEASE_LOCK,
    DICE_DUST_DRAW,
    CHARACTER_ENCHANT_DISCOUNT,
    SKILLCARD_DECK_INCREASE,
    ONEDAY_FREE_GOODS,
    ONEDAY_FREE_CHARACTER,
    ONEDAY_FREE_SKILL,
    HIGHLIGHT_CHATTING_NAME,
    RECOVERY_JOY,
    USER_FRAME,
    BUY_JOY,
    VIP_CHARACTER_DRAW_RELEASE_LOCK,
    VIP_SKILLCARD_DRAW_RELEASE_LOCK,
    VIP_GOODS_DRAW_RELEASE_LOCK, 
}
