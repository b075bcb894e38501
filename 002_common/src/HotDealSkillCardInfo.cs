/// <summary>
/// Pairs a skill card ticket id with a skill card id.
/// </summary>
public class HotDealSkillCardInfo
{
    public int item_skillcard_ticket_id;
    public int item_skillcard_id;
}
