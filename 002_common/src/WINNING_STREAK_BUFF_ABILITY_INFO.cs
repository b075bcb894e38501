/// <summary>
/// One ability bonus of a winning-streak day (WINNING_STREAK_DAY_INFO.buffAbilityList);
/// abilityType is a Define.ABILITY_TYPE.
/// </summary>
public class WINNING_STREAK_BUFF_ABILITY_INFO
{
    public int abilityType;
    public int abilityValue;
}
