// Charm cause of a block owner change (P_GC_CHANGE_BLOCK_OWNER.causeType, ingame_main.ChangeBlockOwner), also
// passed as the charm id of its toast. No table of this client shows the value, so it is kept apart from the
// other cause types (BUFF_TYPE, the 1000-5000 bands, 100000 + charm id).
public enum CHARM_BUFF_REASON
{
	AUTO_BUILDING_UPGRADE = 3601,
}
