/// <summary>
/// 동료뽑기 화면에서의 출력에 대한 정보.
/// </summary>
public class CharacterGachaDisplayInfo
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
