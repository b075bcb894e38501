/// <summary>
/// Quest scroll states. The server sends 1 (taken), 2, 3 and 99 (done) for a taken quest
/// (UIMessageScroll), so READY is 1 and any state above it counts as cleared; the local states
/// that block the use button are negative and meet no server state.
/// </summary>
public class Quest
{
	public enum LocalState
	{
		INVALID	= -4,
		BUSY	= -3,
		LOCKED	= -2,
		READY	= 1,
	}
}

// Story mode quest limits: a stage has 3 quest items (STORYMODE_INFO.questItemInfo, DataManager.MinigameAndStoryTables.cs reads 3).
public enum QUEST
{
	MAX_QUEST_ITEM_COUNT = 3,
}
