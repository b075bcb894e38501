/// <summary>
/// The player's rating of one skill card book entry; typeSeason is the quoted "type:season" key.
/// </summary>
public class SkillCardRatingItem
{
	public string typeSeason;
	public float rating;
}
