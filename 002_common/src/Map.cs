// Map ability ids (MapLogicInfo.mapAbilityID) as ingame_main.Reconnect.cs names them on reconnect; the values are
// the ones ingame_main.StateAndLoadMap.cs tests by number when it builds the same map objects.
public class Map
{
	public enum MapAbility
	{
		MA_BUFF_SLOT = 6,	// 챔피언: light map, prison stage, super player
		MA_CRYSTAL = 7,		// 얼음 도시 크리스탈
		MA_GHOSTCITY = 8,	// 지그재그: light map, random block effect
		MA_CHARM = 9,		// 참
		MA_GRAVE = 10,		// 저주
		MA_TAROT = 11,		// 타로 카드
		MA_TAROT2 = 12,		// 타로 카드 2
	}
}
