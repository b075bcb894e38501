// Item category causes of a forward move (P_GC_MOVE_FORWARD.causeType), read by ingame_main.GetDestinationBlockID,
// which walks as direction_player does: ICX_BACK_TWO takes the branch like a wind run. No table or packet of this
// client shows the values of the other two, so they are kept apart from the other cause types.
public class CODE
{
	public enum ITEM_CATEGORY_XML
	{
		ICX_STEP = 3801,
		ICX_LOST_TURN = 3802,
		ICX_BACK_TWO = (int)SKILL_TYPE.ST_WIND_RUN,
	}
}
