/// <summary>
/// Pairs a character ticket id with a character id and grade.
/// </summary>
public class HotDealCharacterInfo
{
    public int item_character_ticket_id;
    public int item_character_id;
    public int grade;
}
