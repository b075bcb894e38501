/*
 * Turns a numeric grade into a VIP level enum value.
 */
using UnityEngine;

public static class DefineHelper 
{
	public static Define.VIP_LEVEL GetVipLevel(int grade)
	{
		// Grades outside 1 to 9, such as 0, -3 or 12, match no case and keep this LEVEL_1 default.
		Define.VIP_LEVEL result = Define.VIP_LEVEL.LEVEL_1;
		switch(grade)
		{
		case 1: result = Define.VIP_LEVEL.LEVEL_1; break;
		case 2: result = Define.VIP_LEVEL.LEVEL_2; break;
		case 3: result = Define.VIP_LEVEL.LEVEL_3; break;
		case 4: result = Define.VIP_LEVEL.LEVEL_4; break;
		case 5: result = Define.VIP_LEVEL.LEVEL_5; break;
		case 6: result = Define.VIP_LEVEL.LEVEL_6; break;
		case 7: result = Define.VIP_LEVEL.LEVEL_7; break;
		case 8: result = Define.VIP_LEVEL.LEVEL_8; break;
		case 9: result = Define.VIP_LEVEL.LEVEL_9; break;
		}
		return result;
	}
}
