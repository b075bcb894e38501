// Target cause types of a move with no destination (P_GC_MOVE_TO_BLOCK with blockID -1).
namespace protocol
{
	public enum ABILITY_TARGET_TYPE
	{
		TO_TARGET_PREV = 1,
		TO_TARGET_NEXT = 2,
	}
}
