/// <summary>
/// The player's rating of one goods book entry.
/// </summary>
public class GoodsRatingItem
{
	public int goodsType;
	public float rating;
}
