// Derived cause types of a server-reported move (P_GC_MOVE_TO_BLOCK.causeType), read by
// ingame_main.MoveToBlock. Kept apart from the values of ABILITY_TYPE and INGAME_ABILITY_TYPE.
namespace protocol
{
	public enum ABILITY_DERIVED_TYPE
	{
		MOVE_NEAREST_PIRATES_ISLAND_2 = 3501,
		MOVE_DICE_OVER_NUMBER = 3502,
		MOVE_DICE_OVER_NUMBER_B = 3503,
	}
}
