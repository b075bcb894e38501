/// <summary>
/// Guide mission skip setting of a mission (MissionInfo.guide_mission_use_skip).
/// </summary>
public enum GUIDE_MISSION_USE_SKIP
{
	NOT_USED = 0,
}
