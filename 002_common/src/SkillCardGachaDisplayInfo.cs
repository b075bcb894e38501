/// <summary>
/// 스킬 카드 상세 정보 cs 에 들어가는 Display 영역 정보.
/// </summary>
public class SkillCardGachaDisplayInfo
{
    /// <summary>
    /// product_id starts at -1 rather than 0. The string indexes start null.
    /// </summary>
    public int product_id = -1;
    public int is_continuing;
    public string desc_index1;
    public string desc_index2;
    public string bonus_index;
}
