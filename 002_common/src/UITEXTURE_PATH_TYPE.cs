/*
 * Numbers the UI texture categories 0 to 9 in declaration order.
 */
using UnityEngine;

public enum UITEXTURE_PATH_TYPE
{
	RANK_ICON = 0,
	SHOP = 1,
	DICE_DUST = 2,
	MONEY = 3,
	NATIONAL_FLAG = 4,
	MAP_ICON = 5,
	TITLE_BACKGROUND = 6,
	VIP_ICON = 7,
    ITEM_GET_INFO = 8,
    SIEGE_FRAME = 9,
};
